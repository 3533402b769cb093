using UnityEngine;
using System;

namespace Gameplay.Animals.Spawners.PathCalculators
{
    /// <summary>
    /// Cubic Bezier curve between two points; each tangent is an offset from its own end point.
    /// </summary>
    [Serializable]
    public class BezierCurve
    {
        public Vector3 startPosition;
        public Vector3 startTangent;
        public Vector3 endPosition;
        public Vector3 endTangent;

        /// <summary>
        /// Point on the curve through start, start + startTangent, end + endTangent and end.
        /// </summary>
        /// <param name="t">0 at the start to 1 at the end.</param>
        public Vector3 GetPointAtTime(float t)
        {
            float u = 1.0f - t;

            return (u * u * u) * this.startPosition
                + (3.0f * u * u * t) * (this.startPosition + this.startTangent)
                + (3.0f * u * t * t) * (this.endPosition + this.endTangent)
                + (t * t * t) * this.endPosition;
        }
    }
}
