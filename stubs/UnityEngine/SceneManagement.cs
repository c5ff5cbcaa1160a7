// A stand-in for Unity's scene loading, not the engine: the host registers one builder a scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static readonly List<Action> builders = new List<Action>();
        static int activeIndex = -1, pending = -1;

        public static int sceneCountInBuildSettings { get { return builders.Count; } }
        public static Scene GetActiveScene() { return new Scene { buildIndex = activeIndex }; }

        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }

        // Drops every object not kept by DontDestroyOnLoad, then builds the scene and wakes its objects.
        internal static void loadPending()
        {
            if (pending < 0) { return; }
            activeIndex = pending;
            pending = -1;
            foreach (GameObject o in GameObject.all.Where(o => !o.persistent && o.transform.parent == null).ToArray()) { o.destroy(); }
            Time.timeSinceLevelLoad = 0;
            builders[activeIndex]();
            foreach (Component c in Engine.components.Where(c => c.gameObject.activeInHierarchy).ToArray()) { Engine.awake(c); }
        }

        internal static void reset() { activeIndex = pending = -1; }
    }
}
