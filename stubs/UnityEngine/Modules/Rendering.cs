// Stand-in for Unity's rendering module: cameras (with real screen/world maths), renderers, materials, textures, sprites; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7 }

    public class Camera : Behaviour
    {
        private static readonly List<Camera> cameras = new List<Camera>();

        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public bool orthographic;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;
        public DepthTextureMode depthTextureMode;
        private float? aspectSet;

        public Camera()
        {
            cameras.Add(this);
        }

        /// <summary>The first enabled camera tagged "MainCamera" in an active object, or null (as Unity).</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Live())
                    if (c.isActiveAndEnabled && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        private static List<Camera> Live()
        {
            cameras.RemoveAll(c => c == null);
            List<Camera> r = new List<Camera>(cameras);
            r.Sort((a, b) => a.depth.CompareTo(b.depth));
            return r;
        }

        public float pixelWidth => targetTexture != null ? targetTexture.width * rect.width : Screen.width * rect.width;
        public float pixelHeight => targetTexture != null ? targetTexture.height * rect.height : Screen.height * rect.height;

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }

        public float aspect
        {
            get => aspectSet ?? (pixelHeight > 0f ? pixelWidth / pixelHeight : 1f);
            set => aspectSet = value;
        }

        /// <summary>Nothing is drawn; a target texture counts as rendered into.</summary>
        public void Render()
        {
            if (targetTexture != null) targetTexture.created = true;
        }

        private Vector2 HalfExtent(float distance)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtent(local.z);
            if (half.x == 0f || half.y == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / half.x * 0.5f + 0.5f, local.y / half.y * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtent(position.z);
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.width == 0f ? 0f : (position.x - p.x) / p.width, p.height == 0f ? 0f : (position.y - p.y) / p.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

    }

    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material[] sharedList = new Material[0];
        private bool instanced;

        public bool enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        public int sortingOrder;
        public string sortingLayerName = "Default";

        /// <summary>
        /// Visibility here depends only on the renderer being enabled and its object being active;
        /// in Unity it is true only while some camera actually sees the renderer.
        /// </summary>
        public bool isVisible => _enabled && gameObject != null && gameObject.activeInHierarchy;

        /// <summary>
        /// Always a zero-size box at the object's position, unlike Unity, which gives the
        /// world-space box around the drawn mesh or sprite.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Material sharedMaterial
        {
            get => sharedList.Length > 0 ? sharedList[0] : null;
            set
            {
                if (sharedList.Length == 0) sharedList = new Material[1];
                sharedList[0] = value;
                instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])sharedList.Clone();
            set { sharedList = value ?? new Material[0]; instanced = false; }
        }

        /// <summary>The renderer's own copies of its materials, made on first use (as Unity).</summary>
        public Material material
        {
            get
            {
                MakeInstances();
                if (sharedList.Length == 0)
                {
                    sharedList = new[] { new Material((Shader)null) };
                }
                return sharedList[0];
            }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                MakeInstances();
                return (Material[])sharedList.Clone();
            }
            set => sharedMaterials = value;
        }

        private void MakeInstances()
        {
            if (instanced) return;
            instanced = true;
            for (int i = 0; i < sharedList.Length; i++)
                if (sharedList[i] != null) sharedList[i] = new Material(sharedList[i]);
        }

        private MaterialPropertyBlock block;

        public void SetPropertyBlock(MaterialPropertyBlock properties) => block = properties;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;
        private bool instanced;

        public Mesh sharedMesh
        {
            get => _mesh;
            set { _mesh = value; instanced = false; }
        }

        public Mesh mesh
        {
            get
            {
                if (_mesh == null) { _mesh = new Mesh(); instanced = true; }
                else if (!instanced) { _mesh = _mesh.Copy(); instanced = true; }
                return _mesh;
            }
            set => sharedMesh = value;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public void Optimize() { }

        internal Mesh Copy()
        {
            return new Mesh
            {
                name = name,
                vertices = (Vector3[])vertices.Clone(),
                triangles = (int[])triangles.Clone(),
            };
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// <summary>
        /// Always true here; in Unity it depends on whether the graphics hardware can run the
        /// shader.
        /// </summary>
        public bool isSupported => true;

        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Any non-null name gets a shader here, made on first request and cached, unlike
            // Unity's Shader.Find, which returns null for a name it does not know.
            if (!found.TryGetValue(name, out Shader s))
            {
                s = new Shader { name = name };
                found[name] = s;
            }
            return s;
        }
    }

    /// <summary>Named shader properties, as materials and property blocks hold them.</summary>
    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetTexture(string name, Texture value) => values[name] = value;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            foreach (KeyValuePair<string, object> kv in source.values) values[kv.Key] = kv.Value;
        }

        private T Value<T>(string key, T fallback) => values.TryGetValue(key, out object v) && v is T t ? t : fallback;

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }

        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => Value(name, 0f);
        public void SetColor(string name, Color value) => values[name] = value;
        public Color GetColor(string name) => Value(name, Color.white);
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public void SetTexture(string name, Texture value) => values[name] = value;
        public Texture GetTexture(string name) => Value<Texture>(name, null);
        public void SetTextureOffset(string name, Vector2 value) => values[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Value(name + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => values[name + "_ST.scale"] = value;
        public Vector2 GetTextureScale(string name) => Value(name + "_ST.scale", Vector2.one);
        public bool SetPass(int pass) => true;
    }

    public class Texture : Object
    {
        protected int w;
        protected int h;

        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
    }

    /// <summary>A texture whose pixels are kept in memory; a loaded image takes the size its PNG/JPEG header gives, pixels blank.</summary>
    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        internal static Texture2D Blank(string name)
        {
            return new Texture2D(8, 8) { name = name ?? string.Empty };
        }

        private void Resize(int width, int height)
        {
            w = Math.Max(0, width);
            h = Math.Max(0, height);
            pixels = new Color[w * h];
        }

        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0) return Color.clear;
            // Coordinates outside the texture are always clamped to the edge here, whereas Unity
            // clamps or repeats them depending on the texture's wrap mode.
            x = Mathf.Clamp(x, 0, w - 1);
            y = Mathf.Clamp(y, 0, h - 1);
            return pixels[y * w + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            pixels[y * w + x] = color;
        }

        public void Apply() { }

        /// <summary>Reads the back buffer: nothing is drawn, so the area reads as clear pixels.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.clear);
        }

        /// <summary>Takes the image's size from its PNG or JPEG header; false (and an 8x8 texture) when the data is no image.</summary>
        public bool LoadImage(byte[] data)
        {
            if (ImageSize(data, out int iw, out int ih))
            {
                Resize(iw, ih);
                return true;
            }
            Resize(8, 8);
            return false;
        }

        private static bool ImageSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return width > 0 && height > 0;
            }
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (d[i + 5] << 8) | d[i + 6];
                        width = (d[i + 7] << 8) | d[i + 8];
                        return width > 0 && height > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>Set once something has rendered into the texture (a camera targeting it, a blit).</summary>
        internal bool created;
        public int depth;
        public RenderTextureFormat format;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            w = width;
            h = height;
            this.depth = depth;
            this.format = format;
        }

        public bool IsCreated() => created;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>pivot is given relative to the rect (0..1), as Unity takes it; the sprite keeps it in pixels.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                name = texture != null ? texture.name : string.Empty,
            };
        }
    }

    /// <summary>Immediate-mode drawing: the calls are accepted and nothing is drawn.</summary>
    public static class GL
    {
        public const int LINES = 1;

        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void MultMatrix(Matrix4x4 m) { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public static class Graphics
    {
        /// <summary>Nothing is drawn: the destination counts as rendered into and keeps its (blank) contents.</summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            if (dest != null) dest.created = true;
        }
    }

    /// <summary>Editor gizmos: the colour and matrix are held; nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
