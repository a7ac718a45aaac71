// Stand-in for Unity's UnityEngine.Object: a name; once destroyed, an object counts as null (the game's
// `obj == null` and `if (obj)` checks see it gone); Destroy, which takes effect at the end of the frame,
// and Instantiate (a deep copy, see Cloner.cs).
using System;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;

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
            copy.m_Destroyed = false;
            return copy;
        }

        private static bool IsNullOrDestroyed(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.m_Destroyed;
        }

        // Compared with null, a destroyed object is null; two objects are equal only if they are one.
        public static bool operator ==(Object x, Object y)
        {
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            {
                return IsNullOrDestroyed(x) && IsNullOrDestroyed(y);
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNullOrDestroyed(obj);
        }

        // Equal to itself only, and to null once destroyed.
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && m_Destroyed);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }
    }
}
