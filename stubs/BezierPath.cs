// Stands in for the outside curve helper that BoatController draws its path with; see README.md.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A chain of cubic Bezier segments through a list of points.</summary>
public class BezierPath
{
    const int SegmentSteps = 8;
    List<Vector3> controlPoints = new List<Vector3>();

    /// <summary>Makes a segment between each two neighbouring points; each point's control points lie
    /// along the line from its previous to its next neighbour, scaled by scale.</summary>
    public void Interpolate(List<Vector3> segmentPoints, float scale)
    {
        controlPoints.Clear();
        int n = segmentPoints.Count;
        for (int i = 0; i < n; i++)
        {
            Vector3 tangent = (segmentPoints[System.Math.Min(i + 1, n - 1)] - segmentPoints[System.Math.Max(i - 1, 0)]) * scale;
            if (i > 0)
                controlPoints.Add(segmentPoints[i] - tangent);
            controlPoints.Add(segmentPoints[i]);
            if (i < n - 1)
                controlPoints.Add(segmentPoints[i] + tangent);
        }
    }

    /// <summary>The points to draw along the chain, from its first point to its last.</summary>
    public List<Vector3> GetDrawingPoints2()
    {
        var points = new List<Vector3>();
        if (controlPoints.Count > 0)
            points.Add(controlPoints[0]);
        for (int s = 0; s + 3 < controlPoints.Count; s += 3)
            for (int k = 1; k <= SegmentSteps; k++)
            {
                float t = (float)k / SegmentSteps, u = 1 - t;
                points.Add(controlPoints[s] * (u * u * u) + controlPoints[s + 1] * (3 * u * u * t)
                    + controlPoints[s + 2] * (3 * u * t * t) + controlPoints[s + 3] * (t * t * t));
            }
        return points;
    }
}
