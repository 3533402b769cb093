/*
 * Base for spawners that create animals at a rate read from a curve. Update asks the subclass
 * whether it may spawn, evaluates the current curve over its duration, and spawns once the
 * interval since the last spawn has passed. Each new animal is parented under the spawner and
 * handed to AfterSpawn for placement. A spawn past the curve's end starts a new loop on the next
 * Update, and every loop after the first adds curveFactorAdditionPerLoop to the rate.
 */
using Gameplay.Animals.Spawners.PathCalculators;
using UnityEngine;

namespace Gameplay.Animals.Spawners
{
    public abstract class AnimalsSpawnerBehaviour : MonoBehaviour
    {
        public GameObject nextAnimalPrefab;
        public TimeScaledCurveInfo nextSpawningCurveInfo;
        public float curveFactorAdditionPerLoop;

        private TimeScaledCurveInfo spawningCurveInfo;
        private float currentCurveStartTime;
        private float currentCurveDuration;
        private float currentCurveFactorAddition;

        /// <summary>
        /// Time of the last spawn; it is reset when a new curve starts, so the first spawn waits a
        /// full interval.
        /// </summary>
        protected float lastSpawnTime;

        private bool firstCurveRandomized = false;

        public void RestartAndDespawnAnimals()
        {
            spawningCurveInfo = null;
            currentCurveStartTime = 0;
            currentCurveDuration = 1;
            currentCurveFactorAddition = 0;
            firstCurveRandomized = false;

            // Spawned animals are children of the spawner (see SpawnNext), so this despawns every
            // animal it made.
            foreach (Transform child in transform)
            {
                child.gameObject.Despawn();
            }
        }

        protected abstract bool CanSpawn();

        private void Update()
        {
            if (CanSpawn())
            {
                if (spawningCurveInfo == null)
                {
                    lastSpawnTime = Time.time;
                    NextSpawningCurveInfo(false);
                }

                // Normalized time along the curve. It can pass 1, because the curve only ends
                // after a spawn past its duration.
                var curveTime = (Time.time - currentCurveStartTime) / currentCurveDuration;
                // The curve value plus the loop addition is the number of spawns per second; for
                // example, 2 + 0.5 gives one spawn every 0.4 seconds.
                var spawnInSeconds = 1 / (spawningCurveInfo.curve.Evaluate(curveTime) + currentCurveFactorAddition);

                if (Time.time > lastSpawnTime + spawnInSeconds)
                {
                    SpawnNext();

                    lastSpawnTime = Time.time;

                    if (lastSpawnTime > currentCurveStartTime + currentCurveDuration)
                    {
                        spawningCurveInfo = null;
                    }
                }
            }
        }

        #region Protected Abstract methods

        #endregion

        #region Private and protected methods

        private void NextSpawningCurveInfo(bool firstTime = false)
        {
            spawningCurveInfo = nextSpawningCurveInfo;
            currentCurveDuration = spawningCurveInfo.nextDuration;
            currentCurveStartTime = Time.time;

            // The first curve after a restart gets no addition. With 0.2 per loop, the second
            // curve adds 0.2 and the third adds 0.4.
            if (firstCurveRandomized)
            {
                currentCurveFactorAddition += curveFactorAdditionPerLoop;
            }
            else
            {
                firstCurveRandomized = true;
            }
        }

        private void SpawnNext()
        {
            // Spawned at the origin; the Bezier and stampede spawners set the real position in
            // AfterSpawn.
            var go = nextAnimalPrefab.Spawn(Vector3.zero, Quaternion.identity);
            go.transform.SetParent(transform, true);

            var behaviour = go.GetComponent<AnimalBehaviour>();

            AfterSpawn(behaviour);
        }

        protected abstract void AfterSpawn(AnimalBehaviour behaviour);

        #endregion
    }
}
