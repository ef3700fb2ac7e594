// Stand-in for the Unity engine: scene loading; the host registers how each scene is built.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Host only: what a scene file would hold, built by code.
        /// </summary>
        public static void Register(string sceneName, Action build)
        {
            scenes[sceneName] = build;
        }

        internal static void Clear()
        {
            scenes.Clear();
            sceneLoaded = null;
        }

        public static void LoadScene(string sceneName)
        {
            foreach (GameObject root in Engine.roots.Where(r => !r.keepOnLoad).ToList()) Engine.DestroyNow(root);
            scenes[sceneName]();
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
        }
    }
}
