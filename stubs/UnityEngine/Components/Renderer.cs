// Stand-in for Unity's UnityEngine.Renderer: holds its material, sorting layer and order; draws nothing.
// isVisible is true while its object is active in the hierarchy (there is no real culling).
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;
        private int m_SortingLayerID;
        private string m_SortingLayerName;
        private int m_SortingOrder;

        // Unity gives each renderer its own material instance on first read; here that instance is
        // a blank Material made on first read.
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material();
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        public bool isVisible
        {
            get { return gameObject != null && gameObject.activeInHierarchy; }
        }

        public int sortingLayerID
        {
            get { return m_SortingLayerID; }
            set { m_SortingLayerID = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        // Property blocks only tint what is drawn, and nothing is drawn: nothing is kept or filled in.
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
        }
    }
}
