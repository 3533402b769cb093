/*
 * On Awake, replaces this object's renderer material with one picked at random from
 * materialsToChooseFrom. It leaves the material alone if there is no Renderer or the array is
 * empty.
 */
using UnityEngine;

namespace Gameplay.Animals
{
    public class RandomMaterialBehaviour : MonoBehaviour
    {

        #region Structures


        #endregion

        #region Fields

        public Material[] materialsToChooseFrom;

        #endregion

        #region Ctor

        #endregion

        #region Public methods


        #endregion

        #region Private and protected methods

        void Awake()
        {
            var renderer = GetComponent<Renderer>();
            if(renderer != null && materialsToChooseFrom.Length > 0)
            {
                // Integer Random.Range excludes its upper bound, so every index from 0 to Length-1
                // can come up.
                renderer.material = materialsToChooseFrom[Random.Range(0, materialsToChooseFrom.Length)];
            }
        }

        #endregion

        #region Editor

        #endregion
    }
}
