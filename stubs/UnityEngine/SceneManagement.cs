// Stand-in for the Unity engine's scene loading (UnityEngine.SceneManagement): headless, only the members the project calls.
// A scene is a builder the project registers under the scene's name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string active = "";

        public static void RegisterScene(string name, Action build) { builders[name] = build; }
        public static void LoadScene(string sceneName) { EngineHost.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene(active); }

        internal static Action Builder(string name) { return builders.TryGetValue(name, out Action b) ? b : null; }
    }
}
