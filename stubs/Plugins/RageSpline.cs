// Stand-in for the RageSpline asset (not in the repo): a spline of cubic Bezier segments through its
// points, each point with a natural control handle. The maths is real; drawing the mesh is a
// renderer's work and is not rebuilt (RefreshMesh has nothing to draw).
using System.Collections.Generic;
using UnityEngine;

public class RageSpline : MonoBehaviour
{
    public Color outlineColor1 = Color.black;
    public Spline spline = new Spline();

    public class Spline
    {
        internal readonly List<Vector3> points = new List<Vector3>();
        internal readonly List<Vector3> controls = new List<Vector3>();

        // t in 0..1 over the whole spline, in the spline's local space
        public Vector3 GetPoint(float t)
        {
            if (points.Count == 0) return Vector3.zero;
            if (points.Count == 1) return points[0];
            int i; float u;
            Segment(t, out i, out u);
            Vector3 p0 = points[i], p1 = points[i] + controls[i], p2 = points[i + 1] - controls[i + 1], p3 = points[i + 1];
            float v = 1 - u;
            return v * v * v * p0 + 3 * v * v * u * p1 + 3 * v * u * u * p2 + u * u * u * p3;
        }

        public Vector3 GetTangent(float t)
        {
            if (points.Count < 2) return Vector3.right;
            int i; float u;
            Segment(t, out i, out u);
            Vector3 p0 = points[i], p1 = points[i] + controls[i], p2 = points[i + 1] - controls[i + 1], p3 = points[i + 1];
            float v = 1 - u;
            return (3 * v * v * (p1 - p0) + 6 * v * u * (p2 - p1) + 3 * u * u * (p3 - p2)).normalized;
        }

        void Segment(float t, out int i, out float u)
        {
            float s = Mathf.Clamp01(t) * (points.Count - 1);
            i = Mathf.Min(Mathf.FloorToInt(s), points.Count - 2);
            u = s - i;
        }
    }

    // position in world space; ctrl is the outgoing handle (the incoming one is its opposite)
    public void SetPointWorldSpace(int index, Vector3 position, Vector3 ctrl)
    {
        while (spline.points.Count <= index)
        {
            spline.points.Add(Vector3.zero);
            spline.controls.Add(Vector3.zero);
        }
        spline.points[index] = transform.InverseTransformPoint(position);
        spline.controls[index] = transform.InverseTransformDirection(ctrl);
    }

    public Vector3 GetNormal(float t)
    {
        Vector3 tangent = spline.GetTangent(t);
        return new Vector3(-tangent.y, tangent.x, 0);
    }

    public void RefreshMesh()
    {
    }
}
