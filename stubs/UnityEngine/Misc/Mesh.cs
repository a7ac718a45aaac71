// Stand-in for Unity's UnityEngine.Mesh (and the Bounds it computes): vertex, uv and triangle data with real normals and bounds.
using System;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] vertexArray = new Vector3[0];
        private Vector2[] uvArray = new Vector2[0];
        private int[] triangleArray = new int[0];
        private Vector3[] normalArray = new Vector3[0];

        public Mesh()
        {
        }

        // Like Unity, the getters hand out copies: change the array, then assign it back.
        public Vector3[] vertices
        {
            get { return (Vector3[])vertexArray.Clone(); }
            set { vertexArray = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvArray.Clone(); }
            set { uvArray = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])triangleArray.Clone(); }
            set
            {
                int[] t = value ?? new int[0];
                foreach (int index in t)
                {
                    if (index < 0 || index >= vertexArray.Length)
                    {
                        throw new ArgumentException("Mesh.triangles: an index is out of bounds of the vertices.");
                    }
                }
                triangleArray = (int[])t.Clone();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])normalArray.Clone(); }
            set { normalArray = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Bounds bounds { get; set; }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[vertexArray.Length];
            for (int i = 0; i + 2 < triangleArray.Length; i += 3)
            {
                int a = triangleArray[i], b = triangleArray[i + 1], c = triangleArray[i + 2];
                Vector3 face = Vector3.Cross(vertexArray[b] - vertexArray[a], vertexArray[c] - vertexArray[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = n[i].normalized;
            }
            normalArray = n;
        }

        public void RecalculateBounds()
        {
            if (vertexArray.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = vertexArray[0], max = vertexArray[0];
            foreach (Vector3 v in vertexArray)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public override string ToString()
        {
            return "Center: " + center + ", Extents: " + extents;
        }
    }
}
