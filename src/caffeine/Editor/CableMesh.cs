using System.Collections.Generic;
using UnityEngine;

namespace Caffeine.Runtime.Tools
{
    /// <summary>
    /// A cable drawn as a tube along a chain of cubic Bézier segments. points and controlPoints are
    /// world positions edited by CableMeshEditor; ep and cp keep them in the cable's local space,
    /// where the mesh is built with TubeMath.
    /// </summary>
    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    public class CableMesh : MonoBehaviour
    {
        public List<Vector3> points = new List<Vector3>();
        public List<Vector3> controlPoints = new List<Vector3>();
        public List<Vector3> ep = new List<Vector3>();
        public List<Vector3> cp = new List<Vector3>();
        public List<Vector3> upVectors = new List<Vector3>();
        public Vector3[] curveOrigins = new Vector3[0];
        public Vector3[] curveTangents = new Vector3[0];
        public float radius = 0.05f;
        public int slices = 8;
        public int stacks = 8;
        public Mesh tubeMesh;

        /// <summary>
        /// A straight cable one unit long along the local x axis.
        /// </summary>
        public void InitializeCable()
        {
            SetPoints(new[] { new Vector3(-0.5f, 0, 0), new Vector3(0.5f, 0, 0) },
                      new[] { new Vector3(-0.25f, 0, 0), new Vector3(0.25f, 0, 0) });
        }

        /// <summary>
        /// A closed loop of radius 0.5 in the local xz plane, its last point on its first.
        /// </summary>
        public void InitializeLoop()
        {
            const float r = 0.5f, k = 0.5523f * r;
            SetPoints(new[] { new Vector3(r, 0, 0), new Vector3(0, 0, r), new Vector3(-r, 0, 0), new Vector3(0, 0, -r), new Vector3(r, 0, 0) },
                      new[] { new Vector3(r, 0, -k), new Vector3(k, 0, r), new Vector3(-r, 0, k), new Vector3(-k, 0, -r), new Vector3(r, 0, -k) });
        }

        private void SetPoints(Vector3[] localPoints, Vector3[] localControls)
        {
            points.Clear();
            controlPoints.Clear();
            upVectors.Clear();
            for (int i = 0; i < localPoints.Length; i++)
            {
                points.Add(transform.TransformPoint(localPoints[i]));
                controlPoints.Add(transform.TransformPoint(localControls[i]));
                upVectors.Add(Vector3.up);
            }
            CreateMesh();
        }

        public void CreateMesh()
        {
            if (tubeMesh == null)
            {
                tubeMesh = new Mesh { name = "Cable" };
            }
            var filter = GetComponent<MeshFilter>() ?? gameObject.AddComponent<MeshFilter>();
            if (GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>();
            filter.sharedMesh = tubeMesh;
            UpdateMesh();
        }

        public void RecreateMesh()
        {
            tubeMesh = null;
            CreateMesh();
        }

        /// <summary>
        /// Rebuilds the tube from the current points, control points, radius, stacks and slices.
        /// </summary>
        public void UpdateMesh()
        {
            int count = points.Count;
            if (tubeMesh == null || count < 2 || stacks < 2 || slices < 3) return;

            ep.Clear();
            cp.Clear();
            for (int i = 0; i < count; i++)
            {
                ep.Add(transform.InverseTransformPoint(points[i]));
                cp.Add(transform.InverseTransformPoint(controlPoints[i]));
            }
            while (upVectors.Count < count) upVectors.Add(Vector3.up);

            int nodeCount = (count - 1) * (stacks - 1) + 1;
            curveOrigins = new Vector3[nodeCount];
            curveTangents = new Vector3[nodeCount];
            TubeMath.buildCurve(ep.ToArray(), cp.ToArray(), count, stacks, curveOrigins, curveTangents);

            int vertexCount = TubeMath.getVertexCount(count, stacks, slices, false);
            var vertices = new Vector3[vertexCount];
            var normals = new Vector3[vertexCount];
            var tangents = new Vector4[vertexCount];
            var uvs = new Vector2[vertexCount];
            var ups = new Vector3[count];
            TubeMath.buildTubeVertices(count, stacks, slices, radius, Vector2.one, Vector2.zero, false,
                vertices, normals, tangents, uvs, curveOrigins, curveTangents, ups, Vector3.up);
            var triangles = new int[TubeMath.getTriangleIndexCount(count, stacks, slices, false)];
            TubeMath.buildTubeTriangles(count, stacks, slices, false, triangles);

            for (int i = 0; i < count; i++) upVectors[i] = ups[i];
            tubeMesh.Clear();
            tubeMesh.vertices = vertices;
            tubeMesh.normals = normals;
            tubeMesh.uv = uvs;
            tubeMesh.triangles = triangles;
            tubeMesh.RecalculateBounds();
        }
    }
}
