// Stand-in for the Unity engine's built-in components, UI, tilemaps and input system (not rebuilt; no renderer).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true, blocksRaycasts = true;
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPositions(Vector3[] p) => Array.Copy(p, positions, Math.Min(p.Length, positions.Length));
        public Vector3 GetPosition(int i) => positions[i];
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class Texture : Object { }

    public enum FilterMode { Point, Bilinear }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }
        public int anisoLevel;
        public FilterMode filterMode;
        public Texture2D(int width, int height) => Resize(width, height);
        public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
        public void SetPixel(int x, int y, Color c) => pixels[y * width + x] = c;
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public Color[] GetPixels() => (Color[])pixels.Clone();
        /// <summary>
        /// Does nothing in this stub. In Unity, Apply uploads pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string state { get; private set; }
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        /// <summary>
        /// Records the name and calls OnStateEnter on every behaviour at once. Unity enters the
        /// state on a later update and runs only that state's behaviours.
        /// </summary>
        public void Play(string stateName)
        {
            state = stateName;
            behaviours.ForEach(b => b.OnStateEnter(this, new AnimatorStateInfo(), 0));
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 position { get => transform.position; set => transform.position = value; }
    }

    public class Collider2D : Behaviour { }

    public class Grid : Behaviour
    {
        public Vector3 cellSize = Vector3.one;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns any Camera found. In Unity, main is the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        /// <summary>
        /// Both conversions return the point unchanged. Unity projects through the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void Invoke() => listeners.ToList().ForEach(a => a());
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public float value, maxValue = 1;
    }
}

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }

    public class Tile : TileBase
    {
        public Sprite sprite;
    }

    public class TilemapRenderer : Renderer { }

    public class Tilemap : Behaviour
    {
        readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        bool any;
        Vector3Int min, max;
        public Vector3Int origin => min;
        public Vector3Int size => any ? new Vector3Int(max.x - min.x + 1, max.y - min.y + 1, 1) : new Vector3Int();

        public TileBase GetTile(Vector3Int p) => tiles.TryGetValue(p, out var t) ? t : null;
        public void SetTile(Vector3Int p, TileBase tile)
        {
            if (tile == null) { tiles.Remove(p); return; }
            min = any ? new Vector3Int(Math.Min(min.x, p.x), Math.Min(min.y, p.y), 0) : p;
            max = any ? new Vector3Int(Math.Max(max.x, p.x), Math.Max(max.y, p.y), 0) : p;
            any = true;
            tiles[p] = tile;
        }
        public void ClearAllTiles() { tiles.Clear(); any = false; min = max = new Vector3Int(); }
        /// <summary>
        /// Divides by the cell size and floors the result, ignoring the grid's own position and
        /// rotation. Unity's conversion applies them.
        /// </summary>
        public Vector3Int WorldToCell(Vector3 p)
        {
            var cell = GetComponentInParent<Grid>()?.cellSize ?? Vector3.one;
            return new Vector3Int(Mathf.FloorToInt(p.x / cell.x), Mathf.FloorToInt(p.y / cell.y), 0);
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        internal static readonly List<InputAction> all = new List<InputAction>();
        readonly string path;
        bool enabled;
        public event Action<CallbackContext> started, performed, canceled;

        public InputAction(string path) { this.path = path; all.Add(this); }
        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        public static void Press(string path, Vector2 value)
        {
            var ctx = new CallbackContext { value = value };
            foreach (var a in all.Where(a => a.enabled && a.path == path).ToList()) { a.started?.Invoke(ctx); a.performed?.Invoke(ctx); }
        }

        public static void Release(string path)
        {
            foreach (var a in all.Where(a => a.enabled && a.path == path).ToList()) a.canceled?.Invoke(new CallbackContext());
        }

        public struct CallbackContext
        {
            internal Vector2 value;
            public T ReadValue<T>() where T : struct => (T)(typeof(T) == typeof(float) ? (object)value.x : value);
        }
    }
}
