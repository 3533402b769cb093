/*
 * Describes a path as a chain of Bezier curves, one between each pair of consecutive path points,
 * and returns world positions along it either by a curve-index parameter or by travelled distance.
 * Start builds the curves from the points and measures each curve as ten chord lengths.
 * GetPositionByDistance walks those lengths to turn a distance into a curve time. Positions are
 * computed in local space and converted with the object's transform.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gameplay.Animals.Spawners.PathCalculators
{
    public class BezierPathCalculator : MonoBehaviour, IPathCalculator
    {
        /// <summary>
        /// One path point with its tangent control. The hidden fields are filled by Start for the
        /// curve from this point to the next, and they stay unused on the last point.
        /// </summary>
        [System.Serializable]
        public class PathPoint
        {
            public Vector3 position;
            public Vector3 tangentPosition;

            [HideInInspector]
            public float curveToNextPointDistance;

            [HideInInspector]
            public BezierCurve curveToNextPoint = new BezierCurve();

            [HideInInspector]
            public float[] curveToNextPointInternalDistances = new float[INTERNAL_PARTS];
        }

        /// <summary>
        /// Each curve is measured in this many equal time steps; the float form keeps j /
        /// INTERNAL_PARTS_FLOAT from being integer division.
        /// </summary>
        public const int INTERNAL_PARTS = 10;
        public const float INTERNAL_PARTS_FLOAT = INTERNAL_PARTS;
        public const float INTERNAL_PARTS_INVERTED = 1f / INTERNAL_PARTS;


        [HideInInspector]
        public List<PathPoint> pathPoints ; // Should be at least 2 path points

        private float distanceSum;

        /// <summary>
        /// Starts with two points on the x axis, so a new path already meets the two-point minimum.
        /// </summary>
        public BezierPathCalculator()
        {
            pathPoints = new List<PathPoint>();
            pathPoints.Add(new PathPoint() { position = Vector3.zero, tangentPosition = Vector3.right });
            pathPoints.Add(new PathPoint() { position = Vector3.right, tangentPosition = 2f * Vector3.right });
        }

        #region IPathCalculator implementation

        public float distance
        {
            get { return distanceSum; }
        }

        #endregion

        #region Private and protected methods

        private void Start()
        {
            PrecalculatePathPointsDistances();
        }

        private void PrecalculatePathPointsDistances()
        {
            RecalculateCurves();

            float tempDistance = 0;
            for (int i = 0; i < pathPoints.Count - 1; i++)
            {
                var pointA = pathPoints[i];

                if (pointA.curveToNextPointInternalDistances == null || pointA.curveToNextPointInternalDistances.Length != INTERNAL_PARTS)
                {
                    pointA.curveToNextPointInternalDistances = new float[INTERNAL_PARTS];
                }

                for (int j = 0; j < INTERNAL_PARTS; j++)
                {
                    // Chord between times j/10 and j/10 + 0.1; the ten chords approximate the
                    // curve's length.
                    pointA.curveToNextPointInternalDistances[j] = (pointA.curveToNextPoint.GetPointAtTime((j / INTERNAL_PARTS_FLOAT) + INTERNAL_PARTS_INVERTED) - pointA.curveToNextPoint.GetPointAtTime(j / INTERNAL_PARTS_FLOAT)).magnitude;

                    var temp = pointA.curveToNextPointInternalDistances[j];
                    pointA.curveToNextPointDistance += temp;
                    tempDistance += temp;
                }
            }
            distanceSum = tempDistance;
        }


        public void RecalculateCurves()
        {
            for (int i = 0; i < pathPoints.Count - 1; i++)
            {
                var pointA = pathPoints[i];
                var pointB = pathPoints[i + 1];
                // Curve i runs from point i to point i+1, and both position methods see edited
                // points only after this runs.
                pointA.curveToNextPoint.startPosition = pointA.position;
                pointA.curveToNextPoint.startTangent = pointA.tangentPosition;
                pointA.curveToNextPoint.endPosition = pointB.position;
                pointA.curveToNextPoint.endTangent = -pointB.tangentPosition;
            }
        }

        public Vector3 GetPositionByT(float t)
        {
            var result = Vector3.zero;

            // t is clamped to the range 0 to point count minus 1. Its integer part picks the curve
            // and its fraction gives the time within it; for example, t = 1.25 is a quarter of the
            // way along curve 1.
            if(t >= pathPoints.Count - 1)
            {
                result = pathPoints[pathPoints.Count - 2].curveToNextPoint.GetPointAtTime(1);
            }
            else if(t <= 0)
            {
                result = pathPoints[0].curveToNextPoint.GetPointAtTime(0);
            }
            else
            {
                int index = Mathf.FloorToInt(t);
                result = pathPoints[index].curveToNextPoint.GetPointAtTime(t - index);
            }

            return transform.TransformPoint(result);
        }

        public Vector3 GetPositionByDistance(float distance)
        {
            var result = Vector3.zero;
            if (distance <= 0)
            {
                result = pathPoints[0].curveToNextPoint.GetPointAtTime(0);
            }
            else
            {
                int curveIndex = 0;
                // Subtracts whole curve lengths until the distance reaches zero or below. If it is
                // still positive after the last curve, the end of the path is returned.
                for (; distance > 0 && curveIndex < pathPoints.Count - 1; curveIndex++)
                {
                    distance -= pathPoints[curveIndex].curveToNextPointDistance;
                }

                if (distance > 0)
                {
                    return transform.TransformPoint(pathPoints[pathPoints.Count - 2].curveToNextPoint.GetPointAtTime(1));
                }

                // Steps back to the curve where the distance ran out and adds that curve's length
                // back, giving the distance into it. With lengths 4 and 6 and a distance of 5: 5 -
                // 4 - 6 = -5, then back to curve 1 with 1 left.
                curveIndex--;
                distance += pathPoints[curveIndex].curveToNextPointDistance;

                int index = 0;
                while (distance > 0)
                {
                    distance -= pathPoints[curveIndex].curveToNextPointInternalDistances[index];
                    index++;
                }

                index--;
                distance += pathPoints[curveIndex].curveToNextPointInternalDistances[index];

                // Takes the fraction of the current part that is covered, scales it to a tenth,
                // and adds the parts already passed. With parts of 0.6 and 1 left, this lands at
                // index 1 with 0.4, giving 0.4 / 0.6 / 10 + 0.1 ≈ 0.167.
                float curveSubT = (distance / pathPoints[curveIndex].curveToNextPointInternalDistances[index]) / INTERNAL_PARTS_FLOAT;
                curveSubT += (index / INTERNAL_PARTS_FLOAT);

                result = pathPoints[curveIndex].curveToNextPoint.GetPointAtTime(curveSubT);
            }

            return transform.TransformPoint(result);
        }

        #endregion
    }
}
