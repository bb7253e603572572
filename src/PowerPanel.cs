/*
 * Aiming UI that charges shot power and turns a pointer. Setup sizes the circle and the crosshair
 * limit from range and depth and adds the given points to the curved line. While Charging is true,
 * Update slides the crosshair toward its limit and slerps the pointer toward the angle set by
 * Rotate. Power is how far the crosshair has travelled toward the limit, and GetRocketPath turns
 * power and pointer angle into a two-point path from the origin.
 */
using UnityEngine;

public class PowerPanel : MonoBehaviour
{
    public Circle circle;
    public CurvedLineRenderer curvedLineRenderer;

    private float range;

    public Transform Pointer;

    public SpriteRenderer Crosshair;

    private Vector2 maxCrosshairPosition;

    private Quaternion targetRotation;

    public bool Charging { get; set; }

    private void Update()
    {
        if (Charging)
        {
            // The crosshair moves at a constant 2 units per second and stops at the limit.
            Crosshair.transform.localPosition = Vector2.MoveTowards(Crosshair.transform.localPosition, maxCrosshairPosition, 2.0f * Time.deltaTime);

            Pointer.localRotation = Quaternion.Slerp(Pointer.localRotation, targetRotation, 2.0f * Time.deltaTime);
        }
    }

    public float Power
    {
        get
        {
            // With a range of 10 the limit is x = 5, so a crosshair at 2.5 gives a power of 0.5.
            return Crosshair.transform.localPosition.x / maxCrosshairPosition.x;
        }
    }

    public void Setup(float range, float depth, float[] points)
    {
        this.range = range;

        circle.Init(90f - depth, range / 2.0f, depth * 2f);

        maxCrosshairPosition = new Vector2(range / 2, 0);

        // The character's range points become draggable points on the aim line.
        if (points != null)
        {
            foreach (var point in points)
            {
                curvedLineRenderer.AddPoint(point, range);
            }
        }
    }

    public void Rotate(float angle)
    {
        targetRotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    public void ResetToZero()
    {
        // Moving the crosshair to the origin brings Power back to 0.
        Crosshair.transform.localPosition = Vector2.zero;
    }

    public Vector3[] GetRocketPath()
    {
        var coordinates = new System.Collections.Generic.List<Vector3>();
        coordinates.Add(new Vector3(0, 0, 0));
        // With a range of 10, a power of 0.5 and a pointer at 90°, the end point is (0, 5, 0).
        var radius = range * Power;
        var x = radius * Mathf.Cos(Pointer.transform.localRotation.eulerAngles.z * Mathf.Deg2Rad);
        var y = radius * Mathf.Sin(Pointer.transform.localRotation.eulerAngles.z * Mathf.Deg2Rad);
        coordinates.Add(new Vector3(x, y, 0));
        return coordinates.ToArray();
    }
}
