// A stand-in for the Unity engine: scenes and SceneManager (scenes are registered and built by the host).
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => EngineLoop.activeScene;

        // Loads at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => EngineLoop.pendingScene = sceneBuildIndex;

        // Only the active scene is loaded here, so moving a root object into it undoes DontDestroyOnLoad.
        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.keep = false;

        internal static void Changed(Scene oldScene, Scene newScene) => activeSceneChanged?.Invoke(oldScene, newScene);
        internal static void ClearHandlers() => activeSceneChanged = null;
    }
}
