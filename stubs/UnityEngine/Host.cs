// Stand-in for the Unity engine (UnityEngine): the host side, the engine's player loop. The start
// and the tests register scenes, press keys, touches and the mouse, and step frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wake;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static string pendingScene;

        /// <summary>
        /// Keys, touches and the left mouse button pressed this frame; cleared after each step.
        /// </summary>
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly List<Touch> touches = new List<Touch>();
        public static bool mouseDown;
        public static Vector3 mousePosition;
        /// <summary>
        /// Set by Application.Quit; the frame loop ends on it.
        /// </summary>
        public static bool quit;

        /// <summary>
        /// build makes the scene's objects, as its scene file would hold them.
        /// </summary>
        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// An object kept outside every scene, as a prefab asset is, for Instantiate to copy.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            objects.Remove(prefab);
            return prefab;
        }

        internal static void LoadLevel(string name)
        {
            pendingScene = name;
        }

        /// <summary>
        /// One frame: a scene load asked for since the last frame, Start, physics, Update, then
        /// the coroutines whose wait is over.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            if (pendingScene != null)
            {
                objects.Clear();
                started.Clear();
                routines.Clear();
                Physics2D.touching.Clear();
                scenes[pendingScene]();
                pendingScene = null;
                Awake(Behaviours());
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (Active(behaviour) && started.Add(behaviour))
                {
                    behaviour.Send("Start");
                }
            }
            Physics2D.Step(deltaTime);
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (Active(behaviour))
                {
                    behaviour.Send("Update");
                }
            }
            routines.RemoveAll(r => !Active(r.owner));
            foreach (Routine routine in routines.ToList())
            {
                if (Active(routine.owner) && Time.time >= routine.wake && !Advance(routine))
                {
                    routines.Remove(routine);
                }
            }
            objects.RemoveAll(o => o.gone);
            keysDown.Clear();
            touches.Clear();
            mouseDown = false;
        }

        internal static void Awake(List<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                behaviour.Send("Awake");
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (Advance(routine))
            {
                routines.Add(routine);
            }
        }

        /// <summary>
        /// Runs a coroutine to its next WaitForSeconds; false once it has ended.
        /// </summary>
        static bool Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                return false;
            }
            routine.wake = Time.time + ((WaitForSeconds)routine.body.Current).seconds;
            return true;
        }

        internal static List<T> Active<T>()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Active<MonoBehaviour>();
        }

        internal static bool Active(Component component)
        {
            return component.gameObject.activeInHierarchy;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Application
    {
        /// <summary>
        /// The scene registered under that name replaces the current one at the next frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Host.LoadLevel(name);
        }

        public static void Quit()
        {
            Host.quit = true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static void DeleteAll()
        {
            ints.Clear();
        }
    }
}
