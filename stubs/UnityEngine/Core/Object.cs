// Stand-in for Unity's UnityEngine.Object: a name, Unity's null comparison (a destroyed object equals null
// and converts to false), Destroy that takes effect at the end of the frame, and Instantiate (a deep copy,
// see Cloner.cs).
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceID;

        private int m_InstanceID;
        private string m_Name = "";
        internal bool m_Destroyed;

        public Object()
        {
            m_InstanceID = -System.Threading.Interlocked.Increment(ref s_NextInstanceID);
        }

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }

        // A copy of a plain (non-GameObject, non-Component) object such as an asset.
        internal Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_InstanceID = -System.Threading.Interlocked.Increment(ref s_NextInstanceID);
            copy.m_Destroyed = false;
            return copy;
        }

        private static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = ReferenceEquals(lhs, null);
            bool rhsNull = ReferenceEquals(rhs, null);
            if (lhsNull && rhsNull)
            {
                return true;
            }
            if (rhsNull)
            {
                return lhs.m_Destroyed;
            }
            if (lhsNull)
            {
                return rhs.m_Destroyed;
            }
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareBaseObjects(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return !CompareBaseObjects(exists, null);
        }

        public override bool Equals(object other)
        {
            Object rhs = other as Object;
            if (rhs == null && other != null && !(other is Object))
            {
                return false;
            }
            return CompareBaseObjects(this, rhs);
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public override string ToString()
        {
            return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }
    }
}
