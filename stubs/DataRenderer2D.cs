/*
 * Stand-in for the DataRenderer2D add-on: a WorldLine collects points and builds a strip mesh of
 * their widths into the MeshFilter beside it. Nothing is drawn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace geniikw.DataRenderer2D
{
    public struct Point
    {
        public Vector3 position;
        public Vector3 previousControlOffset;
        public Vector3 nextControlOffset;
        public float width;

        public Point(Vector3 position, Vector3 previousControlOffset, Vector3 nextControlOffset, float width)
        {
            this.position = position;
            this.previousControlOffset = previousControlOffset;
            this.nextControlOffset = nextControlOffset;
            this.width = width;
        }
    }

    public class Spline
    {
        public readonly List<Point> points = new List<Point>();

        public void Push(Point point) => points.Add(point);
    }

    public class WorldLine : MonoBehaviour
    {
        public Spline line = new Spline();

        public void MakeNewMesh()
        {
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            List<Point> points = line.points;
            for (int i = 0; i < points.Count; i++)
            {
                Vector3 along = points[System.Math.Min(i + 1, points.Count - 1)].position - points[System.Math.Max(i - 1, 0)].position;
                Vector3 side = ((Vector3)Vector2.Perpendicular(along)).normalized * (points[i].width / 2);
                vertices.Add(points[i].position + side);
                vertices.Add(points[i].position - side);
                if (i > 0)
                    triangles.AddRange(new[] { 2 * i - 2, 2 * i - 1, 2 * i, 2 * i - 1, 2 * i + 1, 2 * i });
            }
            var mesh = new Mesh();
            mesh.SetVertices(vertices);
            mesh.SetTriangles(triangles, 0);
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null)
                filter.mesh = mesh;
        }
    }
}
