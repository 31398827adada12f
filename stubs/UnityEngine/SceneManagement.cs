// Stand-in for the Unity engine: SceneManager and Scene; scenes are built by the builders that the
// host registers with Player.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal static readonly Scene DontDestroyOnLoad = new Scene("DontDestroyOnLoad");

        internal Scene(string name)
        {
            this.name = name;
        }

        /// <summary>Null for an object that belongs to no loaded scene.</summary>
        public string name { get; }
    }

    public static class SceneManager
    {
        internal static Scene activeScene;

        /// <summary>Loads the scene at the end of the frame; every object not kept on load goes.</summary>
        public static void LoadScene(string sceneName)
        {
            Player.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return activeScene;
        }
    }
}
