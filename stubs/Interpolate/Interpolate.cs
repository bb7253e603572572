// Replacement for the Interpolate and Mathfx helper scripts: Catmull-Rom splines and Hermite (smoothstep) blends.
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate
{
    // The spline through the nodes, `slices` steps per span, from the first node to the last inclusive;
    // with loop it also closes the last node back to the first (one round, not endless).
    public static IEnumerable<Vector3> NewCatmullRom(Vector3[] nodes, int slices, bool loop)
    {
        int n = nodes.Length;
        if (n == 0)
        {
            yield break;
        }
        yield return nodes[0];
        int spans = loop ? n : n - 1;
        for (int i = 0; i < spans; i++)
        {
            var p0 = nodes[loop ? (i - 1 + n) % n : Mathf.Max(i - 1, 0)];
            var p1 = nodes[i];
            var p2 = nodes[(i + 1) % n];
            var p3 = nodes[loop ? (i + 2) % n : Mathf.Min(i + 2, n - 1)];
            for (int s = 1; s <= slices; s++)
            {
                float t = (float)s / slices;
                yield return new Vector3(CatmullRom(p0.x, p1.x, p2.x, p3.x, t), CatmullRom(p0.y, p1.y, p2.y, p3.y, t), CatmullRom(p0.z, p1.z, p2.z, p3.z, t));
            }
        }
    }

    static float CatmullRom(float p0, float p1, float p2, float p3, float t)
    {
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t * t + (3f * p1 - p0 - 3f * p2 + p3) * t * t * t);
    }
}

public static class Mathfx
{
    public static float Hermite(float start, float end, float value)
    {
        return Mathf.Lerp(start, end, value * value * (3f - 2f * value));
    }

    public static Vector3 Hermite(Vector3 start, Vector3 end, float value)
    {
        return new Vector3(Hermite(start.x, end.x, value), Hermite(start.y, end.y, value), Hermite(start.z, end.z, value));
    }
}
