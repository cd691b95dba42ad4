// Stand-in for Unity: renderers, materials, shaders, meshes, textures, text meshes, fonts, cameras, GUI, GL and Gizmos (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public abstract class Renderer : Component
    {
        Material m_material;
        bool m_instanced;

        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; }
        public bool receiveShadows { get; set; }

        public Material sharedMaterial { get { return m_material; } set { m_material = value; m_instanced = false; } }

        public Material material
        {
            get
            {
                if (!m_instanced)
                {
                    m_material = m_material == null ? new Material((Shader)null) : new Material(m_material);
                    m_instanced = true;
                }
                return m_material;
            }
            set { m_material = value; m_instanced = true; }
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter filter = gameObject.Get<MeshFilter>();
                Mesh mesh = filter == null ? null : filter.sharedMesh;
                return mesh == null || mesh.vertices.Length == 0 ? new Bounds(transform.position, transform.lossyScale) : mesh.WorldBounds(transform);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity returns null for an unknown shader name; this stub always returns a new Shader
        /// with that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            color = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_properties = new Dictionary<string, object>(source.m_properties);
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return Get("_MainTex_Scale", Vector2.one); } set { m_properties["_MainTex_Scale"] = value; } }
        public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { m_properties["_MainTex_Offset"] = value; } }

        public void SetColor(string property, Color value) { m_properties[property] = value; }
        public Color GetColor(string property) { return Get(property, Color.white); }
        public void SetFloat(string property, float value) { m_properties[property] = value; }
        public float GetFloat(string property) { return Get(property, 0f); }
        public void SetTexture(string property, Texture value) { m_properties[property] = value; }
        public Texture GetTexture(string property) { return Get<Texture>(property, null); }

        T Get<T>(string property, T fallback)
        {
            object value;
            return m_properties.TryGetValue(property, out value) ? (T)value : fallback;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public int subMeshCount { get; set; } = 1;
        public Bounds bounds { get; set; }

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }

        public void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Vector3 lo = vertices[0], hi = vertices[0];
            foreach (Vector3 v in vertices)
            {
                lo = new Vector3(Mathf.Min(lo.x, v.x), Mathf.Min(lo.y, v.y), Mathf.Min(lo.z, v.z));
                hi = new Vector3(Mathf.Max(hi.x, v.x), Mathf.Max(hi.y, v.y), Mathf.Max(hi.z, v.z));
            }
            bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }

        internal Bounds WorldBounds(Transform t)
        {
            var world = new Mesh { vertices = vertices.Select(t.TransformPoint).ToArray() };
            world.RecalculateBounds();
            return world.bounds;
        }
    }

    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_pixels;
        GCHandle m_handle;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Unity honors the format and mipmap arguments; this stub ignores them.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        Color32[] Pixels { get { return m_pixels ?? (m_pixels = new Color32[width * height]); } }

        public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }

        public void SetPixels32(Color32[] colors) { Array.Copy(colors, Pixels, Pixels.Length); }

        public void SetPixel(int x, int y, Color color) { Pixels[y * width + x] = color; }

        /// <summary>
        /// Unity clamps or repeats out-of-range coordinates by wrap mode; here they index the array
        /// directly and may throw.
        /// </summary>
        public Color GetPixel(int x, int y) { return Pixels[y * width + x]; }

        /// <summary>
        /// Unity uploads pixel changes to the GPU; this stub does nothing.
        /// </summary>
        public void Apply() { }

        /// <summary>
        /// Unity decodes PNG or JPG pixels; this stub accepts only a PNG signature, reads width and
        /// height from the big-endian header at offsets 16 and 20, and leaves pixels cleared.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            m_pixels = null;
            return true;
        }

        /// <summary>
        /// Unity returns the native GPU texture handle; this stub pins the pixel array and returns
        /// its address.
        /// </summary>
        public IntPtr GetNativeTexturePtr()
        {
            if (!m_handle.IsAllocated)
            {
                m_handle = GCHandle.Alloc(Pixels, GCHandleType.Pinned);
            }
            return m_handle.AddrOfPinnedObject();
        }
    }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Unity uses depth and format; these constructors ignore both.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
    }

    public class Font : Object
    {
        public Material material { get; set; } = new Material((Shader)null);
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum TextAlignment { Left, Center, Right }

    public class TextMesh : Component
    {
        string m_text = "";
        public string text { get { return m_text; } set { m_text = value ?? ""; } }
        public Font font { get; set; } = new Font();
        public Color color { get; set; } = Color.white;
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get; set; } = 4f / 3f;
        public float far { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }

        public void Render() { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) { }
    }

    public static class GL
    {
        /// <summary>
        /// Unity calls the native plugin's render-thread callback; this stub does nothing.
        /// </summary>
        public static void IssuePluginEvent(int eventID) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
