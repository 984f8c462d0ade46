// Stand-in for the Unity engine (not rebuilt): the frame loop, scenes, coroutines, Resources, JsonUtility and the
// static services the scripts call. The host registers scene builders and assets, then starts it and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Dt = 1f / 60;
        public static bool QuitRequested;
        public static event Action Tick;
        public static readonly List<string> Errors = new List<string>();
        internal static bool running;
        internal static double time;
        internal static int frame, hold;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<(string name, Action build)> builders = new List<(string, Action)>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly List<Action> pending = new List<Action>();
        static readonly List<(int frame, Action action)> later = new List<(int, Action)>();
        static Scene building, active, kept;

        public static void AddScene(string name, Action build) => builders.Add((name, build));

        public static void Reset()
        {
            foreach (var s in loaded.ToList()) Unload(s);
            EndOfFrame();
            running = QuitRequested = false;
            time = frame = hold = 0;
            new IList[] { objects, behaviours, coroutines, loaded, builders, pending, later, Errors, InputSystem.InputAction.all }.ToList().ForEach(l => l.Clear());
            Resources.assets.Clear();
            active = kept = null;
        }

        public static void Start()
        {
            running = true;
            foreach (var m in typeof(Engine).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null) Invoke(null, m, null);
            Load(builders[0].name, LoadSceneMode.Single);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Dt) && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            frame++;
            time += Dt;
            foreach (var b in behaviours.ToList()) if (Live(b) && !b.started) { b.started = true; Call(b, "Start"); }
            // FixedUpdate runs exactly once per frame, just before Update, whereas Unity runs it
            // on its own fixed timestep, zero or more times in a frame.
            foreach (var b in behaviours.ToList()) if (Live(b) && b.started) Call(b, "FixedUpdate");
            foreach (var b in behaviours.ToList()) if (Live(b) && b.started) Call(b, "Update");
            var now = later.Where(l => l.frame < frame).ToList();
            later.RemoveAll(now.Contains);
            now.ForEach(l => Guard(l.action));
            foreach (var c in coroutines.ToList())
                if (c.stopped || c.owner.dead) coroutines.Remove(c);
                else if (c.frame < frame && time + 1e-6 >= c.resumeAt && !Advance(c)) coroutines.Remove(c);
            Guard(() => Tick?.Invoke());
            EndOfFrame();
        }

        public static void NextFrame(Action a) => later.Add((frame, a));
        public static IEnumerable<string> Scenes => loaded.Select(s => s.name);

        static bool Live(MonoBehaviour b) => !b.dead && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

        static void EndOfFrame()
        {
            while (doomed.Count > 0 || pending.Count > 0)
            {
                while (doomed.Count > 0)
                {
                    var o = doomed[0];
                    doomed.RemoveAt(0);
                    var go = o as GameObject;
                    bool isObject = go is object;
                    var gone = isObject ? go.Walk(true).ToList() : new List<Component> { (Component)o };
                    foreach (var b in gone.OfType<MonoBehaviour>().Where(b => b.awoken))
                    {
                        Call(b, "OnDisable", b.enabled && b.gameObject.activeInHierarchy);
                        Call(b, "OnDestroy");
                        behaviours.Remove(b);
                    }
                    if (!isObject) { ((Component)o).gameObject.components.Remove((Component)o); continue; }
                    go.transform.SetParent(null, false);
                    objects.RemoveAll(g => g.dead);
                }
                var ops = pending.ToList();
                pending.Clear();
                ops.ForEach(op => op());
            }
        }

        internal static bool CanWake => running && hold == 0 && building == null;
        internal static Scene SceneForNew() => running ? building ?? active : null;

        internal static void Wake(IEnumerable<Component> comps)
        {
            foreach (var b in comps.OfType<MonoBehaviour>().ToList())
            {
                if (b.dead) continue;
                if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
                Call(b, "OnEnable", b.enabled && !b.dead);
            }
        }

        internal static void SetScene(GameObject go, Scene s)
        {
            go.scene = s;
            foreach (var t in go.transform.children) SetScene(t.gameObject, s);
        }

        internal static void Keep(GameObject go)
        {
            if (kept == null) loaded.Add(kept = new Scene("DontDestroyOnLoad", -1));
            SetScene(go, kept);
        }

        internal static void Destroy(Object o)
        {
            if (o == null) return;
            o.dead = true;
            if (o is GameObject go) foreach (var c in go.Walk(true)) { c.dead = true; c.gameObject.dead = true; }
            doomed.Add(o);
        }

        internal static IEnumerable<T> Find<T>() where T : Object =>
            objects.Where(g => !g.dead && g.scene != null && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(c => c != null);

        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            hold++;
            var root = CloneTree(src, map);
            foreach (var pair in map) if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            root.name = src.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            if (position != null) root.transform.position = position.Value;
            hold--;
            if (CanWake && root.scene != null && root.activeInHierarchy) Wake(root.Walk(false).ToList());
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var copy = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            if (!src.activeSelf) copy.SetActive(false);
            map[src] = copy;
            map[src.transform] = copy.transform;
            foreach (var c in src.components.Skip(1)) map[c] = copy.AddComponent(c.GetType());
            foreach (var t in src.transform.children) CloneTree(t.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            for (; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                if (Copy(f.GetValue(from), map, out var v)) f.SetValue(to, v);
        }

        static bool Copy(object v, Dictionary<object, object> map, out object result)
        {
            result = v;
            if (v is Object o) result = map.TryGetValue(o, out var m) ? m : o;
            else if (v is IList list)
            {
                var copy = v is Array a ? Array.CreateInstance(a.GetType().GetElementType(), a.Length) : (IList)Activator.CreateInstance(v.GetType());
                for (int i = 0; i < list.Count; i++)
                {
                    Copy(list[i], map, out var e);
                    if (copy is Array arr) arr.SetValue(e, i); else copy.Add(e);
                }
                result = copy;
            }
            else if (v != null && !(v is string) && !v.GetType().IsValueType)
            {
                if (!v.GetType().IsDefined(typeof(SerializableAttribute), false)) return false;
                result = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, result, map);
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            if (Advance(c)) coroutines.Add(c);
            return c;
        }

        static bool Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) return false;
            }
            catch (Exception e) { Report(e); return false; }
            c.frame = frame;
            // Only WaitForSeconds delays by time. Any other yielded value, including
            // WaitForEndOfFrame or another Coroutine, just resumes on the next frame. Unity
            // instead resumes WaitForEndOfFrame later in the same frame and waits for a yielded
            // Coroutine to finish.
            c.resumeAt = time + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
            return true;
        }

        internal static void Load(string name, LoadSceneMode mode)
        {
            int index = builders.FindIndex(b => b.name == name);
            if (index < 0) { Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings"); return; }
            if (mode == LoadSceneMode.Single) foreach (var s in loaded.Where(s => s != kept).ToList()) Unload(s);
            var scene = new Scene(name, index);
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active == null) active = scene;
            building = scene;
            Guard(builders[index].build);
            building = null;
            foreach (var go in objects.Where(g => g.scene == scene && g.transform.parent is null).ToList())
                if (go.activeSelf) Wake(go.Walk(false).ToList());
        }

        internal static void Unload(Scene s)
        {
            foreach (var go in objects.Where(g => g.scene == s && g.transform.parent is null).ToList()) Destroy(go);
            loaded.Remove(s);
            EndOfFrame();
        }

        internal static void Schedule(Action op) => pending.Add(op);
        internal static Scene Active => active;
        internal static Scene Loaded(string name) => loaded.FirstOrDefault(s => s.name == name);

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name, args)] = m;
        }

        internal static void Call(MonoBehaviour b, string name, bool when = true)
        {
            var m = when ? Method(b.GetType(), name, 0) : null;
            if (m != null) Invoke(b, m, null);
        }

        internal static void Invoke(object target, MethodInfo m, object[] args) => Guard(() =>
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        });

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        static void Report(Exception e)
        {
            Errors.Add(e.ToString());
            Console.Error.WriteLine(e);
        }

        internal static object Convert(object v, Type t) => t.IsInstanceOfType(v) ? v : System.Convert.ChangeType(v, t);
    }

    public static class Time
    {
        /// <summary>
        /// Both deltas are the fixed Dt of one sixtieth of a second, and realtimeSinceStartup is
        /// simulated time, unlike Unity, which measures real elapsed time.
        /// </summary>
        public static float deltaTime => Engine.Dt;
        public static float unscaledDeltaTime => Engine.Dt;
        public static float realtimeSinceStartup => (float)Engine.time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Unlike Unity, which records an error-level log entry, this only prints a prefixed line
        /// to standard output, and it never lands in Errors.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// Fixed to the current working directory, unlike Unity's per-platform application data
        /// folder.
        /// </summary>
        public static string persistentDataPath = ".";
        public static bool isPlaying => Engine.running;
        /// <summary>
        /// Only sets a flag that ends Run early. Unlike Unity's player, nothing shuts down, and
        /// Frame can still be called.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static void Add(string path, Object asset) => assets[path] = asset;
        public static T Load<T>(string path) where T : Object => As<T>(assets.GetValueOrDefault(path));
        public static T[] LoadAll<T>(string path) where T : Object =>
            assets.Where(a => a.Key.StartsWith(path + "/")).Select(a => As<T>(a.Value)).Where(a => a != null).ToArray();
        static T As<T>(Object o) where T : Object => o as T ?? (o as GameObject)?.GetComponent<T>();
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => Node(obj).ToJsonString();
        public static T FromJson<T>(string json) => (T)Value(JsonNode.Parse(json), typeof(T));

        static JsonNode Node(object v)
        {
            switch (v)
            {
                case null: return null;
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case Enum e: return JsonValue.Create(System.Convert.ToInt32(e));
                case IList list: return new JsonArray(list.Cast<object>().Select(Node).ToArray());
            }
            if (v.GetType().IsPrimitive) return JsonValue.Create(System.Convert.ToDouble(v));
            var o = new JsonObject();
            foreach (var f in Engine.SerializedFields(v.GetType())) o[f.Name] = Node(f.GetValue(v));
            return o;
        }

        static object Value(JsonNode n, Type t)
        {
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return n.GetValue<string>();
            if (t == typeof(bool)) return n.GetValue<bool>();
            if (t.IsEnum) return Enum.ToObject(t, n.GetValue<int>());
            if (t.IsPrimitive) return System.Convert.ChangeType(n.GetValue<double>(), t);
            if (n is JsonArray a)
            {
                var e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = a.Select(x => Value(x, e)).ToList();
                if (!t.IsArray) { var l = (IList)Activator.CreateInstance(t); items.ForEach(x => l.Add(x)); return l; }
                var arr = Array.CreateInstance(e, items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                return arr;
            }
            var obj = Activator.CreateInstance(t, true);
            foreach (var f in Engine.SerializedFields(t))
                if (n.AsObject().TryGetPropertyValue(f.Name, out var fn)) f.SetValue(obj, Value(fn, f.FieldType));
            return obj;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.Active;
        /// <summary>
        /// The load runs in EndOfFrame of the current frame, whereas Unity completes a LoadScene in
        /// the next frame.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => Engine.Schedule(() => Engine.Load(name, mode));
        /// <summary>
        /// Returns nothing rather than Unity's AsyncOperation and behaves exactly like LoadScene.
        /// </summary>
        public static void LoadSceneAsync(string name) => LoadScene(name);
        /// <summary>
        /// Returns nothing instead of Unity's AsyncOperation.
        /// </summary>
        public static void UnloadSceneAsync(string name) => Engine.Schedule(() => { var s = Engine.Loaded(name); if (s != null) Engine.Unload(s); });
    }
}
