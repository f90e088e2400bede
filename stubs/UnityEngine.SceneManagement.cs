// Stand-in for UnityEngine.SceneManagement. Not the real engine: a scene is a builder the host
// registers by name; loading destroys every object not kept by DontDestroyOnLoad and builds the next.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal string scene;
        internal int frames;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
        /// <summary>Rises while loading; held at 0.9 until activation is allowed, as in Unity.</summary>
        public float progress { get { return isDone ? 1 : Math.Min(0.9f, frames * 0.03f); } }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pending;
        static AsyncOperation loading;

        public static string activeScene { get; private set; }

        public static void Register(string name, Action builder) { scenes[name] = builder; }

        /// <summary>Loads at the end of the current frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' is not registered");
            pending = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' is not registered");
            loading = new AsyncOperation { scene = sceneName };
            return loading;
        }

        internal static void Reset() { pending = null; loading = null; activeScene = null; }

        internal static void EndFrame()
        {
            if (loading != null)
            {
                loading.frames++;
                if (loading.allowSceneActivation && loading.progress >= 0.9f)
                {
                    pending = loading.scene;
                    loading.isDone = true;
                    loading = null;
                }
            }
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (var go in Engine.world.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) Engine.DestroyNow(go);
            activeScene = name;
            Console.WriteLine("scene: " + name);
            Engine.Build(scenes[name]);
        }
    }
}
