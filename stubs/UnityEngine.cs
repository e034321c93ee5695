// Stand-in for the Unity engine, which is not on these machines and is not rebuilt: a plain
// object tree with the engine's lifecycle (Awake, Start, Update), frames driven by RunFrame, and
// the settings, screen, time and input that the player's scripts read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        // The engine finds the lifecycle methods by name, private ones too.
        internal void Send(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class GameObject : Object
    {
        private static readonly List<GameObject> scene = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();
        private readonly List<GameObject> children = new List<GameObject>();
        private readonly GameObject parent;
        private bool active = true;

        // The stand-in's own: the scene's hierarchy is given by the parent, as the scene file does.
        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            this.parent = parent;
            parent?.children.Add(this);
            scene.Add(this);
        }

        public bool activeSelf => active;

        private bool activeInHierarchy => active && (parent == null || parent.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            Wake();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        // The object's own components first, then its children's, depth-first.
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(o => o.components.OfType<T>()).ToArray();

        private IEnumerable<GameObject> Tree() => new[] { this }.Concat(children.SelectMany(c => c.Tree()));

        public void SetActive(bool value)
        {
            active = value;
            Wake();
        }

        // Awake runs once, when a behaviour first stands on an active object.
        private void Wake()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    behaviour.Send("Awake");
                }
            }
            foreach (GameObject child in children.ToList())
            {
                child.Wake();
            }
        }

        /// <summary>
        /// The stand-in's own: runs one frame. Time advances by deltaTime; then every behaviour
        /// whose object and parents are all active gets Start once, before its first Update, and
        /// then Update.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<MonoBehaviour> behaviours = scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Send("Update");
                }
            }
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue = "") =>
            prefs.TryGetValue(key, out object value) && value is string text ? text : defaultValue;

        public static void SetString(string key, string value) => prefs[key] = value;

        public static int GetInt(string key, int defaultValue = 0) =>
            prefs.TryGetValue(key, out object value) && value is int number ? number : defaultValue;

        public static void SetInt(string key, int value) => prefs[key] = value;
    }

    // Set by the device, here by the example and the tests.
    public static class Screen
    {
        public static int width;
        public static int height;
        public static float dpi;
        public static int sleepTimeout = -2; // the system's own setting
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    // Set for a touch or a click.
    public static class Input
    {
        public static int touchCount;
        public static bool mouseButtonHeld; // the stand-in's own: the left button or a click

        public static bool GetMouseButton(int button) => button == 0 && mouseButtonHeld;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
    }

    public static class SystemInfo
    {
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static int graphicsMemorySize => 0; // no GPU here
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        // The text of Resources/<path>.txt beside the running program, null where there is none.
        public static T Load<T>(string path) where T : TextAsset, new()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new T { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
    }

    public class RectTransform : Component
    {
        public Vector2 anchorMin;
        public Vector2 sizeDelta;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
    }

    public class Sprite : Object
    {
    }
}
