// Stand-in for Unity's rendering types (Renderer, Material, Shader, textures, Camera); headless, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] bool m_Enabled = true;
        bool instanced;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { var m = (Material[])m_Materials.Clone(); if (m.Length == 0) m = new Material[1]; m[0] = value; m_Materials = m; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }
        // First use makes instance copies named "<name> (Instance)", as Unity does.
        void Instance()
        {
            if (instanced) return;
            instanced = true;
            m_Materials = Array.ConvertAll(m_Materials, m => m == null ? null : new Material(m) { name = m.name + " (Instance)" });
        }
        public Material material { get { Instance(); return sharedMaterial; } set { instanced = true; sharedMaterial = value; } }
        public Material[] materials { get { Instance(); return sharedMaterials; } set { instanced = true; sharedMaterials = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_Mesh;
        [SerializeField] Transform[] m_Bones = new Transform[0];
        [SerializeField] List<float> m_BlendShapeWeights = new List<float>();
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        public Transform[] bones { get => (Transform[])m_Bones.Clone(); set => m_Bones = (Transform[])value.Clone(); }
        public void SetBlendShapeWeight(int index, float value)
        {
            while (m_BlendShapeWeights.Count <= index) m_BlendShapeWeights.Add(0);
            m_BlendShapeWeights[index] = value;
        }
        public float GetBlendShapeWeight(int index) => index < m_BlendShapeWeights.Count ? m_BlendShapeWeights[index] : 0;
        public void BakeMesh(Mesh mesh)
        {
            if (m_Mesh == null) return;
            mesh.vertices = m_Mesh.Blended(m_BlendShapeWeights);
            m_Mesh.CopyRest(mesh);
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        /// <summary>
        /// Every name gets a shader here: it is created on first request and cached by name, so the
        /// same instance comes back each time; Unity returns null when no shader of that name
        /// exists.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Dictionary<string, float> floats = new Dictionary<string, float>();
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; color = source.color;
            textures = new Dictionary<string, Texture>(source.textures); floats = new Dictionary<string, float>(source.floats);
        }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetTexture(string name, Texture t) => textures[name] = t;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
        public void SetFloat(string name, float v) => floats[name] = v;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public TextureFormat format = TextureFormat.RGBA32;
        public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }
        /// <summary>
        /// The mipmap argument is ignored here, whereas Unity allocates a mip chain when it is
        /// true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
        // Pixels are never rendered, so reading them and applying them changes nothing.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// The texture's own pixels are not encoded here, unlike Unity; RGB24 gives a three-channel
        /// PNG and every other format a four-channel one with alpha.
        /// </summary>
        public byte[] EncodeToPNG() => Png(width, height, format != TextureFormat.RGB24);

        // A valid PNG of blank (zero) pixels; also used for screenshots.
        internal static byte[] Png(int w, int h, bool alpha)
        {
            int bpp = alpha ? 4 : 3;
            var raw = new byte[(w * bpp + 1) * h];
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
            var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, w); BE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
            Chunk(o, "IHDR", ihdr); Chunk(o, "IDAT", z.ToArray()); Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }
        static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream o, string type, byte[] data)
        {
            var b = new byte[data.Length + 12];
            BE(b, 0, data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            data.CopyTo(b, 8);
            uint c = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                c ^= b[i];
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            BE(b, 8 + data.Length, (int)~c);
            o.Write(b);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; name = ""; }
    }

    // Nothing is drawn, so a copy between textures changes nothing.
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public float depth;
        public bool orthographic;
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
        // Nothing is drawn.
        public void Render() { }
        // No projection is modelled: screen and world coordinates are the same.
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
    }
}

namespace UnityEngine
{
    // Nothing is drawn; the vertices of the last finished GL batch are kept so they can be inspected.
    public static class GL
    {
        public const int LINES = 1, TRIANGLES = 4, QUADS = 7;
        static readonly System.Collections.Generic.List<Vector3> batch = new System.Collections.Generic.List<Vector3>();
        public static Vector3[] LastVertices = new Vector3[0];
        public static void Begin(int mode) => batch.Clear();
        public static void Vertex(Vector3 v) => batch.Add(v);
        public static void End() => LastVertices = batch.ToArray();
    }
}
