/*
 * Sets the outline colour and width shader properties on the material of this object's Renderer.
 */
using UnityEngine;

namespace Gameplay.Animals
{
    public class OutlineMaterialControllerBehaviour : MonoBehaviour
    {

        #region Structures


        #endregion

        #region Ctor

        #endregion

        #region Public methods

        public void SetOutline(Color color, float width)
        {
            var renderer = GetComponent<Renderer>();
            // Reading renderer.material gives this renderer its own material instance, so other
            // objects sharing the material keep their outline.
            renderer.material.SetColor("_OutlineColor", color);
            renderer.material.SetFloat("_Outline", width);
        }

        #endregion

        #region Private and protected methods


        #endregion

        #region Editor

        #endregion
    }
}
