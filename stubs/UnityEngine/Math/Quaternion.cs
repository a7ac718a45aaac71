// Stand-in for Unity's UnityEngine.Quaternion: rotations with Unity's Euler order (Z, then X, then Y), eulerAngles in 0..360, AngleAxis, Angle, Inverse, products.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Turns about z first, then about x, then about y, all about the fixed world axes.
        public static Quaternion Euler(Vector3 degrees)
        {
            return AngleAxis(degrees.y, new Vector3(0f, 1f, 0f)) * AngleAxis(degrees.x, new Vector3(1f, 0f, 0f))
                * AngleAxis(degrees.z, new Vector3(0f, 0f, 1f));
        }

        // The angles Euler would take to give this rotation, each in 0..360.
        public Vector3 eulerAngles
        {
            get
            {
                double length = Math.Sqrt(x * x + y * y + z * z + w * w);
                if (length == 0)
                {
                    return new Vector3(0f, 0f, 0f);
                }
                double qx = x / length, qy = y / length, qz = z / length, qw = w / length;
                // Where the rotation takes the unit axes: the columns of its matrix, of which these entries are used.
                double xAxisY = 2 * (qx * qy + qw * qz), yAxisY = 1 - 2 * (qx * qx + qz * qz);
                double zAxisX = 2 * (qx * qz + qw * qy), zAxisY = 2 * (qy * qz - qw * qx), zAxisZ = 1 - 2 * (qx * qx + qy * qy);
                double xAxisX = 1 - 2 * (qy * qy + qz * qz), xAxisZ = 2 * (qx * qz - qw * qy);
                double pitch = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -zAxisY)));
                double yaw, roll;
                if (Math.Abs(zAxisY) < 0.9999999)
                {
                    yaw = Math.Atan2(zAxisX, zAxisZ);
                    roll = Math.Atan2(xAxisY, yAxisY);
                }
                else
                {
                    // Looking straight up or down, y and z turn about the same axis: give it all to y.
                    yaw = Math.Atan2(-xAxisZ, xAxisX);
                    roll = 0;
                }
                return new Vector3(Degrees0To360(pitch), Degrees0To360(yaw), Degrees0To360(roll));
            }
        }

        private static float Degrees0To360(double radians)
        {
            double degrees = radians * 180.0 / Math.PI;
            degrees -= 360.0 * Math.Floor(degrees / 360.0);
            float result = (float)degrees;
            return result >= 360f ? 0f : result;
        }

        // A turn of the given degrees about the axis (any length); no turn for a zero axis.
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double length = Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            if (length == 0)
            {
                return identity;
            }
            double half = angle * Math.PI / 360.0;
            double s = Math.Sin(half) / length;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }

        // The degrees (0..180) of the turn that takes rotation a to rotation b.
        public static float Angle(Quaternion a, Quaternion b)
        {
            Quaternion turn = new Quaternion(-a.x, -a.y, -a.z, a.w) * b;
            double sine = Math.Sqrt(turn.x * turn.x + turn.y * turn.y + turn.z * turn.z);
            return (float)(2.0 * Math.Atan2(sine, Math.Abs(turn.w)) * 180.0 / Math.PI);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float squared = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (squared == 0f)
            {
                return identity;
            }
            return new Quaternion(-q.x / squared, -q.y / squared, -q.z / squared, q.w / squared);
        }

        // Rotation b, then rotation a.
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        // The point v turned by rotation q: v + w t + u x t, with u the axis part of q and t = 2 (u x v).
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }
}
