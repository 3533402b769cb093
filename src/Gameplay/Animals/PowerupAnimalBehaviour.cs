/*
 * An animal that carries one randomly chosen powerup from initialization and starts it when shot,
 * before the base class handles the hit.
 */
using UnityEngine;
using Gameplay.Animals.Spawners.PathCalculators;

namespace Gameplay.Animals
{
    public class PowerupAnimalBehaviour : AnimalBehaviour
    {

        #region Structures


        #endregion

        #region Ctor

        #endregion

        #region Public methods

        private PowerupsManagerBehaviour.PowerupType powerupType;

        public override void Initialize(IPathCalculator path, bool revertPath = false)
        {
            base.Initialize(path, revertPath);

            // Integer Random.Range excludes its upper bound, so indexes 0 to N-1 of the enum's N
            // values come up with equal chance and are cast to the enum.
            powerupType = (PowerupsManagerBehaviour.PowerupType)Random.Range(0, System.Enum.GetValues(typeof(PowerupsManagerBehaviour.PowerupType)).Length);

            // Outlined in the colour of its powerup, the stampede being the only one.
            GetComponent<OutlineMaterialControllerBehaviour>().SetOutline(MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.powerupStampedeOutlineColor, MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.powerupOutlineWidth);
        }

        public override void GotShot(RaycastHit hitInfo, float powerMultiplier = 1)
        {
            MonoBehaviourSingleton<PowerupsManagerBehaviour>.get.StartPowerup(powerupType);

            base.GotShot(hitInfo, powerMultiplier);
        }

        #endregion

        #region Private and protected methods


        #endregion

        #region Editor

        #endregion
    }
}
