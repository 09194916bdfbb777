// Stand-in for the Unity engine (UnityEngine): the host side (frame loop, scenes, resources, device input) and the
// engine's static services (Time, Debug, Application, Screen, PlayerPrefs, Resources, SceneManager, Input, Camera).
// Not the real engine: the renderer, the physics and the devices are not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>What Unity's player does around the scripts; the example and the tests drive it.</summary>
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> live = new List<Component>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<Object> doomed = new List<Object>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static int suspend;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<Action> later = new List<Action>();
        static string nextScene;
        static bool initialized;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static void AddScene(string name, Action build) { scenes[name] = build; }
        public static void AddResource(string path, Object asset) { resources[path] = asset; }

        /// <summary>Builds an asset: it and its children never wake; only its copies do.</summary>
        public static GameObject Prefab(string path, Func<GameObject> build)
        {
            suspend++;
            var root = build();
            suspend--;
            root.asset = true;
            foreach (var o in tree(root))
            {
                objects.Remove(o);
                live.RemoveAll(o.components.Contains);
            }
            resources[path] = root;
            return root;
        }

        /// <summary>Loads the first scene, then runs the [RuntimeInitializeOnLoadMethod] methods once.</summary>
        public static void Start(string scene)
        {
            load(scene);
            if (initialized)
            {
                return;
            }
            initialized = true;
            var flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            var stubs = typeof(Host).Assembly.GetName().Name;
            foreach (var m in AppDomain.CurrentDomain.GetAssemblies()
                         .Where(a => a.GetReferencedAssemblies().Any(n => n.Name == stubs)).SelectMany(a => a.GetTypes())
                         .SelectMany(t => t.GetMethods(flags)).Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethod))))
            {
                m.Invoke(null, null);
            }
        }

        internal static void LoadScene(string name) { nextScene = name; }

        public static void Later(Action action) { later.Add(action); }

        public static void Frame()
        {
            var now = later.ToArray();
            later.Clear();
            foreach (var a in now)
            {
                a();
            }
            if (nextScene != null)
            {
                var scene = nextScene;
                nextScene = null;
                load(scene);
            }
            Time.frameCount++;
            foreach (var c in live.ToArray())
            {
                if (runs(c) && !c.started)
                {
                    c.started = true;
                    send(c, "Start", null);
                }
            }
            foreach (var c in live.ToArray())
            {
                if (runs(c) && c.started)
                {
                    // Only Start and Update are sent in a frame, so LateUpdate and FixedUpdate,
                    // which Unity also calls, never run in this stub.
                    send(c, "Update", null);
                }
            }
            foreach (var r in routines.ToArray())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy || !step(r))
                {
                    routines.Remove(r);
                }
            }
            foreach (var o in doomed.ToArray())
            {
                Object.DestroyImmediate(o);
            }
            doomed.Clear();
            Input.previous = (bool[])Input.buttons.Clone();
        }

        public static void Wait(float seconds)
        {
            for (int i = 0; i < Math.Ceiling(seconds * 60 - 0.001); i++)
            {
                Frame();
            }
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetMouse(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }
        public static void SetMouseButton(int button, bool pressed) { Input.buttons[button] = pressed; }

        /// <summary>A UI click: only an interactable Button answers.</summary>
        public static void Click(GameObject go)
        {
            var button = go.GetComponent<UI.Button>();
            if (button != null && button.interactable)
            {
                button.onClick.Invoke();
            }
        }

        public static void Hover(GameObject go)
        {
            foreach (var handler in go.GetComponents<IPointerEnterHandler>())
            {
                handler.OnPointerEnter(new PointerEventData { pointerEnter = go });
            }
        }

        public static void Collide(GameObject a, GameObject b)
        {
            a.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b });
            b.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a });
        }

        public static void Quit()
        {
            foreach (var c in live.ToArray())
            {
                send(c, "OnApplicationQuit", null);
            }
        }

        static void load(string scene)
        {
            foreach (var o in objects.Where(o => o.transform.parentT == null && !o.kept).ToArray())
            {
                Object.DestroyImmediate(o);
            }
            suspend++;
            scenes[scene]();
            suspend--;
            foreach (var o in objects.Where(o => o.transform.parentT == null).ToArray())
            {
                activate(o);
            }
        }

        internal static IEnumerable<GameObject> tree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
            {
                foreach (var o in tree(child.go))
                {
                    yield return o;
                }
            }
        }

        internal static bool runs(Component c)
        {
            return c is MonoBehaviour m && m.awoken && m.enabled && m.go.activeInHierarchy && editable(c);
        }

        static bool editable(Component c)
        {
            return Application.isPlaying || c.GetType().IsDefined(typeof(ExecuteInEditMode), true);
        }

        /// <summary>Calls a message by name, private ones too, with the argument when the method takes one.</summary>
        internal static void send(Component c, string name, object arg)
        {
            if (!(c is MonoBehaviour))
            {
                return;
            }
            var type = c.GetType();
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[(type, name)] = m;
            }
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("error: " + e.InnerException);
            }
        }

        internal static void enable(Component c)
        {
            if (suspend > 0 || !c.go.activeInHierarchy || !editable(c))
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                send(c, "Awake", null);
            }
            if (!c.on && (!(c is Behaviour b) || b.enabled) && !c.destroyed)
            {
                c.on = true;
                send(c, "OnEnable", null);
            }
        }

        internal static void disable(Component c)
        {
            if (c.on)
            {
                c.on = false;
                send(c, "OnDisable", null);
            }
        }

        static void activate(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (var c in go.components.ToArray())
            {
                enable(c);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                activate(child.go);
            }
        }

        internal static void deactivate(GameObject go)
        {
            foreach (var o in tree(go))
            {
                foreach (var c in o.components.ToArray())
                {
                    disable(c);
                }
            }
        }

        /// <summary>Sends Awake/OnEnable or OnDisable after the object's place or active flag changed.</summary>
        internal static void changed(GameObject go, bool was)
        {
            if (!was && go.activeInHierarchy)
            {
                activate(go);
            }
            else if (was && !go.activeInHierarchy)
            {
                deactivate(go);
            }
        }

        internal static bool step(Coroutine c)
        {
            if (Time.time < c.until || c.frame == Time.frameCount)
            {
                return true;
            }
            c.frame = Time.frameCount;
            try
            {
                if (!c.routine.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
                return false;
            }
            // Only WaitForSeconds delays the routine here, and any other yielded value, a
            // Coroutine included, resumes it next frame, unlike Unity, which waits for a yielded
            // Coroutine to finish.
            if (c.routine.Current is WaitForSeconds w)
            {
                c.until = Time.time + w.seconds;
            }
            return true;
        }

        /// <summary>
        /// Instantiate: copies the tree with its components, points references inside the tree at the copies and
        /// wakes the active copies.
        /// </summary>
        internal static T copy<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var source = original as GameObject ?? (original as Component).go;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var created = new List<object>();
            foreach (var o in tree(source))
            {
                foreach (var x in new object[] { o }.Concat(o.components))
                {
                    map[x] = clone.Invoke(x, null);
                    created.Add(map[x]);
                }
            }
            foreach (var x in created)
            {
                fields(x, map);
                if (x is GameObject g)
                {
                    g.asset = g.kept = false;
                    objects.Add(g);
                }
                else if (x is Component c)
                {
                    c.awoken = c.started = c.on = false;
                    live.Add(c);
                }
            }
            var root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            root.transform.parentT = null;
            suspend++;
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
            }
            if (position != null)
            {
                root.transform.position = position.Value;
            }
            suspend--;
            activate(root);
            return (T)map[original];
        }

        static void fields(object x, Dictionary<object, object> map)
        {
            for (var t = x.GetType(); t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(x, remap(f.GetValue(x), map));
                }
            }
        }

        static object remap(object v, Dictionary<object, object> map)
        {
            if (v == null)
            {
                return null;
            }
            if (map.TryGetValue(v, out var mapped))
            {
                return mapped;
            }
            if (v is Object || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            if (v is Delegate d)
            {
                return Delegate.Combine(d.GetInvocationList().Select(x => x.Target != null && map.TryGetValue(x.Target, out var target)
                    ? Delegate.CreateDelegate(x.GetType(), target, x.Method) : x).ToArray());
            }
            if (v is Array a)
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++)
                {
                    n.SetValue(remap(a.GetValue(i), map), i);
                }
                return n;
            }
            if (v is IList list)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list)
                {
                    n.Add(remap(item, map));
                }
                return n;
            }
            if (v.GetType().Namespace?.StartsWith("UnityEngine") == true)
            {
                var n = clone.Invoke(v, null);
                map[v] = n;
                fields(n, map);
                return n;
            }
            return v;
        }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        /// <summary>
        /// A fixed sixtieth of a second in this stub, with time counted from frames, unlike Unity,
        /// which measures the real time each frame took.
        /// </summary>
        public static float deltaTime { get { return 1f / 60; } }
        public static float time { get { return frameCount / 60f; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
    }

    public static class Application
    {
        /// <summary>
        /// A folder under the current directory here, unlike Unity, which uses a folder chosen per
        /// platform.
        /// </summary>
        public static string persistentDataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "persistent"); } }
        public static bool isEditor { get; set; }
        public static bool isPlaying { get; set; } = true;
        /// <summary>
        /// Only prints the link in this stub, while Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = argument("-screen-width", 1080);
        public static int height { get; internal set; } = argument("-screen-height", 1920);

        static int argument(string name, int value)
        {
            var args = Environment.GetCommandLineArgs();
            int i = Array.IndexOf(args, name);
            return i >= 0 && i + 1 < args.Length ? int.Parse(args[i + 1]) : value;
        }
    }

    /// <summary>Kept in persistent/PlayerPrefs.txt, a line each: key TAB int|float|string TAB value.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = read();

        static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> read()
        {
            var d = new Dictionary<string, object>();
            if (File.Exists(file))
            {
                foreach (var parts in File.ReadAllLines(file).Select(l => l.Split('\t', 3)).Where(p => p.Length == 3))
                {
                    d[parts[0]] = parts[1] == "int" ? int.Parse(parts[2]) : parts[1] == "float"
                        ? float.Parse(parts[2], CultureInfo.InvariantCulture) : parts[2];
                }
            }
            return d;
        }

        static void set(string key, object value)
        {
            values[key] = value;
            // Every change is written to the file at once here, while Unity writes PlayerPrefs to
            // disk on Save or when the application quits.
            save();
        }

        static void save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string")
                + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        static T get<T>(string key, T value) { return values.TryGetValue(key, out var v) && v is T t ? t : value; }

        public static int GetInt(string key, int value = 0) { return get(key, value); }
        public static float GetFloat(string key, float value = 0f) { return get(key, value); }
        public static string GetString(string key, string value = "") { return get(key, value); }
        public static void SetInt(string key, int value) { set(key, value); }
        public static void SetFloat(string key, float value) { set(key, value); }
        public static void SetString(string key, string value) { set(key, value); }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            save();
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Only assets registered through AddResource or Prefab are found here, while Unity
            // loads from the project's Resources folders.
            return Host.resources.TryGetValue(path, out var asset) ? asset as T : null;
        }
    }

    public static class Input
    {
        internal static bool[] buttons = new bool[3], previous = new bool[3];

        public static Vector3 mousePosition { get; internal set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttons[button] && !previous[button]; }
        public static bool GetMouseButtonUp(int button) { return !buttons[button] && previous[button]; }
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
        public int fingerId;
        public float pressure;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>An orthographic camera; it renders nothing.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public RenderTexture targetTexture;

        /// <summary>
        /// Picks the first active and enabled camera and ignores tags, unlike Unity, which looks
        /// for an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Host.live.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled); } }

        public void Render() { }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize * 2, w = h * Screen.width / Screen.height;
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * w, c.y + (p.y / Screen.height - 0.5f) * h, c.z + p.z);
        }
    }

    public class RenderTexture : Object
    {
        public static RenderTexture active;

        /// <summary>
        /// The size and depth are dropped in this stub, while Unity makes a texture of that size.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene changes at the next frame.</summary>
        public static void LoadScene(string name) { Host.LoadScene(name); }
    }
}
