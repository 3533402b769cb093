/*
 * Switches between the regular spawners found under this object and the stampede spawners.
 * StartSpawning runs the regular ones, PlayStampedeFor swaps to the stampede ones for a while, and
 * FixedUpdate swaps back once the time is up. FullRestart, which also runs on Awake, clears
 * carcasses and decals through their controllers and resets every spawner.
 */
using UnityEngine;

namespace Gameplay.Animals.Spawners
{
    public class SpawnersControllerBehaviour : MonoBehaviourSingleton<SpawnersControllerBehaviour>
    {
        /// <summary>
        /// Set in the inspector. These spawners can also be children, which is why each switch
        /// method sets the stampede group last.
        /// </summary>
        public AnimalsSpawnerBehaviour[] stampedeSpawners;

        private AnimalsSpawnerBehaviour[] allSpawners;

        private bool stampedeActive;
        private float stampedeEndTime;

        private void Awake()
        {
            FullRestart();
        }

        /// <summary>
        /// Finds the spawners under this object again each time, then resets them and leaves all of
        /// them disabled until StartSpawning, with no stampede running.
        /// </summary>
        public void FullRestart()
        {
            stampedeActive = false;
            MonoBehaviourSingleton<DeadAnimalsControllerBehaviour>.get.DespawnAll();
            MonoBehaviourSingleton<DecalsControllerBehaviour>.get.DespawnAll();

            allSpawners = GetComponentsInChildren<AnimalsSpawnerBehaviour>();
            foreach (var spawner in allSpawners)
            {
                spawner.RestartAndDespawnAnimals();
            }

            AllSpawnersOff();
        }

        public void StartSpawning()
        {
            SpawnersOnWithoutStampede();
        }

        public void PlayStampedeFor(float duration)
        {
            if (!stampedeActive)
            {
                SpawnersOffWithStampede();
            }
            // A stampede started during another one extends it to end duration seconds from now;
            // the durations do not add up.
            stampedeEndTime = Time.time + duration;
            stampedeActive = true;
        }

        private void FixedUpdate()
        {
            if (Time.time > stampedeEndTime && stampedeActive)
            {
                stampedeActive = false;
                SpawnersOnWithoutStampede();
            }
        }

        private void SpawnersOffWithStampede()
        {
            foreach (var spawner in allSpawners)
            {
                spawner.enabled = false;
            }
            foreach (var spawner in stampedeSpawners)
            {
                spawner.enabled = true;
            }
        }

        private void SpawnersOnWithoutStampede()
        {
            // Stampede spawners among the children are enabled here first and then disabled again
            // by the next loop.
            foreach (var spawner in allSpawners)
            {
                spawner.enabled = true;
            }
            foreach (var spawner in stampedeSpawners)
            {
                spawner.enabled = false;
            }
        }

        private void AllSpawnersOff()
        {
            foreach (var spawner in allSpawners)
            {
                spawner.enabled = false;
            }
        }
    }
}
