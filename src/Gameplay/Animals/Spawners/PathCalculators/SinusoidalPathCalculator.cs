/*
 * A straight path from a start point to a target point with a vertical sine wobble. The wobble's
 * wavelength and height come from the stampede settings in GlobalConfigurationBehaviour, and each
 * path gets a random phase at construction.
 */
using UnityEngine;

namespace Gameplay.Animals.Spawners.PathCalculators
{
    public class SinusoidalPathCalculator : IPathCalculator
    {

        #region Structures


        #endregion

        #region Fields
        private Vector3 startPosition;
        private Vector3 targetPosition;
        private float randomOffset;

        private float distanceSum;

        #endregion

        #region Ctor

        public SinusoidalPathCalculator(Vector3 start, Vector3 target)
        {
            this.startPosition = start;
            this.targetPosition = target;
            // The reported distance is the straight-line length; the wobble does not add to it.
            this.distanceSum = (this.targetPosition - this.startPosition).magnitude;
            this.randomOffset = Random.value * Mathf.PI * 2;
        }

        #endregion

        #region IPathCalculator implementation

        public float distance
        {
            get { return distanceSum; }
        }

        #endregion

        #region Public methods

        public Vector3 GetPositionByDistance(float distance)
        {
            var direction = (targetPosition - startPosition).normalized;
            var result = startPosition + direction * distance;
            var sinLength = MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.powerupStampedeSinusLength;
            var sinMultiplier = MonoBehaviourSingleton<GlobalConfigurationBehaviour>.get.powerupStampedeSinusMultiplier;
            // Maps the distance onto one wavelength as an angle; for example, a length of 1 and a
            // distance of 2.25 give 0.25 of a cycle, which is π/2.
            distance = Mathf.Repeat(distance, sinLength) / sinLength * 2 * Mathf.PI;
            result += Vector3.up * sinMultiplier * Mathf.Sin(distance + randomOffset);

            return result;
        }

        #endregion

        #region Private and protected methods


        #endregion

        #region Editor

        #endregion
    }
}
