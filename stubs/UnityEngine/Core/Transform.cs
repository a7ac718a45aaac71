// Stand-in for Unity's UnityEngine.Transform: local position / rotation / scale, from which the world values
// follow through the parents (scaled, rotated, then moved), the parent and the ordered children (a foreach
// over a transform visits its children).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only part of Unity's Transform is here. For example, there is no childCount, Rotate, LookAt
    /// or InverseTransformPoint, and SetParent has no overload that takes worldPositionStays.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        protected Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.LocalPointOf(value); }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 lossyScale
        {
            // This multiplies the parents' scales axis by axis and ignores rotation. Unity works
            // lossyScale out from the whole world matrix, so the two give different results under
            // a rotated parent with non-uniform scale. SetParent relies on this value too.
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = LookRotation(value); }
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        // The object keeps its world position, rotation and scale under its new parent.
        public void SetParent(Transform parent)
        {
            if (ReferenceEquals(parent, m_Parent) || ReferenceEquals(parent, this))
            {
                return;
            }
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("SetParent: " + name + " can't become a child of its own descendant " + parent.name + ".");
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = m_GameObject.activeInHierarchy;
            SetParentInternal(parent);
            position = worldPosition;
            rotation = worldRotation;
            if (parent != null)
            {
                Vector3 ps = parent.lossyScale;
                m_LocalScale = new Vector3(ps.x != 0f ? worldScale.x / ps.x : m_LocalScale.x,
                    ps.y != 0f ? worldScale.y / ps.y : m_LocalScale.y, ps.z != 0f ? worldScale.z / ps.z : m_LocalScale.z);
            }
            else
            {
                m_LocalScale = worldScale;
            }
            if (m_GameObject.m_InScene && wasActive != m_GameObject.activeInHierarchy)
            {
                Lifecycle.RefreshTree(m_GameObject);
            }
        }

        // Moves this transform under parent (last child) or to the scene roots, nothing else.
        internal void SetParentInternal(Transform parent)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            else
            {
                Engine.s_Roots.Remove(m_GameObject);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
            }
            else if (m_GameObject.m_InScene)
            {
                Engine.s_Roots.Add(m_GameObject);
            }
        }

        internal bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        // A direct child by name, or a path of names ("a/b").
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public void SetAsFirstSibling()
        {
            MoveAmongSiblings(true);
        }

        public void SetAsLastSibling()
        {
            MoveAmongSiblings(false);
        }

        // Among its parent's children, or among the scene roots for a root.
        private void MoveAmongSiblings(bool first)
        {
            if (m_Parent != null)
            {
                MoveInList(m_Parent.m_Children, this, first);
            }
            else if (Engine.s_Roots.Contains(m_GameObject))
            {
                MoveInList(Engine.s_Roots, m_GameObject, first);
            }
        }

        private static void MoveInList<T>(List<T> list, T item, bool first)
        {
            list.Remove(item);
            list.Insert(first ? 0 : list.Count, item);
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        // The world point in this transform's own space (TransformPoint undone).
        private Vector3 LocalPointOf(Vector3 position)
        {
            Vector3 p = m_Parent == null ? position : m_Parent.LocalPointOf(position);
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(m_LocalScale.x != 0f ? v.x / m_LocalScale.x : 0f,
                m_LocalScale.y != 0f ? v.y / m_LocalScale.y : 0f, m_LocalScale.z != 0f ? v.z / m_LocalScale.z : 0f);
        }

        // Along the transform's own axes.
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        // By index over the live child list, so children added or moved meanwhile are seen.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
            {
                yield return m_Children[i];
            }
        }

        // The rotation that turns the z axis to forward, keeping the y axis as near up as it can: the rotation
        // matrix of the axes right, up and forward, turned into a quaternion.
        private static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            if (f == Vector3.zero)
            {
                return Quaternion.identity;
            }
            Vector3 r = Vector3.Cross(Vector3.up, f);
            if (r.sqrMagnitude < 1e-10f)
            {
                r = Vector3.Cross(Vector3.forward, f);
            }
            r = r.normalized;
            Vector3 u = Vector3.Cross(f, r);
            float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
            float trace = m00 + m11 + m22;
            if (trace > 0f)
            {
                float s = 0.5f / (float)System.Math.Sqrt(trace + 1f);
                return new Quaternion((m21 - m12) * s, (m02 - m20) * s, (m10 - m01) * s, 0.25f / s);
            }
            if (m00 > m11 && m00 > m22)
            {
                float s = 2f * (float)System.Math.Sqrt(1f + m00 - m11 - m22);
                return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            if (m11 > m22)
            {
                float s = 2f * (float)System.Math.Sqrt(1f + m11 - m00 - m22);
                return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            float s2 = 2f * (float)System.Math.Sqrt(1f + m22 - m00 - m11);
            return new Quaternion((m02 + m20) / s2, (m12 + m21) / s2, 0.25f * s2, (m10 - m01) / s2);
        }
    }
}
