// Stand-in for UnityEngine's rendering classes (Renderer, MeshRenderer, MeshFilter, SpriteRenderer, Sprite, Mesh,
// Material, Shader, Texture, Texture2D, Font, GUIText, Graphics): plain holders of what is set on them; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.IO.Compression;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public enum ReflectionProbeUsage { Off, BlendProbes, BlendProbesAndSkybox, Simple }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _shared;
        bool _instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public bool receiveShadows { get; set; } = true;
        public bool useLightProbes { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;

        // As in Unity, reading `material` gives this renderer its own copy of the shared material.
        public Material material {
            get {
                if (!_instanced) {
                    _shared = _shared != null ? new Material(_shared) : new Material(Shader.Find("Standard")) { name = "Default-Material" };
                    _instanced = true;
                }
                return _shared;
            }
            set { _shared = value; _instanced = true; }
        }
        public Material sharedMaterial { get => _shared; set { _shared = value; _instanced = false; } }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        Mesh _mesh;
        public Mesh mesh { get => _mesh ?? (_mesh = new Mesh()); set => _mesh = value; }
    }

    public enum SpriteMeshType { FullRect, Tight }

    // A sprite is known by its texture's name only: nothing is drawn.
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) =>
            new Sprite { name = texture != null ? texture.name : "" };
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public int[] triangles { get; set; } = new int[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public int vertexCount => vertices.Length;

        public void MarkDynamic() { }
        public void Clear() {
            vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0];
            colors = new Color[0]; normals = new Vector3[0]; tangents = new Vector4[0];
        }
        // nothing reads a mesh's bounds or normals here: there is nothing to recalculate
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name) {
            // Any name gives a shader in this stub, created and cached on first use, whereas
            // Unity's Shader.Find returns null for a shader it cannot find.
            if (!_shaders.TryGetValue(name, out var s)) _shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        // immutable, so that a memberwise copy (Object.Instantiate) does not share later changes
        ImmutableDictionary<string, object> _props = ImmutableDictionary<string, object>.Empty;

        internal Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source) {
            shader = source.shader; name = source.name;
            _props = source._props;
        }

        public Shader shader { get; set; }

        public Color color { get => Get("_Color", Color.white); set => Set("_Color", value); }
        public Texture mainTexture { get => Get<Texture>("_MainTex", null); set => Set("_MainTex", value); }
        public Vector2 mainTextureOffset { get => Get("_MainTex_ST_offset", Vector2.zero); set => Set("_MainTex_ST_offset", value); }
        public Vector2 mainTextureScale { get => Get("_MainTex_ST_scale", Vector2.one); set => Set("_MainTex_ST_scale", value); }

        T Get<T>(string name, T fallback) => _props.TryGetValue(name, out var v) && v is T t ? t : fallback;
        void Set(string name, object value) { _props = _props.SetItem(name, value); }
        public void SetInt(string name, int value) { Set(name, (float)value); }
        /// <summary>
        /// This stub always reports success and activates nothing, whereas Unity sets up the pass
        /// for drawing and can return false.
        /// </summary>
        public bool SetPass(int pass) => true;
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    // Holds real pixels (bottom row first, as in Unity). Nothing is rendered here, so ReadPixels reads a black screen.
    public class Texture2D : Texture
    {
        readonly Color[] _pixels;
        readonly TextureFormat _format;

        internal Texture2D() : this(1, 1) { }
        /// <summary>
        /// The mipmap argument is ignored and no mip levels exist; the format only affects how
        /// SetPixel stores colours.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = true) {
            this.width = width; this.height = height; _format = format; name = "";
            _pixels = new Color[width * height];
        }

        /// <summary>
        /// Coordinates outside the texture are dropped in this stub, whereas Unity clamps or
        /// repeats them by wrap mode; Alpha8 keeps only alpha, with white colour.
        /// </summary>
        public void SetPixel(int x, int y, Color c) {
            if (x >= 0 && y >= 0 && x < width && y < height)
                _pixels[y * width + x] = _format == TextureFormat.Alpha8 ? new Color(1f, 1f, 1f, c.a) : c;
        }
        /// <summary>
        /// Does nothing here, whereas Unity uploads the pixels to the GPU; reads go straight to
        /// _pixels anyway.
        /// </summary>
        public void Apply(bool updateMipmaps = true) { }
        public void ReadPixels(Rect source, int destX, int destY) {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }

        public byte[] EncodeToPNG() {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--) {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++) {
                    Color32 c = _pixels[y * width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)width); BE(ihdr, 4, (uint)height); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data) {
            var head = new byte[8]; BE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            uint crc = 0xFFFFFFFF;
            foreach (byte b in new ArraySegment<byte>(head, 4, 4)) crc = Crc(crc, b);
            foreach (byte b in data) crc = Crc(crc, b);
            var tail = new byte[4]; BE(tail, 0, ~crc);
            s.Write(head); s.Write(data); s.Write(tail);
        }
        static uint Crc(uint crc, byte b) {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            return crc;
        }
    }

    public class Font : Object { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";
        public TextAnchor anchor { get; set; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Draws nothing in this stub, whereas Unity draws the mesh at once with the current pass.
        /// </summary>
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
    }
}
