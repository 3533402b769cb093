/*
 * Keeps track of shot animal carcasses. Each registered carcass is checked every physics step
 * until a raycast along its velocity meets terrain, then frozen and kept as a landed carcass.
 * Falling ones that drop more than ten units below the player are destroyed instead. Landed and
 * falling carcasses together are capped by the configured maximum, trimming landed ones before
 * falling ones and oldest first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Gameplay.Player;

namespace Gameplay.Animals
{
    public class DeadAnimalsControllerBehaviour : MonoBehaviourSingleton<DeadAnimalsControllerBehaviour>
    {

        #region Structures

        /// <summary>
        /// The animator's GameObject is the carcass that gets despawned, and the body is frozen on
        /// landing. Terrain checks begin only once Time.time passes startFallingAtTime.
        /// </summary>
        public struct DeadAnimalInfo
        {
            public Animator animator;
            public Rigidbody body;
            public float startFallingAtTime;
        }

        #endregion

        private const int HEIGHT_ABOVE_TERRAIN = 999;

        private int terrainLayerMask;
        private Vector3 aboveTerrainVector;

        /// <summary>
        /// Carcasses still in the air, in registration order; an item moves from here to
        /// deadAnimals when it lands.
        /// </summary>
        private List<DeadAnimalInfo> fallingAnimals = new List<DeadAnimalInfo>();
        private List<GameObject> deadAnimals = new List<GameObject>();

        #region Ctor

        #endregion

        #region Public methods

        public void RegisterDeadAnimal(DeadAnimalInfo info)
        {
            fallingAnimals.Add(info);

            //Clear dead animals
            while (fallingAnimals.Count + deadAnimals.Count > MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.maxDeadAnimals)
            {
                // Trims until the combined count fits the cap, taking the oldest landed carcass
                // first and then the oldest falling one. For example, a cap of 10 with 6 landed
                // and 5 falling despawns one landed carcass. A cap of 0 removes everything,
                // including the animal just added.
                if (deadAnimals.Count > 0)
                {
                    if (deadAnimals[0] != null)
                    {
                        deadAnimals[0].Despawn();
                    }
                    deadAnimals.RemoveAt(0);
                }
                else if (fallingAnimals.Count > 0)
                {
                    if (fallingAnimals[0].animator != null)
                    {
                        if (fallingAnimals[0].animator.gameObject != null)
                        {
                            fallingAnimals[0].animator.gameObject.Despawn();
                        }
                    }
                    fallingAnimals.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Despawns every carcass and forgets them, so the cap never despawns a reused animal.
        /// </summary>
        public void DespawnAll()
        {
            foreach(var animalInfo in fallingAnimals)
            {
                animalInfo.animator.gameObject.Despawn();
            }
            foreach (var animalGO in deadAnimals)
            {
                animalGO.Despawn();
            }
            fallingAnimals.Clear();
            deadAnimals.Clear();
        }

        #endregion

        #region Private and protected methods

        private void Awake()
        {
            terrainLayerMask = LayerMask.GetMask("Terrain");
        }

        private void FixedUpdate()
        {
            var index = 0;
            // The index only advances when the item stays in the list, because RemoveAt shifts the
            // next item into the current slot.
            while (index < fallingAnimals.Count)
            {
                var info = fallingAnimals[index];

                if (Time.time < info.startFallingAtTime)
                {
                    index++;
                    continue;
                }

                var position = info.animator.transform.position;
                var direction = info.body.velocity.normalized;
                // The ray length is speed times 0.02 times the configured radius; for example, 10
                // units per second with a radius of 0.01 gives 0.002.
                var distance = info.body.velocity.magnitude * 0.02f * MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.animalFallingRadius;

                RaycastHit hit;
                if (Physics.Raycast(position, direction, out hit, distance, terrainLayerMask))
                {
                    // Freezing the body stops physics from moving the carcass, while the animator
                    // runs on for half a second before StopAnimatorAfter disables it.
                    info.body.useGravity = false;
                    info.body.isKinematic = true;
                    StartCoroutine(StopAnimatorAfter(info.animator, 0.5f));

                    deadAnimals.Add(info.animator.gameObject);
                    fallingAnimals.RemoveAt(index);
                }
                else
                {
                    var HOLD_HEIGHT = 10;
                    // A carcass more than HOLD_HEIGHT (10) units below the player counts as lost;
                    // with the player at y=5, anything below y=-5 is removed.
                    if (MonoBehaviourSingleton<PlayerBehaviour>.get.transform.position.y - HOLD_HEIGHT > position.y)
                    {
                        Destroy(info.animator.gameObject);
                        fallingAnimals.RemoveAt(index);
                    }
                    else
                    {
                        index++;
                    }
                }
            }
        }

        private IEnumerator StopAnimatorAfter(Animator animator, float duration)
        {
            yield return new WaitForSeconds(duration);

            // The null check also covers an animator whose object was destroyed during the wait.
            if (animator != null) animator.enabled = false;
        }

        #endregion

        #region Editor

        #endregion
    }
}
