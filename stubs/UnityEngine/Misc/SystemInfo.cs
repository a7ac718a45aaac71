// Stand-in for Unity's UnityEngine.SystemInfo: the device facts the scripts read (this host has no accelerometer).
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        // Unity reports the machine's model; here the stand-in names itself and the runtime.
        public static string deviceModel
        {
            get { return "UnityEngine stand-in (.NET " + Environment.Version + ")"; }
        }

        public static bool supportsAccelerometer
        {
            get { return false; }
        }
    }
}
