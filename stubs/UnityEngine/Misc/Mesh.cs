// Stand-in for Unity's UnityEngine.Mesh: it holds the vertex, uv and triangle data the game builds.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }

        public Vector2[] uv { get; set; }

        public int[] triangles { get; set; }

        // Nothing is drawn, so there are no normals or bounds to work out.
        public void RecalculateNormals()
        {
        }

        public void RecalculateBounds()
        {
        }
    }
}
