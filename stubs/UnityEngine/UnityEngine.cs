// Stands in for the Unity engine (not Unity's code; written from the game's calls): objects, lifecycle, coroutines, frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Simulates the engine in-process. FrameDriver holds every GameObject, coroutine and pending
    /// destroy, and each Step advances a fake clock by FrameSeconds. In each Step it calls Start,
    /// Update, due coroutines and OnGUI on live behaviours, then runs queued destroys and any
    /// requested scene load. Reset clears that shared state between tests. Assets come from
    /// FrameDriver.Prefabs, from text files under a located src/Resources folder, or from generated
    /// placeholders.
    /// </summary>
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

    public static class FrameDriver
    {
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "persistentData");
        public static string ResourcesFolder = FindResources();
        public static string DeviceUniqueIdentifier = MachineId();
        public static string DeviceModel = "Stand-in Android device";
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static float FrameSeconds = 1f / 30f;

        // Prefabs are engine assets, not written here: a test may build one and name it by its Resources path.
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

        internal static double clock;
        internal static int frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static string sceneToLoad, activeScene;

        static string FindResources()
        {
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) return Path.Combine(d.FullName, "src", "Resources");
            return "Resources";
        }

        static string MachineId()
        {
            string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
            return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
        }

        public static void Step()
        {
            frame++;
            clock += FrameSeconds;
            foreach (var b in Live()) if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (b.Call("Start") is IEnumerator e) b.StartCoroutine(e);
                }
            foreach (var b in Live()) if (b.started && b.isActiveAndEnabled) b.Call("Update");
            foreach (var c in coroutines.ToList()) if (c.lastFrame < frame) c.Resume();
            foreach (var b in Live()) if (b.started && b.isActiveAndEnabled) b.Call("OnGUI");
            EndOfFrame();
        }

        static List<MonoBehaviour> Live() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void EndOfFrame()
        {
            while (toDestroy.Count > 0)
            {
                var o = toDestroy[0];
                toDestroy.RemoveAt(0);
                o.DestroyNow();
            }
            if (sceneToLoad != null)
            {
                foreach (var g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) g.DestroyNow();
                activeScene = sceneToLoad;
                sceneToLoad = null;
            }
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Step();
        }

        public static bool RunUntil(Func<bool> done, double timeoutSeconds = 30)
        {
            var end = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            while (!done())
            {
                if (DateTime.UtcNow > end) return false;
                Step();
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        public static void Reset()
        {
            foreach (var g in objects.ToList()) g.DestroyNow();
            coroutines.Clear();
            toDestroy.Clear();
            sceneToLoad = activeScene = null;
            PlayerPrefs.values.Clear();
            Prefabs.Clear();
        }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        internal virtual void DestroyNow() { destroyed = true; }

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component c) return ((GameObject)Instantiate(c.gameObject)).components[c.gameObject.components.IndexOf(c)];
            if (!(original is GameObject g)) { var copy = (Object)original.MemberwiseClone(); copy.name = original.name + "(Clone)"; return copy; }
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(g, null, map);
            clone.name = g.name + "(Clone)";
            foreach (var o in map.Values.OfType<Component>())
                for (var t = o.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(o) is Object v && map.TryGetValue(v, out var nv)) f.SetValue(o, nv);
            if (clone.activeInHierarchy) clone.Awaken();
            return clone;
        }

        static GameObject CloneTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            var n = new GameObject(g.name, false) { activeSelf = g.activeSelf, keep = false };
            map[g] = n;
            foreach (var c in g.components)
            {
                var cc = (Component)c.MemberwiseClone();
                if (cc is MonoBehaviour mb) mb.started = mb.awoken = false;
                map[c] = cc;
                n.components.Add(cc);
            }
            n.transform = (Transform)map[g.transform];
            n.transform.children = new List<Transform>();
            n.transform.parentT = null;
            if (parent != null) n.transform.SetParent(parent);
            foreach (var ch in g.transform.children) CloneTree(ch.gameObject, n.transform, map);
            return n;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !FrameDriver.toDestroy.Contains(obj)) FrameDriver.toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; internal set; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            // New objects get a RectTransform here, whereas Unity gives a plain Transform to a
            // GameObject created from script.
            if (withTransform) components.Add(transform = new RectTransform { gameObject = this });
            FrameDriver.objects.Add(this);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Activation only runs Awake. OnEnable and OnDisable are never called here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy) Awaken();
        }

        internal void Awaken()
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToList()) c.Awaken();
            foreach (var ch in transform.children.ToList()) if (ch.gameObject.activeSelf) ch.gameObject.Awaken();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour mb) mb.Awaken();
            return c;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in FrameDriver.objects.Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    var t = parts.Length == 1 ? r.transform : r.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return FrameDriver.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            destroyed = transform.destroyed = true;
            foreach (var ch in transform.children.ToList()) ch.gameObject.DestroyNow();
            foreach (var c in components.ToList()) c.DestroyNow();
            transform.parentT?.children.Remove(transform);
            FrameDriver.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal override void DestroyNow()
        {
            if (this is Transform) { gameObject.DestroyNow(); return; }
            if (destroyed) return;
            if (this is MonoBehaviour mb && mb.awoken) mb.Call("OnDestroy");
            gameObject.components.Remove(this);
            destroyed = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        internal Transform parentT;
        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        /// <summary>
        /// World position just adds up parent offsets and ignores parent rotation and scale, which
        /// Unity applies.
        /// </summary>
        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }
        public Transform parent { get => parentT; set => SetParent(value); }
        internal Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var pos = position;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) position = pos;
            if (gameObject.activeInHierarchy) gameObject.Awaken();
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.gameObject.name == part)) == null) return null;
            return t;
        }

        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parentT == null ? FrameDriver.objects.Where(g => g.transform.parentT == null).ToList().IndexOf(gameObject) : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Math.Max(0, Math.Min(index, parentT.children.Count)), this);
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        internal bool isActiveAndEnabled => enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal object Call(string method)
        {
            var key = (GetType(), method);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            try { return m?.Invoke(this, null); }
            catch (TargetInvocationException e) { Log(e.InnerException); return null; }
        }

        internal void Awaken()
        {
            if (awoken) return;
            awoken = true;
            Call("Awake");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            FrameDriver.coroutines.Add(c);
            c.Resume();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        public static void print(object message) => Console.WriteLine(message);
        internal static void Log(Exception e) => Console.Error.WriteLine(e);
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waiting;
        internal double waitUntil;
        internal int lastFrame;
        internal bool done;

        internal void Stop()
        {
            done = true;
            FrameDriver.coroutines.Remove(this);
        }

        bool Waiting()
        {
            switch (waiting)
            {
                case WaitForSeconds _: return FrameDriver.clock < waitUntil;
                case CustomYieldInstruction y: return y.keepWaiting;
                case Coroutine c: return !c.done;
                default: return false;
            }
        }

        internal void Resume()
        {
            if (done) return;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { Stop(); return; }
            lastFrame = FrameDriver.frame;
            if (Waiting()) return;
            try { if (!routine.MoveNext()) { Stop(); return; } }
            catch (Exception x) { MonoBehaviour.Log(x); Stop(); return; }
            waiting = routine.Current;
            if (waiting is IEnumerator e && !(waiting is CustomYieldInstruction)) waiting = owner.StartCoroutine(e);
            if (waiting is WaitForSeconds w) waitUntil = FrameDriver.clock + w.seconds;
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double until;
        /// <summary>
        /// This waits on the simulated frame clock, whereas Unity's version waits on real time.
        /// </summary>
        public WaitForSecondsRealtime(float time) { until = FrameDriver.clock + time; }
        public override bool keepWaiting => FrameDriver.clock < until;
    }

    public static class Time
    {
        /// <summary>
        /// Returns the simulated frame clock rather than wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)FrameDriver.clock;
    }

    public static class Application
    {
        public static string persistentDataPath { get { Directory.CreateDirectory(FrameDriver.PersistentDataPath); return FrameDriver.PersistentDataPath; } }
        public static RuntimePlatform platform => FrameDriver.Platform;
        /// <summary>
        /// Only prints the URL, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => FrameDriver.DeviceUniqueIdentifier;
        public static string deviceModel => FrameDriver.DeviceModel;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory and are cleared by FrameDriver.Reset, whereas Unity saves
        /// them across runs.
        /// </summary>
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static void SetInt(string key, int value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? v : defaultValue;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal byte[] bytes = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Returns the stored bytes, which stay empty unless set, instead of encoding the pixels to
        /// PNG as Unity does.
        /// </summary>
        public byte[] EncodeToPNG() => bytes;
    }

    public class Sprite : Object
    {
        /// <summary>
        /// The rect and pivot are ignored; the sprite only copies the texture's name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture?.name };
    }

    public class Font : Object { }

    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> art = new Dictionary<(Type, string), Object>();

        public static Object Load(string path) => (Object)FrameDriver.Prefabs.GetValueOrDefault(path) ?? LoadText(path);
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset) || typeof(T) == typeof(Object)) return LoadText(path) as T;
            if (typeof(T) == typeof(GameObject)) return FrameDriver.Prefabs.GetValueOrDefault(path) as T;
            if (typeof(T) != typeof(Sprite) && typeof(T) != typeof(Texture2D) && typeof(T) != typeof(Font)) return null;
            // Any Sprite, Texture2D or Font path yields a cached 4x4 placeholder even when no such
            // asset exists, whereas Unity returns null for a missing asset.
            if (!art.TryGetValue((typeof(T), path), out var o))
            {
                var tex = new Texture2D(4, 4) { name = Path.GetFileName(path) };
                art[(typeof(T), path)] = o = typeof(T) == typeof(Texture2D) ? tex
                    : typeof(T) == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)) : (Object)new Font { name = tex.name };
            }
            return (T)o;
        }

        static TextAsset LoadText(string path)
        {
            var file = Path.Combine(FrameDriver.ResourcesFolder, path + ".txt");
            if (!File.Exists(file))
            {
                var dir = Path.GetDirectoryName(file);
                file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".meta")) : null;
            }
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public static class Random
    {
        static readonly System.Random rnd = new System.Random();
        public static int Range(int min, int max) => min < max ? rnd.Next(min, max) : min > max ? rnd.Next(max + 1, min + 1) : min;
        public static float Range(float min, float max) => min + (float)(rnd.Next() / (double)(int.MaxValue - 1)) * (max - min);
    }

    public struct Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan(float f) => (float)Math.Atan(f);
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int v) => Math.Abs(v);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static int Min(params int[] values) => values.Length == 0 ? 0 : values.Min();
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static float Distance(Vector2 a, Vector2 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x:F1}, {y:F1})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Rect
    {
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);
        public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
        public static bool operator ==(Color a, Color b) => a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
        public static bool operator !=(Color a, Color b) => !(a == b);
        public override bool Equals(object o) => o is Color c && this == c;
        public override int GetHashCode() => (r, g, b, a).GetHashCode();
    }

    public enum FontStyle { Normal, BoldAndItalic }
    public enum KeyCode { Return = 13, Escape = 27 }

    public static class Input
    {
        /// <summary>
        /// Input is fixed: the mouse sits at the origin and no key or button is ever pressed,
        /// unlike Unity.
        /// </summary>
        public static Vector3 mousePosition => new Vector3(0, 0, 0);
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetMouseButton(int button) => false;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed width rather than the real screen width.
        /// </summary>
        public static int width => 1080;
    }

    public class GUILayoutOption { }
    public static class GUILayout
    {
        /// <summary>
        /// Draws nothing, whereas Unity lays out and draws the label.
        /// </summary>
        public static void Label(string text, params GUILayoutOption[] options) { }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Picks the camera by the object name "Main Camera", whereas Unity picks it by the
        /// MainCamera tag.
        /// </summary>
        public static Camera main => FrameDriver.objects.Where(g => g.name == "Main Camera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        /// <summary>
        /// Returns the point unchanged, whereas Unity projects it through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class Canvas : Behaviour
    {
        public float planeDistance { get; set; } = 100;
        public static void ForceUpdateCanvases() { }
    }

    public class ParticleSystem : Component
    {
        internal Color color = Color.white;
        internal double aliveUntil = -1;
        public MainModule main => new MainModule { ps = this };
        /// <summary>
        /// The system stays alive for five simulated seconds regardless of its settings, whereas in
        /// Unity its lifetime depends on its particles.
        /// </summary>
        public void Play() => aliveUntil = FrameDriver.clock + 5;
        public bool IsAlive() => FrameDriver.clock < aliveUntil;

        public struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxGradient startColor { get => ps.color; set => ps.color = value.color; }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient { color = c };
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = FrameDriver.activeScene };
        /// <summary>
        /// At the end of the frame, this only destroys root objects not marked by DontDestroyOnLoad
        /// and records the name. Unlike Unity, it builds no scene content.
        /// </summary>
        public static void LoadScene(string sceneName) => FrameDriver.sceneToLoad = sceneName;
    }
}
