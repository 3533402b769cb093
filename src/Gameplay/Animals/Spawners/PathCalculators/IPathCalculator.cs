using UnityEngine;

namespace Gameplay.Animals.Spawners.PathCalculators
{
    /// <summary>
    /// A path that an animal follows by the distance it has travelled.
    /// </summary>
    public interface IPathCalculator
    {
        /// <summary>
        /// Length of the whole path.
        /// </summary>
        float distance { get; }

        /// <summary>
        /// World position at that distance along the path.
        /// </summary>
        /// <param name="distance">Distance from the start.</param>
        Vector3 GetPositionByDistance(float distance);
    }
}
