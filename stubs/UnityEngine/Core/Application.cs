// Stand-in for Unity's UnityEngine.Application and RuntimePlatform: the build's target (Android), the data
// folders (from the settings STANDIN_DATA_PATH and STANDIN_PERSISTENT_DATA_PATH) and Quit, which the
// engine turns into OnApplicationQuit on every script and a quit request the host sees after the frame.
using System;
using System.IO;

namespace UnityEngine
{
    // The platforms the game tells apart (its billing code); the build's target is Android.
    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer,
        OSXPlayer
    }

    public static class Application
    {
        public const string DataPathSetting = "STANDIN_DATA_PATH";
        public const string PersistentDataPathSetting = "STANDIN_PERSISTENT_DATA_PATH";

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static string bundleIdentifier
        {
            get { return "com.standin.game"; }
        }

        // The folder holding Scenes/, Resources/ and StreamingAssets/.
        public static string dataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DataPathSetting);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(AppContext.BaseDirectory, "GameData");
                }
                return Path.GetFullPath(path).TrimEnd('/', '\\');
            }
        }

        // Created when first asked for, as Unity does.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PersistentDataPathSetting);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                        Environment.SpecialFolderOption.Create), bundleIdentifier);
                }
                path = Path.GetFullPath(path).TrimEnd('/', '\\');
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            Engine.RequestQuit();
        }
    }
}
