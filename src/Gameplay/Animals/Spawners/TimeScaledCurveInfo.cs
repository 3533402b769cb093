using UnityEngine;
using System;

namespace Gameplay.Animals.Spawners
{
    /// <summary>
    /// A spawning rate curve and how long it lasts.
    /// </summary>
    [Serializable]
    public class TimeScaledCurveInfo
    {
        /// <summary>
        /// Spawns per second over the normalized time of the curve (0 to 1).
        /// </summary>
        public AnimationCurve curve;

        /// <summary>
        /// Seconds the curve lasts.
        /// </summary>
        public float nextDuration;
    }
}
