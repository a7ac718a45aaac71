// Stand-in for Unity's UnityEngine.Renderer: holds its material, sorting layer and order, and
// per-renderer property values; draws nothing. isVisible is true while its object is active in the
// hierarchy (there is no real culling).
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_Material;
        private MaterialPropertyBlock m_PropertyBlock;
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

        // As in Unity, the renderer keeps its own copy of the values: Get fills the given block with
        // them (an empty block when none were set), Set copies the given block's values in.
        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (m_PropertyBlock != null)
            {
                m_PropertyBlock.CopyTo(properties);
            }
            else
            {
                new MaterialPropertyBlock().CopyTo(properties);
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null)
            {
                m_PropertyBlock = null;
                return;
            }
            // A new block each time, so a copied renderer never shares its values with another.
            MaterialPropertyBlock copy = new MaterialPropertyBlock();
            properties.CopyTo(copy);
            m_PropertyBlock = copy;
        }
    }
}
