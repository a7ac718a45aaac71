// Stand-in for Unity's UnityEngine.Mesh: it holds vertex, uv and triangle data.
using System;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] vertexArray = new Vector3[0];
        private Vector2[] uvArray = new Vector2[0];
        private int[] triangleArray = new int[0];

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

        // Nothing is drawn, so there are no normals or bounds to work out.
        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
        }
    }
}
