/*
 * Draws a smooth curve through draggable PointController handles. Each frame it reads the handles'
 * local positions, runs them through Catmull-Rom interpolation and feeds the result to the
 * LineRenderer. AddPoint spawns a handle at a proportional x and re-sorts the list by x. Amplitude
 * is passed to every handle as its vertical drag limit.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class CurvedLineRenderer : MonoBehaviour
{
    public PointController PointPrefab;
    public float Amplitude;
    public float Length;
    public List<PointController> LinePoints;

    LineRenderer lineRenderer;

    private void Start()
    {
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.sortingOrder = 1;

        foreach (var point in LinePoints)
        {
            point.Amplitude = Amplitude;
        }

    }

    void Update()
    {
        var points = GetPoints();
        var pointsEnumerator = Interpolate.NewCatmullRom(points, 10, false).GetEnumerator();

        var pointsList = new List<Vector3>();
        while (pointsEnumerator.MoveNext())
        {
            pointsList.Add(pointsEnumerator.Current);
        }

        // positionCount is reset each frame because the number of interpolated points follows the
        // handle count.
        lineRenderer.positionCount = pointsList.Count;
        for (int i = 0; i < pointsList.Count; i++)
        {
            lineRenderer.SetPosition(i, pointsList[i]);
        }
    }

    Vector3[] GetPoints()
    {
        var points = new Vector3[LinePoints.Count];
        for (int i = 0; i < LinePoints.Count; i++)
        {
            points[i] = LinePoints[i].transform.localPosition;
        }
        return points;
    }

    public void AddPoint(float point, float range)
    {
        var dot = Instantiate(PointPrefab, transform, false);
        // x is point's share of range along Length: point 3 of range 12 with Length 8 gives x = 2.
        dot.transform.localPosition = new Vector2(Length * (point / range), 0);
        dot.Amplitude = Amplitude;
        LinePoints.Add(dot);

        // Sorting by x keeps the handles in left-to-right order, which the interpolation in Update
        // follows.
        LinePoints.Sort((x, y) =>
        {
            var xPos = x.transform.localPosition;
            return xPos.x.CompareTo(y.transform.localPosition.x);
        });

    }
}
