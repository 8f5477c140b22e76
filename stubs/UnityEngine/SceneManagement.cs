// Stand-in for Unity's UnityEngine.SceneManagement: the active scene.
namespace UnityEngine.SceneManagement
{
    /// <summary>A scene handle (stand-in for UnityEngine.SceneManagement.Scene).</summary>
    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name => sceneName;
    }

    /// <summary>Scene access (stand-in for UnityEngine.SceneManagement.SceneManager): one active scene.</summary>
    public static class SceneManager
    {
        private static Scene active = new Scene("Main");

        /// <summary>The active scene; its name is "Main" unless the host sets another (EngineHost.ActiveSceneName).</summary>
        public static Scene GetActiveScene() => active;

        /// <summary>Names the active scene (stand-in internal, for EngineHost.ActiveSceneName).</summary>
        internal static void SetActiveSceneName(string name) => active = new Scene(name);
    }
}
