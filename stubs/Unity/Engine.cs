// Stand-in for Unity's player loop, scenes, assets and services: not Unity. Frames run a fixed step of game
// time with no real waiting; the start (play/) registers scene builders and prefabs and feeds the input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameTime = 0.05f;
        public static int frameCount;
        internal static int buildingAssets, loading;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        internal class Invocation { public MonoBehaviour owner; public string method; public float time, repeat; }

        public static bool Busy => coroutines.Any(c => c.owner && !c.done) || SceneManager.pending != null;

        /// <summary>Runs frames until no coroutine is left, or until that much game time has passed.</summary>
        public static void RunUntilIdle(float maxSeconds = 30)
        {
            var end = Time.time + maxSeconds;
            do Frame(); while ((Busy || SceneManager.loaded == Engine.frameCount) && Time.time < end);
        }

        public static void Run(float seconds)
        {
            var end = Time.time + seconds;
            while (Time.time < end - 0.0001f) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = frameTime;
            Time.time += frameTime;
            foreach (var b in Live())
                if (!b.started)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine)
                        b.StartCoroutine(routine);
                }
            foreach (var b in Live())
                if (b.started) Call(b, "Update");
            foreach (var c in coroutines.ToArray())
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (c.Ready) c.Step();
            foreach (var i in invokes.ToArray().Where(i => Time.time >= i.time - 0.0001f))
            {
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                if (i.owner) Call(i.owner, i.method);
            }
            // OnGUI runs once per frame here, after coroutines and Invoke calls, whereas Unity
            // sends it once per GUI event, at least a layout and a repaint pass each frame.
            GUI.labels.Clear();
            foreach (var b in Live())
                Call(b, "OnGUI");
            Input.EndFrame();
            EndFrame();
        }

        static IEnumerable<MonoBehaviour> Live() =>
            behaviours.ToArray().Where(b => b && b.enabled && b.gameObject.activeInHierarchy);

        static void EndFrame()
        {
            // Destroyed objects and components are only flagged and dropped; unlike Unity, no
            // OnDisable or OnDestroy message is sent to their behaviours.
            foreach (var o in doomed.ToArray())
            {
                if (o is GameObject g)
                {
                    foreach (var child in g.Tree(true).ToArray())
                    {
                        child.destroyed = true;
                        objects.Remove(child);
                    }
                    g.transform.parentTransform?.children.Remove(g.transform);
                }
                else if (o is Component c)
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            doomed.Clear();
            behaviours.RemoveAll(b => !b);
            invokes.RemoveAll(i => !i.owner);
            if (SceneManager.pending != null)
                LoadScene();
        }

        internal static void LoadScene()
        {
            var name = SceneManager.pending;
            SceneManager.pending = null;
            foreach (var g in objects)
                g.destroyed = true;
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            SceneManager.active = name;
            SceneManager.loaded = frameCount;
            loading++;
            try { SceneManager.builders[name](); }
            finally { EndLoad(); }
        }

        static void EndLoad()
        {
            if (--loading > 0) return;
            foreach (var g in objects.ToArray())
                if (g && g.activeInHierarchy) Wake(g);
        }

        internal static GameObject Instantiate(GameObject prefab, Transform parent)
        {
            loading++;
            GameObject clone;
            try
            {
                // The clone is rebuilt by the factory that built the prefab, not copied from the
                // source as Unity does, so changes made to the source after it was built do not
                // carry over, and an object made neither through Prefab nor Instantiate has no
                // factory and cannot be cloned here.
                clone = prefab.factory();
                clone.factory = prefab.factory;
                clone.name = prefab.name + "(Clone)";
                clone.transform.SetParent(parent, false);
            }
            finally { loading--; }
            AwakeTree(clone);
            return clone;
        }

        public static GameObject Prefab(Func<GameObject> build)
        {
            buildingAssets++;
            try
            {
                var prefab = build();
                prefab.factory = build;
                return prefab;
            }
            finally { buildingAssets--; }
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour && !c.gameObject.asset && loading == 0 && c.gameObject.activeInHierarchy)
                Wake(c.gameObject);
        }

        internal static void AwakeTree(GameObject g)
        {
            if (loading == 0 && !g.asset)
                foreach (var child in g.Tree(false).ToArray()) Wake(child);
        }

        static void Wake(GameObject g)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
                if (!b.awoken && g.activeInHierarchy)
                {
                    b.awoken = true;
                    behaviours.Add(b);
                    // Waking sends only Awake, not the OnEnable that Unity sends right after it.
                    Call(b, "Awake");
                }
        }

        internal static void Destroy(Object o)
        {
            if (o) doomed.Add(o);
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var found))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(l => l.GetBaseDefinition() == m.GetBaseDefinition())));
                methods[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        /// <summary>Calls a message method on the component; an exception in it is logged, as Unity does.</summary>
        static object Call(Component c, string name)
        {
            var all = Methods(c.GetType(), name);
            var m = all.FirstOrDefault(x => x.GetParameters().Length == 0) ?? all.FirstOrDefault();
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { null });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Message(IEnumerable<GameObject> targets, string name, SendMessageOptions options)
        {
            var received = false;
            foreach (var g in targets.ToArray())
                foreach (var c in g.components.OfType<MonoBehaviour>().ToArray())
                    if (Methods(c.GetType(), name).Length > 0)
                    {
                        received = true;
                        Call(c, name);
                    }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        Coroutine waitFor;
        float resumeAt;
        int resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }


        internal bool Ready => (waitFor == null || waitFor.done || !Engine.coroutines.Contains(waitFor))
            && Time.time >= resumeAt - 0.0001f && Engine.frameCount >= resumeFrame;

        internal void Step()
        {
            waitFor = null;
            while (stack.Count > 0)
            {
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    break;
                }
                if (!more) { stack.Pop(); continue; }
                switch (e.Current)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case Coroutine c when c.done: continue;
                    case Coroutine c: waitFor = c; return;
                    case WaitForSeconds w: resumeAt = Time.time + w.seconds; return;
                    // Any other yielded value, null included, resumes in the next frame after
                    // Update; Unity treats some yield instructions otherwise, such as
                    // WaitForEndOfFrame, which resumes late in the same frame.
                    default: resumeFrame = Engine.frameCount + 1; return;
                }
            }
            done = true;
            Engine.coroutines.Remove(this);
        }
    }

    public static class Time
    {
        public static float time, deltaTime;
        public static float unscaledDeltaTime => deltaTime;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static readonly bool[] held = new bool[3], pressed = new bool[3];

        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => pressed[button];

        /// <summary>Start's side: a key released in the coming frame.</summary>
        public static void ReleaseKey(KeyCode key) => keysUp.Add(key);

        /// <summary>Start's side: a mouse button pressed (down in the coming frame, held until released) or released.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            pressed[button] = down && !held[button];
            held[button] = down;
        }

        internal static void EndFrame()
        {
            keysUp.Clear();
            Array.Clear(pressed, 0, 3);
        }
    }

    public static class Debug
    {
        public static readonly List<string> logs = new List<string>(), errors = new List<string>();

        public static void Log(object message)
        {
            if (logs.Count > 2000) logs.RemoveRange(0, 1000);
            logs.Add(message?.ToString());
        }

        public static void LogWarning(object message) => Log("Warning: " + message);
        public static void LogError(object message) => errors.Add(message?.ToString());
        public static void LogException(Exception e) => errors.Add(e.GetType().Name + ": " + e.Message + e.StackTrace?.Split('\n').FirstOrDefault());
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// Seeding goes to System.Random, so a given seed yields other numbers than Unity's
        /// generator would.
        /// </summary>
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }

    public static class Application
    {
        public static bool quitRequested;
        /// <summary>
        /// Only a flag is set and nothing stops, while in Unity Quit ends the running player.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    /// <summary>Preferences kept in a JSON file; the file is a setting (PLAYERPREFS_FILE, or FilePath).</summary>
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, object> data;

        public static string FilePath
        {
            get => path ??= Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";
            set { path = value; data = null; }
        }

        static Dictionary<string, object> Data => data ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();

        static void Set(string key, object value)
        {
            Data[key] = value;
            // Each change is written to the file at once, whereas Unity keeps changes in memory
            // until PlayerPrefs.Save or quitting.
            Save();
        }

        static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data));
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void SetInt(string key, int value) => Set(key, (long)value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    /// <summary>Assets: files under the repository's Resources/ folder and the prefabs the start registers.</summary>
    public static class Resources
    {
        static string root;
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static string Root => root ??= FindRoot();

        static string FindRoot()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Resources", "Config")))
                        return Path.Combine(d.FullName, "Resources");
            return "Resources";
        }

        public static void Register(string path, Func<GameObject> build) => loaded[path] = Engine.Prefab(build);

        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue(path, out var prefab) && prefab is GameObject g)
                return type == typeof(GameObject) ? g : g.GetComponent(type);
            // Only TextAsset, Sprite and AudioClip map to files, as .json, .png and .wav; any
            // other type, or another extension on disk, loads as null, unlike Unity, which finds
            // assets of any imported format.
            var ext = type == typeof(TextAsset) ? ".json" : type == typeof(Sprite) ? ".png" : type == typeof(AudioClip) ? ".wav" : null;
            var file = Path.Combine(Root, path + ext);
            if (ext == null || !File.Exists(file))
                return null;
            if (!loaded.TryGetValue(path + ext, out var asset))
            {
                asset = (Object)Activator.CreateInstance(type);
                asset.name = Path.GetFileName(path);
                // A Sprite or AudioClip is an empty object carrying only the file name; only a
                // TextAsset reads the file.
                if (asset is TextAsset text) text.text = File.ReadAllText(file);
                loaded[path + ext] = asset;
            }
            return asset;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static string pending, active;
        internal static int loaded;
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>Start's side: the code that builds a scene, as Unity would load its asset.</summary>
        public static void Register(string name, Action build) => builders[name] = build;

        /// <summary>Takes effect at the end of the next frame; LoadSceneNow loads at once.</summary>
        public static void LoadScene(string name)
        {
            pending = name;
        }

        public static void LoadSceneNow(string name)
        {
            pending = name;
            Engine.LoadScene();
        }

        public static Scene GetActiveScene() => new Scene { name = active };
    }
}
