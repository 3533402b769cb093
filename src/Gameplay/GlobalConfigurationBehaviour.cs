/*
 * Scene-wide tuning values, edited in the inspector and read at runtime through the singleton
 * accessor by the animal, decal and stampede code.
 */
using UnityEngine;
using System;

namespace Gameplay
{
    public class GlobalConfigurationBehaviour : MonoBehaviourSingleton<GlobalConfigurationBehaviour>
    {
        [Header("Misc")]
        public int locationIndexToLoad;
        public TimeManagerBehaviour.TimeScaleMultiplierInfo angryAnimalsTimeMultiplierConfiguration;
        public float tooMuchTimeOnAdsDownload = 9;
        /// <summary>
        /// Cap on the decals kept by DecalsControllerBehaviour before the oldest ones are
        /// despawned.
        /// </summary>
        public uint maxDecals = 10;

        [Header("Animals")]
        public float animalBaseSpeedMin = 10;
        public float animalBaseSpeedMax = 15;
        public float animalUpSpeedMultiplier = 0.75f;
        public float animalDownSpeedMultiplier = 0.75f;
        public float animalBlowPowerBase = 1.2f;
        public float animalBlowPowerFrom = 25;
        public float animalBlowPowerTo = 50;
        public float animalTorquePower = 200;
        public float animalDieDelay = 0.25f;
        /// <summary>
        /// Cap on landed plus falling carcasses in DeadAnimalsControllerBehaviour.
        /// </summary>
        public uint maxDeadAnimals = 10;
        public float animalParticlesMinDistanceFromPlayer = 8;
        public float angryAnimalsDistanceToSlowMo = 8;
        public float angryAnimalsDistanceToDie = 3;
        public float animalDieSoundLinearMaxDistance = 50;
        public float animalDieSoundRandomChance = 0.75f;
        /// <summary>
        /// Scales the terrain raycast length of falling carcasses, together with their speed and
        /// 0.02.
        /// </summary>
        public float animalFallingRadius = 0.01f;
        public float animalSinFlyDistance = 0.4f;
        public float animalSinFlyPower = 1;

        [Header("Powerups")]
        public Color powerupStampedeOutlineColor = Color.green;
        [Range(0.001f, 0.03f)]
        public float powerupOutlineWidth = 0.02f;
        /// <summary>
        /// Height of the stampede path wobble; powerupStampedeSinusLength below sets its
        /// wavelength.
        /// </summary>
        public float powerupStampedeSinusMultiplier = 2;
        public float powerupStampedeSinusLength = 1;
        public float powerupStampedeDuration = 8.5f;
        public float powerupStampedeSpawnDuration = 5;

        /// <summary>
        /// The Range attribute applies to weaponRotationFactor, the next field, even though the
        /// Header sits between them.
        /// </summary>
        [Range(0, 1)]
        [Header("Weapon")]
        public float weaponRotationFactor = 0.5f;
        public float weaponRotationDuration = 0.5f;
        public float weaponAnimatorSpeed = 3;
        public float weaponAutomaticShootDelay = 0.25f;


        [Header("Audio")]
        public float audioTimeScaleToPitchMin = 0.65f;
    }
}
