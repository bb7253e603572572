/*
 * Static helpers that turn a polyline into a denser array of points, each returning a new array.
 * Hermite samples between each consecutive pair of points. MakeSmoothCurve evaluates one Bezier
 * curve over all the points. SmoothLine threads per-axis AnimationCurves through the points and
 * samples them by distance.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineSmoother : MonoBehaviour
{
    /// <summary>
    /// Calculate a single snakey Hermite line
    /// </summary>
    public static Vector3[] Hermite(Vector3[] arrayToCurve, float smoothness)
    {
        List<Vector3> points;
        int pointsLength = 0;

        // Values below 1 are raised to 1, giving at least one sample for each pair.
        if (smoothness < 1.0f) smoothness = 1.0f;

        pointsLength = arrayToCurve.Length;

        points = new List<Vector3>();

        for (int pointInTimeOnCurve = 0; pointInTimeOnCurve < pointsLength; pointInTimeOnCurve++)
        {
            points.Add(arrayToCurve[pointInTimeOnCurve]);

            if (pointInTimeOnCurve + 1 == pointsLength) break;
            // The float counter gives ceil(smoothness) samples at t = i/smoothness, from 0 up to
            // below 1, so 3 points with smoothness 2 yield p0, two samples, p1, two samples, p2:
            // seven points in all.
            for (float i = 0; i < smoothness; i++)
            {
                float point = i * (1.0f / smoothness);
                points.Add(Mathfx.Hermite(arrayToCurve[pointInTimeOnCurve], arrayToCurve[pointInTimeOnCurve + 1], point));
            }
        }

        return points.ToArray();
    }
    /// <summary>
    /// Calculate a single smooth Bezier curve through the control points.
    /// </summary>
    public static Vector3[] MakeSmoothCurve(Vector3[] arrayToCurve, float smoothness)
    {
        List<Vector3> points;
        List<Vector3> curvedPoints;
        int pointsLength = 0;
        int curvedLength = 0;

        if (smoothness < 1.0f) smoothness = 1.0f;

        pointsLength = arrayToCurve.Length;

        // The sample count is the number of points times the rounded smoothness, so 4 points with
        // smoothness 3 give curvedLength 11 and 12 samples at t = 0, 1/11, ..., 1.
        curvedLength = (pointsLength * Mathf.RoundToInt(smoothness)) - 1;
        curvedPoints = new List<Vector3>(curvedLength);

        float t = 0.0f;
        for (int pointInTimeOnCurve = 0; pointInTimeOnCurve < curvedLength + 1; pointInTimeOnCurve++)
        {
            t = Mathf.InverseLerp(0, curvedLength, pointInTimeOnCurve);

            // A fresh copy is made for each sample because the de Casteljau loop below overwrites
            // it in place and leaves points[0] as the curve point at t; the result starts at the
            // first point and ends at the last, while interior points bend the curve without it
            // generally passing through them.
            points = new List<Vector3>(arrayToCurve);

            for (int j = pointsLength - 1; j > 0; j--)
            {
                for (int i = 0; i < j; i++)
                {
                    points[i] = (1 - t) * points[i] + t * points[i + 1];
                }
            }

            curvedPoints.Add(points[0]);
        }

        return (curvedPoints.ToArray());
    }

    /// <summary>
    /// Makes a smooth line through the points using animation curves
    /// </summary>
    public static Vector3[] SmoothLine(Vector3[] inputPoints, float segmentSize)
    {
        AnimationCurve pointsX = new AnimationCurve();
        AnimationCurve pointsY = new AnimationCurve();
        AnimationCurve pointsZ = new AnimationCurve();

        Keyframe[] keysX = new Keyframe[inputPoints.Length];
        Keyframe[] keysY = new Keyframe[inputPoints.Length];
        Keyframe[] keysZ = new Keyframe[inputPoints.Length];

        for (int i = 0; i < inputPoints.Length; i++)
        {
            // Keys sit at the point index, so curve time i is input point i and each segment spans
            // one time unit.
            keysX[i] = new Keyframe(i, inputPoints[i].x);
            keysY[i] = new Keyframe(i, inputPoints[i].y);
            keysZ[i] = new Keyframe(i, inputPoints[i].z);
        }

        pointsX.keys = keysX;
        pointsY.keys = keysY;
        pointsZ.keys = keysZ;

        for (int i = 0; i < inputPoints.Length; i++)
        {
            // Weight 0 smooths each key's tangents so the curve passes through every input point
            // without sharp corners.
            pointsX.SmoothTangents(i, 0);
            pointsY.SmoothTangents(i, 0);
            pointsZ.SmoothTangents(i, 0);
        }
        #region create vector3 array
        // Here we create a new Vector3 array
        List<Vector3> finalArray = new List<Vector3>();

        for (int i = 0; i < inputPoints.Length; i++)
        {
            finalArray.Add(inputPoints[i]);

            if (i + 1 < inputPoints.Length)
            {
                float distance = Vector3.Distance(inputPoints[i], inputPoints[i + 1]);

                // The truncated count of segmentSize steps sets how many points are added: j runs
                // from 1 to division minus 1, so distance 1 with size 0.3 gives division 3 and
                // points at i+1/3 and i+2/3, while a pair closer than twice the size gets none.
                int division = (int)(distance / segmentSize);

                for (int j = 1; j < division; j++)
                {
                    float position = (float)j / division + i;
                    Vector3 newPoint = new Vector3(pointsX.Evaluate(position), pointsY.Evaluate(position), pointsZ.Evaluate(position));
                    finalArray.Add(newPoint);
                }
            }
        }
        #endregion

        return finalArray.ToArray();
    }
}
