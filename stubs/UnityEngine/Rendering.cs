// Stand-in for Unity's rendering, camera, canvas, audio, particles and colliders: data holders with the
// members the scripts call (a colour set is the colour read back; PlayOneShot records the clip). Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite {texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit};

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; } = new Rect(0, 0, 100, 100);

        /// <summary>In pixels, from the bottom left of the rect.</summary>
        public Vector2 pivot { get; private set; } = new Vector2(50, 50);

        public float pixelsPerUnit { get; private set; } = 100f;

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit);
                return new Bounds(center, size);
            }
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();

        /// <summary>
        /// Always returns a new shader with the given name, unlike Unity, which returns null when
        /// no shader of that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader {name = name};

        public static int PropertyToID(string name)
        {
            if (!Ids.TryGetValue(name, out var id)) Ids[name] = id = Ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();

        public Material(Shader shader) => this.shader = shader;

        public Material(Material source)
        {
            shader = source.shader;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public Color GetColor(string name) => _values.TryGetValue(Shader.PropertyToID(name), out var v) ? (Color) v : Color.white;
        public void SetColor(string name, Color value) => _values[Shader.PropertyToID(name)] = value;
        public float GetFloat(string name) => _values.TryGetValue(Shader.PropertyToID(name), out var v) ? (float) v : 0f;
        public void SetFloat(string name, float value) => _values[Shader.PropertyToID(name)] = value;
        public void SetTexture(string name, Texture value) => _values[Shader.PropertyToID(name)] = value;

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var pair in mat._values) _values[pair.Key] = pair.Value;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public void SetColor(int nameID, Color value) => values[nameID] = value;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public Color GetColor(int nameID) => values.TryGetValue(nameID, out var v) ? (Color) v : Color.clear;
        public void SetTexture(int nameID, Texture value) => values[nameID] = value;
        public void SetFloat(int nameID, float value) => values[nameID] = value;
        public void Clear() => values.Clear();
    }

    public class Renderer : Component
    {
        private readonly MaterialPropertyBlock _block = new MaterialPropertyBlock();
        private Material _material;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get => _material ??= new Material((Shader) null);
            set => _material = value;
        }

        /// <summary>
        /// A zero-size box at the position, unlike Unity, where a renderer's bounds enclose what it
        /// draws.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>
        /// True whenever the renderer is enabled and its object is active; in Unity it is true only
        /// while some camera renders the object.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.values.Clear();
            foreach (var pair in _block.values) properties.values[pair.Key] = pair.Value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _block.values.Clear();
            if (properties == null) return;
            foreach (var pair in properties.values) _block.values[pair.Key] = pair.Value;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Vector2? _size;

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        public Vector2 size
        {
            get => _size ?? (sprite != null ? (Vector2) sprite.bounds.size : Vector2.zero);
            set => _size = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    /// <summary>An orthographic camera: world units map to pixels by Screen.height / (2 * orthographicSize).</summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;

        public static Camera main =>
            EngineLoop.GameObjects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == "MainCamera")
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        private float PixelsPerUnit => Screen.height / (2f * orthographicSize);

        /// <summary>
        /// Uses only the camera position and orthographicSize, ignoring the orthographic flag and
        /// the camera's rotation, both of which Unity's conversion takes into account.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - c.x) * PixelsPerUnit + Screen.width / 2f,
                (position.y - c.y) * PixelsPerUnit + Screen.height / 2f, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit + c.x,
                (position.y - Screen.height / 2f) / PixelsPerUnit + c.y, position.z + c.z);
        }
    }

    public sealed class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public sealed class Cursor
    {
        static Cursor() => EngineLoop.ResetHooks += () => texture = null;

        /// <summary>The cursor image set last; null is the system cursor.</summary>
        public static Texture2D texture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
    }

    public sealed class Canvas : Behaviour
    {
        public Canvas rootCanvas
        {
            get
            {
                var root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }

                return root;
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    public sealed class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);

        /// <summary>
        /// Always returns true, unlike Unity, which returns false when the screen ray does not meet
        /// the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam,
            out Vector2 localPoint)
        {
            var world = cam == null ? (Vector3) screenPoint : cam.ScreenToWorldPoint(screenPoint);
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public sealed class AudioSource : Behaviour
    {
        public readonly List<AudioClip> PlayedClips = new List<AudioClip>();

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        /// <summary>
        /// Stays true after Play until Stop is called, whereas in Unity it turns false when a clip
        /// that does not loop ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            if (clip != null) PlayedClips.Add(clip);
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) PlayedClips.Add(clip);
        }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), new Vector3(2 * r, 2 * r, 2 * r));
            }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }
    }
}
