// Stand-in for the Unity engine's SceneManager (UnityEngine.SceneManagement): loads the scenes that the host registered with Engine.RegisterScene.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // The load happens at the end of the frame: every root object not kept by DontDestroyOnLoad is
        // destroyed, then the scene's builder runs.
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Engine.scenes.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' is not registered");
            var operation = new AsyncOperation();
            Engine.pendingLoads.Add((sceneName, operation));
            return operation;
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
    }
}
