/*
 * Spawns stampede animals at a random point in one box collider and sends each along a sinusoidal
 * path to a random point in the other box. The direction is picked again each time the spawner is
 * enabled and holds for every animal until then.
 */
using UnityEngine;
using Gameplay.Animals.Spawners.PathCalculators;

namespace Gameplay.Animals.Spawners
{
    public class StampedeAnimalsSpawnerBehaviour : AnimalsSpawnerBehaviour
    {
        public BoxCollider spawnLeftCollider;
        public BoxCollider spawnRightCollider;

        private bool leftToRight = true;

        private void OnEnable()
        {
            leftToRight = Random.value <= 0.5f;
        }

        /// <summary>
        /// Always allowed, because SpawnersControllerBehaviour starts and stops stampedes by
        /// enabling and disabling this component.
        /// </summary>
        protected override bool CanSpawn()
        {
            return true;
        }

        protected override void AfterSpawn(AnimalBehaviour behaviour)
        {
            //Calculate start and end:
            Vector3 start = RandomStartPosition();
            Vector3 target = RandomTargetPosition();

            //Set position:
            behaviour.transform.position = start;

            //Calculate path:
            var path = new SinusoidalPathCalculator(start, target);

            //Initialize animal:
            behaviour.Initialize(path, false);
        }

        private Vector3 RandomStartPosition()
        {
            if(leftToRight)
            {
                return RandomPositionFromBoxCollider(spawnLeftCollider);
            }
            else
            {
                return RandomPositionFromBoxCollider(spawnRightCollider);
            }
        }

        private Vector3 RandomTargetPosition()
        {
            if(leftToRight)
            {
                return RandomPositionFromBoxCollider(spawnRightCollider);
            }
            else
            {
                return RandomPositionFromBoxCollider(spawnLeftCollider);
            }
        }

        private Vector3 RandomPositionFromBoxCollider(BoxCollider box)
        {
            // Picks a uniform point inside the box in its local space, then transforms it to world
            // space. For example, size (4,2,6) and center (0,1,0) give x in [-2,2], y in [0,2] and
            // z in [-3,3].
            Vector3 npos = box.center + new Vector3(Random.Range(-box.size.x / 2f, box.size.x / 2f),
                                                    Random.Range(-box.size.y / 2f, box.size.y / 2f),
                                                    Random.Range(-box.size.z / 2f, box.size.z / 2f));
            
            return box.transform.TransformPoint(npos);
        }
    }
}
