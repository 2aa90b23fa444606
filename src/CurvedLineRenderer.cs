using UnityEngine;

/// <summary>
/// Draws the swipe line: a smoothed path through its active CurvedLinePoint children, in their
/// order.
/// </summary>
public class CurvedLineRenderer : MonoBehaviour
{
    public float lineSegmentSize = 0.15f;

    public void Update()
    {
        var points = GetComponentsInChildren<CurvedLinePoint>();
        var positions = new Vector3[points.Length];
        for (var i = 0; i < points.Length; i++)
        {
            positions[i] = points[i].transform.position;
        }

        var smoothed = LineSmoother.SmoothLine(positions, lineSegmentSize);
        var line = GetComponent<LineRenderer>();
        line.positionCount = smoothed.Length;
        line.SetPositions(smoothed);
    }
}
