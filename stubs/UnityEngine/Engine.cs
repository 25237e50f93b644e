// Stand-in of the Unity engine, not Unity itself: the one class that the host and the tests use
// beyond Unity's own members. It registers scene builders, runs frames, holds keys down, pauses
// and lists what is loaded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool building, quitRequested;
        internal static string activeScene, pendingScene;

        public static bool HasQuit { get; private set; }

        /// <summary>The file that keeps PlayerPrefs; setting it forgets what was read before.</summary>
        public static string PrefsFile
        {
            get => PlayerPrefs.file;
            set
            {
                PlayerPrefs.file = value;
                PlayerPrefs.values = null;
            }
        }

        public static IEnumerable<Transform> Roots => roots.ToArray();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Loads a scene now: the old scene's objects go, but those kept by DontDestroyOnLoad.</summary>
        public static void LoadScene(string name)
        {
            foreach (var root in Roots.Where(r => !r.gameObject.keep)) Object.Destroy(root.gameObject);
            activeScene = name;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (var root in Roots) root.gameObject.Sync();
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var b in Behaviours().Where(b => !b.started).ToArray())
            {
                if (!b.isLive) continue;
                b.started = true;
                b.Send("Start");
            }
            foreach (var b in Behaviours().ToArray())
            {
                if (b.isLive && b.started) b.Send("Update");
            }
            foreach (var c in coroutines.ToArray())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (Time.time >= c.resumeTime && !c.Step()) coroutines.Remove(c);
            }
            keys.Clear();
            if (pendingScene != null)
            {
                var scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
            if (quitRequested && !HasQuit)
            {
                Send("OnApplicationQuit");
                HasQuit = true;
            }
        }

        /// <summary>Holds the keys down for the next frame.</summary>
        public static void Press(params KeyCode[] pressed) => keys.UnionWith(pressed);

        /// <summary>The application goes to the background and comes back.</summary>
        public static void Pause()
        {
            Send("OnApplicationPause", true);
            Send("OnApplicationPause", false);
        }

        /// <summary>Destroys everything, kept objects too, and starts the clock and the input anew.</summary>
        public static void Reset()
        {
            foreach (var root in Roots) Object.Destroy(root.gameObject);
            coroutines.Clear();
            keys.Clear();
            Time.time = 0f;
            pendingScene = null;
            quitRequested = HasQuit = false;
        }

        internal static IEnumerable<GameObject> All() => roots.ToArray().SelectMany(Tree);

        static IEnumerable<GameObject> Tree(Transform t) =>
            new[] { t.gameObject }.Concat(t.children.ToArray().SelectMany(Tree));

        static IEnumerable<Behaviour> Behaviours() => All().SelectMany(g => g.GetComponents<Behaviour>());

        static void Send(string message, params object[] args)
        {
            foreach (var b in Behaviours().ToArray())
            {
                if (b.isLive) b.Send(message, args);
            }
        }
    }
}
