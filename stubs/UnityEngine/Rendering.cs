/*
 * Stand-in for Unity's rendering types: Camera, Material, Shader (globals and keywords kept),
 * Mesh, MeshFilter, Renderer, textures (Texture2D keeps its pixels and encodes a real PNG),
 * RenderTexture, Graphics, GL, TextMesh, colliders (their trigger events in Triggers.cs), Physics.gravity (nothing is simulated), LayerMask
 * and Screen. They keep their values; nothing is drawn, so the screen reads back as black. A Camera
 * maps screen points to world points as Unity does, through its viewport rect on the screen
 * (pixelRect, so split views map their own part), orthographic or perspective.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        /// <summary>
        /// Does nothing here; in Unity it renders the camera's view into its target at once.
        /// </summary>
        public void Render()
        {
        }

        /// <summary>A screen point (pixels, z = distance in front of the camera) as a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float vx = (position.x - r.x) / r.width, vy = (position.y - r.y) / r.height;
            float halfHeight = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * (r.height == 0 ? 1f : r.width / r.height);
            var local = new Vector3((vx * 2 - 1) * halfWidth, (vy * 2 - 1) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, object> globals = new Dictionary<int, object>();
        private static readonly HashSet<string> keywords = new HashSet<string>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static Shader Find(string name)
        {
            // Any name gives a new shader here, even one that does not exist; Unity returns null
            // for a shader it cannot find.
            return new Shader { name = name };
        }

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        public static void EnableKeyword(string keyword) => keywords.Add(keyword);
        public static void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public static void SetGlobalFloat(int id, float value) => globals[id] = value;
        public static void SetGlobalFloat(string name, float value) => globals[PropertyToID(name)] = value;
        public static void SetGlobalColor(int id, Color value) => globals[id] = value;
        public static void SetGlobalVector(int id, Vector4 value) => globals[id] = value;

        /// <summary>Whether a global keyword is on (what a shader variant would see).</summary>
        public static bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        /// <summary>A global shader value as last set (float, Color or Vector4), or null.</summary>
        public static object GetGlobal(string name) => globals.TryGetValue(PropertyToID(name), out object v) ? v : null;
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public Shader shader { get; private set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader == null ? "Material" : shader.name;
        }

        internal Material(Material source)
        {
            shader = source.shader;
            name = source.name + " (Instance)";
            foreach (var pair in source.values) values[pair.Key] = pair.Value;
        }

        public Color color
        {
            get { return GetColor(Shader.PropertyToID("_Color")); }
            set { SetColor(Shader.PropertyToID("_Color"), value); }
        }

        public void SetColor(int id, Color value) => values[id] = value;
        public Color GetColor(int id) => values.TryGetValue(id, out object v) && v is Color c ? c : Color.white;
        public void SetFloat(int id, float value) => values[id] = value;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public float GetFloat(string name) => values.TryGetValue(Shader.PropertyToID(name), out object v) && v is float f ? f : 0f;
        public void SetVector(int id, Vector4 value) => values[id] = value;
        public void SetTexture(int id, Texture value) => values[id] = value;
        public void SetTextureOffset(string name, Vector2 value) => values[Shader.PropertyToID(name + "_Offset")] = value;

        public bool SetPass(int pass)
        {
            // Always true here, and no pass is set up; in Unity it returns false when the pass
            // cannot be used.
            return true;
        }
    }

    public sealed class Mesh : Object
    {
        private int[][] submeshes = { new int[0] };
        private Vector3[] vertexArray = new Vector3[0], normalArray = new Vector3[0];
        private Vector4[] tangentArray = new Vector4[0];
        private Color[] colorArray = new Color[0];
        private Vector2[] uvArray = new Vector2[0], uv2Array = new Vector2[0], uv3Array = new Vector2[0], uv4Array = new Vector2[0];

        // Each channel is read and written as a copy, as Unity does; null clears it.
        public Vector3[] vertices { get { return Copy(vertexArray); } set { vertexArray = Copy(value); } }
        public Vector3[] normals { get { return Copy(normalArray); } set { normalArray = Copy(value); } }
        public Vector4[] tangents { get { return Copy(tangentArray); } set { tangentArray = Copy(value); } }
        public Color[] colors { get { return Copy(colorArray); } set { colorArray = Copy(value); } }
        public Vector2[] uv { get { return Copy(uvArray); } set { uvArray = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(uv2Array); } set { uv2Array = Copy(value); } }
        public Vector2[] uv3 { get { return Copy(uv3Array); } set { uv3Array = Copy(value); } }
        public Vector2[] uv4 { get { return Copy(uv4Array); } set { uv4Array = Copy(value); } }

        private static T[] Copy<T>(T[] array) => array == null ? new T[0] : (T[])array.Clone();

        public int vertexCount => vertexArray.Length;

        public int subMeshCount
        {
            get { return submeshes.Length; }
            set
            {
                Array.Resize(ref submeshes, value);
                for (int i = 0; i < value; i++) submeshes[i] = submeshes[i] ?? new int[0];
            }
        }

        /// <summary>
        /// Neither this setter nor SetTriangles checks the indices here; Unity reports an error
        /// when an index points past the vertex count.
        /// </summary>
        public int[] triangles
        {
            get { return submeshes.SelectMany(s => s).ToArray(); }
            set { submeshes = new[] { Copy(value) }; }
        }

        public int[] GetTriangles(int submesh) => (int[])submeshes[submesh].Clone();

        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh >= submeshes.Length) subMeshCount = submesh + 1;
            submeshes[submesh] = Copy(triangles);
        }

        public void SetUVs(int channel, List<Vector3> uvs)
        {
            Vector2[] flat = uvs.Select(v => (Vector2)v).ToArray();
            switch (channel)
            {
                case 0: uv = flat; break;
                case 1: uv2 = flat; break;
                case 2: uv3 = flat; break;
                default: uv4 = flat; break;
            }
        }

        /// <summary>
        /// keepVertexLayout is ignored here, and every channel is emptied either way; in Unity it
        /// decides whether the vertex format is kept.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            vertexArray = normalArray = new Vector3[0];
            tangentArray = new Vector4[0];
            colorArray = new Color[0];
            uvArray = uv2Array = uv3Array = uv4Array = new Vector2[0];
            submeshes = new[] { new int[0] };
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get { return sharedMesh ?? (sharedMesh = new Mesh()); }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        private Material[] materials = new Material[0];
        private bool instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set
            {
                if (materials.Length == 0) materials = new Material[1];
                materials[0] = value;
                instanced = false;
            }
        }

        /// <summary>This renderer's own copy of its material, made on first use as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterial != null)
                {
                    materials[0] = new Material(sharedMaterial);
                    instanced = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])materials.Clone(); }
            set { materials = (Material[])value.Clone(); }
        }

        public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public sealed class Texture2D : Texture
    {
        private readonly byte[] rgb;

        /// <summary>
        /// format and mipChain are ignored here: every pixel is held as three bytes, with no
        /// mipmaps, unlike Unity, which uses the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            rgb = new byte[width * height * 3];
        }

        /// <summary>Reads the screen's pixels; nothing is rendered here, so they are black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x, py = destY + y;
                    if (px < width && py < height) Array.Clear(rgb, (py * width + px) * 3, 3);
                }
            }
        }

        /// <summary>Encodes the pixels as an 8-bit RGB PNG file.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                raw.Write(rgb, y * width * 3, width * 3);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            WriteChunk(png, "IHDR", header.ToArray());
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteInt(Stream s, int v)
        {
            s.WriteByte((byte)(v >> 24));
            s.WriteByte((byte)(v >> 16));
            s.WriteByte((byte)(v >> 8));
            s.WriteByte((byte)v);
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(typeBytes, 0, 4);
            s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typeBytes.Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Default = 7
    }

    public enum RenderTextureReadWrite
    {
        Default,
        Linear,
        sRGB
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public RenderTextureFormat format { get; set; }
        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format)
        {
        }

        /// <summary>
        /// Create always reports success, and Release and DiscardContents do nothing here; in Unity
        /// they allocate and free the texture's memory.
        /// </summary>
        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }

        public void DiscardContents()
        {
        }
    }

    /// <summary>
    /// Every call in Graphics and GL does nothing here, so a Blit leaves its destination unchanged,
    /// where Unity copies or draws into it.
    /// </summary>
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }

        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation)
        {
        }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Collider : Component
    {
        /// <summary>
        /// Here the box is the transform's position and world scale for every collider, whatever
        /// its shape, size, centre or rotation; Unity's bounds follow the collider's own shape and
        /// rotation.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
    }

    public static class LayerMask
    {
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName)
        {
            // Only the built-in layer names are known here, so the name of a layer added in a
            // project's settings gives -1, where Unity gives its index.
            return Array.IndexOf(names, layerName);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        /// <summary>
        /// fullscreen is ignored here; in Unity it also switches the fullscreen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
