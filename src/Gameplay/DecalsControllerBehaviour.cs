/*
 * Spawns decal objects at hit points and keeps at most the configured number, despawning the
 * oldest first. DespawnAll removes every one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gameplay
{
    public class DecalsControllerBehaviour : MonoBehaviourSingleton<DecalsControllerBehaviour>
    {


        #region Structures


        #endregion

        #region Fields

        public GameObject decalPrefab;

        private List<GameObject> decals = new List<GameObject>();

        #endregion

        #region Ctor

        #endregion

        #region Public methods

        public void Spawn(Vector3 position, Vector3 normal)
        {
            // LookRotation points the decal's forward axis along the surface normal.
            var decal = decalPrefab.Spawn(position, Quaternion.LookRotation(normal, Vector3.up));
            decals.Add(decal);

            // With a cap of 10, the eleventh decal despawns the first one; a cap of 0 removes even
            // the new decal.
            while (decals.Count > MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.maxDecals)
            {
                if (decals.Count > 0)
                {
                    if (decals[0] != null)
                    {
                        decals[0].Despawn();
                    }
                    decals.RemoveAt(0);
                }
            }
        }

        public void DespawnAll()
        {
            foreach(var decal in decals)
            {
                decal.Despawn();
            }
            decals.Clear();
        }

        #endregion

        #region Private and protected methods

        #endregion

        #region Editor

        #endregion
    }
}
