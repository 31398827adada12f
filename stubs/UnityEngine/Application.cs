// Stand-in for the Unity engine: Application, the data folder and quitting.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// The folder named by the environment variable UNITY_PERSISTENT_DATA_PATH, or else a folder under
        /// the home folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "LiquidSwarm");
                }
                return path;
            }
        }

        /// <summary>Ends the host's run.</summary>
        public static void Quit()
        {
            Player.QuitRequested = true;
        }
    }
}
