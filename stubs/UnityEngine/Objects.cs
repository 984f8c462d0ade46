// Stand-in for the Unity engine (not rebuilt): objects, components, the hierarchy and the attributes the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool dead;
        public virtual string name { get; set; }
        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.dead;
        public static bool operator ==(Object a, Object b) => Alive(a) && Alive(b) ? ReferenceEquals(a, b) : Alive(a) == Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, null);
        /// <summary>
        /// The rotation argument is ignored, unlike Unity, which applies it to the clone.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, null, position);
        /// <summary>
        /// Marks the object dead at once, along with the whole subtree for a GameObject, so == null
        /// turns true immediately, whereas Unity keeps a destroyed object non-null until the end of
        /// the frame.
        /// </summary>
        public static void Destroy(Object o) => Engine.Destroy(o);
        public static void DontDestroyOnLoad(Object o) => Engine.Keep(o as GameObject ?? ((Component)o).gameObject);
        public static T FindObjectOfType<T>() where T : Object => Engine.Find<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Find<T>().ToArray();
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal SceneManagement.Scene scene;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            scene = Engine.SceneForNew();
            Engine.objects.Add(this);
            foreach (var t in types.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b && scene != null) Engine.behaviours.Add(b);
            if (Engine.CanWake && scene != null && activeInHierarchy) Engine.Wake(new[] { c });
            return c;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            var before = activeInHierarchy ? Walk(false).OfType<MonoBehaviour>().ToList() : new List<MonoBehaviour>();
            activeSelf = value;
            if (scene == null || !Engine.running) return;
            if (value && activeInHierarchy) Engine.Wake(Walk(false).ToList());
            else before.ForEach(b => Engine.Call(b, "OnDisable", b.awoken && b.enabled));
        }

        /// <summary>
        /// A method that no component has is silently skipped, whereas Unity's default SendMessage
        /// logs an error when there is no receiver.
        /// </summary>
        public void SendMessage(string method, object arg = null)
        {
            foreach (var c in components.OfType<MonoBehaviour>().ToList())
            {
                var m = Engine.Method(c.GetType(), method, arg == null ? 0 : 1);
                if (m != null) Engine.Invoke(c, m, arg == null ? null : new[] { Engine.Convert(arg, m.GetParameters()[0].ParameterType) });
            }
        }

        internal IEnumerable<Component> Walk(bool inactive)
        {
            if (!inactive && !activeSelf) yield break;
            foreach (var c in components.ToList()) if (!c.dead || dead) yield return c;
            foreach (var t in transform.children.ToList())
                foreach (var c in t.gameObject.Walk(inactive)) yield return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.dead).OfType<T>().FirstOrDefault();
        public bool TryGetComponent<T>(out T c) => (c = GetComponent<T>()) != null;
        public T GetComponentInChildren<T>() => Walk(false).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Walk(includeInactive).OfType<T>().ToArray();
        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched too, unlike Unity's default GetComponentInParent,
            // which skips inactive objects.
            for (var t = transform; !(t is null); t = t.parent)
                if (t.gameObject.TryGetComponent<T>(out var c)) return c;
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T c) => gameObject.TryGetComponent(out c);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parent_;
        /// <summary>
        /// eulerAngles and localScale are plain stored values. position only adds the parent's
        /// position and ignores the rotation and scale that Unity would apply.
        /// </summary>
        public Vector3 localPosition, eulerAngles, localScale = Vector3.one;
        public Vector3 position
        {
            get => parent_ is null ? localPosition : parent_.position + localPosition;
            set => localPosition = parent_ is null ? value : value - parent_.position;
        }
        public Transform parent { get => parent_; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];

        internal void SetParent(Transform p, bool keepWorld)
        {
            var world = position;
            parent_?.children.Remove(this);
            parent_ = p;
            p?.children.Add(this);
            if (keepWorld) position = world;
            if (p != null) Engine.SetScene(gameObject, p.gameObject.scene);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine c) { if (c != null) c.stopped = true; }
        public void StopAllCoroutines() => Engine.coroutines.ForEach(c => c.stopped |= c.owner == this);
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal int frame;
        internal bool stopped;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float seconds) : base(seconds) { }
    }

    public class WaitForEndOfFrame { }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public enum RuntimeInitializeLoadType { BeforeSceneLoad }
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute { public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType type) { } }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.Scripting
{
    public class PreserveAttribute : Attribute { }
}

namespace UnityEngine.SocialPlatforms { }
