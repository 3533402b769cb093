/*
 * Spawns animals along Bezier paths chosen at random, avoiding the same path twice in a row when
 * there are several, and can run a path backwards.
 */
using UnityEngine;
using System.Collections.Generic;
using Gameplay.Animals.Spawners.PathCalculators;

namespace Gameplay.Animals.Spawners
{
    public class BezierAnimalsSpawnerBehaviour : AnimalsSpawnerBehaviour
    {

        public bool allowRevertedPaths;
        public uint minAnimalsOnScreenToSpawn;
        public List<BezierPathCalculator> pathsCalculators = new List<BezierPathCalculator>();

        private int lastPathCalculatorIndex = -1;

        protected override bool CanSpawn()
        {
            // Spawning needs at least one path, a prefab, and at least minAnimalsOnScreenToSpawn
            // animals already on screen; with a value of 0, that last check always passes.
            return pathsCalculators.Count > 0 && nextAnimalPrefab != null && !(SessionInfo.animalsOnScreen < minAnimalsOnScreenToSpawn);
        }

        protected override void AfterSpawn(AnimalBehaviour behaviour)
        {
            int pathCalculatorIndex = GetNextIndex();

            var revert = false;
            if (allowRevertedPaths && Random.value > 0.5f)
            {
                revert = true;
            }

            // A reverted path starts at t equal to the point count, which GetPositionByT clamps to
            // the end of the last curve.
            var pathCalculator = pathsCalculators[pathCalculatorIndex];

            //Set first animal position:
            behaviour.transform.position = pathCalculator.GetPositionByT(revert ? pathCalculator.pathPoints.Count : 0);

            //Prepare animal:
            behaviour.Initialize(pathCalculator, revert);
        }

        private int GetNextIndex()
        {
            if (pathsCalculators.Count == 1)
            {
                return 0;
            }

            int nextIndex;
            do
            {
                // Rerolls until the index differs from the last one. With a single path this would
                // never end, which is why that case returns early above.
                nextIndex = Random.Range(0, pathsCalculators.Count);
            } while (nextIndex == lastPathCalculatorIndex);
            lastPathCalculatorIndex = nextIndex;
            return nextIndex;
        }
    }
}
