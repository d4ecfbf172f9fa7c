// Stand-in for the Unity engine (not Unity itself): scene loading. The host registers a builder
// for each scene, by build index and name, that creates the scene's objects as the editor would.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects() => SceneManager.roots.ConvertAll(t => t.gameObject).ToArray();
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static Scene active;

        internal static List<Transform> roots = new List<Transform>();
        internal static bool building;

        /// <summary>Counts the loads, so the network can tell that a scene was loaded while it worked.</summary>
        internal static int loads;

        public static void Register(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int buildIndex) => LoadScene(scenes[buildIndex].name);

        /// <summary>
        /// Destroys the current scene's objects and builds the named scene; its active components
        /// are woken once all its objects exist, as when a scene is loaded.
        /// </summary>
        public static void LoadScene(string name)
        {
            foreach (var pair in scenes)
                if (pair.Value.name == name)
                {
                    foreach (var t in AllObjects()) t.destroyed = true;
                    PlayerLoop.Clear();
                    roots = new List<Transform>();
                    active = new Scene { name = name };
                    loads++;
                    building = true;
                    try { pair.Value.build(); }
                    finally { building = false; }
                    PlayerLoop.WakeAll();
                    return;
                }
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        /// <summary>Every object of the loaded scene, active or not, in hierarchy order.</summary>
        internal static List<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            foreach (var root in roots.ToArray()) Collect(root, list);
            return list;
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), list);
        }
    }
}
