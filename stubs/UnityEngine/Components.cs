// A stand-in for Unity: renderers, meshes, materials, textures, colliders, audio, particles,
// the Animator and the Camera. Nothing is drawn; values are kept where the game reads them back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32, RGBA32, RGB24 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public int width, height;
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height, format, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }
        Texture2D() : this(1, 1) { }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped to the edge, whatever wrapMode holds,
            // while Unity clamps or repeats them according to the texture's wrap mode.
            return _pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        public void Apply() { }

        /// <summary>Not a PNG: the raw pixels, four bytes each, since nothing is drawn here.</summary>
        public byte[] EncodeToPNG()
        {
            return _pixels.SelectMany(c => new[] { (byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), (byte)(c.a * 255) }).ToArray();
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Every sprite here reports the same fixed 0, 0, 100, 100 rect, where Unity's rect is the
        /// sprite's own area within its texture.
        /// </summary>
        public Rect rect = new Rect(0, 0, 100, 100);
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public Texture mainTexture;

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            foreach (KeyValuePair<string, object> pair in source._values) _values[pair.Key] = pair.Value;
        }

        internal Material() { }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetColor(string name, Color value) { _values[name] = value; }
        public Color GetColor(string name) { object v; return _values.TryGetValue(name, out v) ? (Color)v : Color.white; }
        public void SetFloat(string name, float value) { _values[name] = value; }
        public void SetTexture(string name, Texture value) { _values[name] = value; }
        public void SetTextureScale(string name, Vector2 value) { _values[name + "_ST"] = value; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public void RecalculateNormals() { }
    }

    public class AudioClip : Object { }

    public class Renderer : Component
    {
        [SerializeField] private Material _material;
        public bool enabled = true;
        public Material material
        {
            // The getter hands back the stored material itself, so objects sharing it see each
            // other's changes, unlike Unity, which makes this renderer its own copy of the shared
            // material on first access.
            get { return _material ?? (_material = new Material { name = "Default-Material" }); }
            set { _material = value; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class TrailRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The box is moved by center but ignores the object's rotation and scale, unlike Unity,
        /// whose bounds enclose the collider as scaled and rotated in world space.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying = true;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioSource : Behaviour { }

    public struct AnimatorStateInfo
    {
        internal string _name;
        public bool IsName(string name) { return _name == name; }
    }

    /// <summary>
    /// Records parameters and triggers, and walks a small state graph given by `_graph` in the
    /// prefab: the first word names the first state; "Trigger:State" moves to State when the
    /// trigger is set; "State>Next" moves on after a frame in State; "State!Method:arg" calls
    /// Method(arg) on the object's scripts on entering State, as an animation event does.
    /// </summary>
    public class Animator : Behaviour
    {
        [SerializeField] private string _graph = "Idle";
        string _state;
        int _framesInState;
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        readonly HashSet<string> _triggers = new HashSet<string>();

        /// <summary>Every trigger set, in order, for a reader to check.</summary>
        public readonly List<string> TriggerLog = new List<string>();

        string State { get { return _state ?? (_state = Rules().FirstOrDefault() ?? "Idle"); } }

        IEnumerable<string> Rules() { return _graph.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries); }

        public void SetTrigger(string name) { _triggers.Add(name); TriggerLog.Add(name); }
        public void ResetTrigger(string name) { _triggers.Remove(name); }
        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public bool GetBool(string name) { object v; return _triggers.Contains(name) || (_parameters.TryGetValue(name, out v) && v is bool && (bool)v); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { _name = State };
        }

        internal override void EngineUpdate()
        {
            string current = State;
            _framesInState++;
            foreach (string rule in Rules())
            {
                int colon = rule.IndexOf(':'), arrow = rule.IndexOf('>');
                if (rule.Contains("!")) continue;
                if (colon > 0 && _triggers.Contains(rule.Substring(0, colon)))
                {
                    _triggers.Remove(rule.Substring(0, colon));
                    Enter(rule.Substring(colon + 1));
                    return;
                }
                if (arrow > 0 && rule.Substring(0, arrow) == current && _framesInState > 1)
                {
                    Enter(rule.Substring(arrow + 1));
                    return;
                }
            }
        }

        void Enter(string state)
        {
            _state = state;
            _framesInState = 0;
            foreach (string rule in Rules().Where(r => r.StartsWith(state + "!")))
            {
                string call = rule.Substring(state.Length + 1);
                int colon = call.IndexOf(':');
                if (colon < 0) gameObject.SendMessage(call);
                else gameObject.SendMessage(call.Substring(0, colon), call.Substring(colon + 1));
            }
        }
    }

    /// <summary>
    /// A plain top-down camera over the ground plane: the screen's centre lies under the camera,
    /// and the screen's height spans twice `orthographicSize` world units.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 7.2f;

        float pixelSize { get { return orthographicSize * 2f / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject go in PlayerLoop.SceneObjects())
                {
                    Camera c = go.GetComponent<Camera>();
                    // The first active camera in the scene wins, with no check of the "MainCamera"
                    // tag that Unity requires.
                    if (c != null && c.isActiveAndEnabled) return c;
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = transform.position;
            Vector3 origin = new Vector3(p.x + (position.x - Screen.width / 2f) * pixelSize, p.y,
                                         p.z + (position.y - Screen.height / 2f) * pixelSize);
            return new Ray(origin, -Vector3.up);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / pixelSize + Screen.width / 2f,
                               (position.z - p.z) / pixelSize + Screen.height / 2f, p.y - position.y);
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }
}
