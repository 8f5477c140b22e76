using UnityEngine;

/// <summary>
/// Quadratic Bezier curves.
/// </summary>
public static class BezierUtils
{
    /// <summary>
    /// segments + 1 points from start (index 0) through end (last), evenly spaced in t, bent toward
    /// control.
    /// </summary>
    public static Vector3[] GetBezierList(Vector3 start, Vector3 control, Vector3 end, int segments)
    {
        Vector3[] points = new Vector3[segments + 1];
        for (int i = 0; i <= segments; i++)
        {
            float t = (float)i / segments;
            float u = 1 - t;
            points[i] = u * u * start + 2 * u * t * control + t * t * end;
        }
        return points;
    }
}
