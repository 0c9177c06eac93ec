// A plain stand-in for the Unity engine: its frame loop, and the static services the scripts call
// (time, keys, screen, saved values, log, camera).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's own loop. A host registers its scenes and runs frames; nothing else of it is
    /// public.
    /// </summary>
    public static class Engine
    {
        const float FrameTime = 1f / 60;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string activeScene, pendingScene;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly HashSet<MonoBehaviour> begun = new HashSet<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static int frameCount;

        class Routine
        {
            public IEnumerator steps;
            public bool endOfFrame;
            public int frame;
        }

        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>
        /// One frame: a pending scene load, Start on new scripts, Update on all, then the coroutines
        /// that wait for the next frame and those that wait for this frame's end.
        /// </summary>
        public static void RunFrame(params KeyCode[] keys)
        {
            frameCount++;
            if (pendingScene != null)
            {
                // Objects of the old scene leave the list but are not marked destroyed, so
                // references kept across a load still test true; in Unity they would compare as
                // null.
                objects.Clear();
                begun.Clear();
                routines.Clear();
                activeScene = pendingScene;
                pendingScene = null;
                builders[activeScene]();
            }
            keysDown = new HashSet<KeyCode>(keys);
            // Every frame lasts exactly 1/60 s times timeScale, where Unity measures the real
            // frame time; a timeScale of 0 makes deltaTime 0.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var script in Scripts())
            {
                if (begun.Add(script) && Call(script, "Start") is IEnumerator steps)
                {
                    var routine = new Routine { steps = steps };
                    routines.Add(routine);
                    Step(routine);
                }
            }
            foreach (var script in Scripts().Where(s => begun.Contains(s) && s.gameObject))
            {
                Call(script, "Update");
            }
            Resume(r => !r.endOfFrame && r.frame < frameCount);
            Resume(r => r.endOfFrame);
        }

        static List<MonoBehaviour> Scripts()
        {
            return Object.FindObjectsOfType<MonoBehaviour>(false).Where(s => s.enabled).ToList();
        }

        static object Call(MonoBehaviour script, string method)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            return script.GetType().GetMethod(method, flags)?.Invoke(script, null);
        }

        static void Resume(Func<Routine, bool> due)
        {
            foreach (var routine in routines.Where(due).ToList())
            {
                Step(routine);
            }
        }

        static void Step(Routine routine)
        {
            if (routine.steps.MoveNext())
            {
                // Any other yielded value, even a nested IEnumerator, just waits one frame; Unity
                // would run a yielded IEnumerator as a nested coroutine.
                routine.endOfFrame = routine.steps.Current is WaitForEndOfFrame;
                routine.frame = frameCount;
            }
            else
            {
                routines.Remove(routine);
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        E,
        H,
        Escape
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysDown.Contains(key);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; }

        public static int height { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    // Kept in memory for the process; a missing key, or one saved as the other type, reads 0.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out var value) && value is int number ? number : 0;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static float GetFloat(string key)
        {
            return values.TryGetValue(key, out var value) && value is float number ? number : 0;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Camera : Behaviour
    {
        public float aspect;

        public static Camera main
        {
            get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class HideInInspectorAttribute : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
