/*
 * An empty scene singleton with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Gameplay
{
    public class GlobalGameControllerBehaviour : MonoBehaviourSingleton<GlobalGameControllerBehaviour>
    {

    }
}
