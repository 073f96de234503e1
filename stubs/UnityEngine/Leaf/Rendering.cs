// Stand-in for the Unity engine's cameras, renderers, materials, textures and sprites (not Unity's code):
// no scene is drawn; a camera that renders into a texture clears it to its background colour, textures keep
// their pixels on the CPU (ReadPixels, PNG files).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private RenderTexture m_TargetTexture;
        [SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] private Color m_BackgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);

        /// <summary>The first enabled camera (of an active object) tagged "MainCamera", else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (!camera.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (camera.gameObject.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                    if (ReferenceEquals(first, null))
                    {
                        first = camera;
                    }
                }
                return first;
            }
        }

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }
        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }
        public CameraClearFlags clearFlags { get => m_ClearFlags; set => m_ClearFlags = value; }
        public Color backgroundColor { get => m_BackgroundColor; set => m_BackgroundColor = value; }
        public int pixelWidth => m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
        public int pixelHeight => m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
        public float aspect => pixelHeight == 0 ? 1f : (float) pixelWidth / pixelHeight;

        /// <summary>Renders once into targetTexture: nothing of the scene is drawn, the texture is cleared to backgroundColor.</summary>
        public void Render()
        {
            var target = m_TargetTexture;
            if (target != null && (m_ClearFlags == CameraClearFlags.Skybox || m_ClearFlags == CameraClearFlags.SolidColor))
            {
                target.Create();
                target.Fill(m_BackgroundColor);
            }
        }
    }

    /// <summary>Draws nothing; holds enabled and its materials (reading material makes this renderer's own copy, as Unity does).</summary>
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [NonSerialized] private bool _instanced;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[]) m_Materials.Clone();
            set => m_Materials = value == null ? new Material[0] : (Material[]) value.Clone();
        }

        public Material material
        {
            get
            {
                MakeInstances();
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                MakeInstances();
                return sharedMaterials;
            }
            set => sharedMaterials = value;
        }

        private void MakeInstances()
        {
            if (_instanced)
            {
                return;
            }
            for (var i = 0; i < m_Materials.Length; i++)
            {
                if (m_Materials[i] != null)
                {
                    m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                }
            }
            _instanced = true;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        /// <summary>A shader of that name (any name is taken: shaders are not rebuilt).</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>Shader properties by name; "_Color" (color) starts white.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material(Shader shader) => this.shader = shader;

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public bool HasProperty(string name) => _colors.ContainsKey(name) || _floats.ContainsKey(name);
        public void SetColor(string name, Color value) => _colors[name] = value;
        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : name == "_Color" ? Color.white : Color.clear;
        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var f) ? f : 0f;
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
    }

    /// <summary>A texture's pixels, kept on the CPU: rows from the bottom, made (transparent black) on first use.</summary>
    public class Texture : Object
    {
        private Color32[] _pixels;

        protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }

        internal Color32[] Pixels => _pixels ??= new Color32[width * height];

        private protected void Replace(int newWidth, int newHeight, Color32[] pixels)
        {
            width = newWidth;
            height = newHeight;
            _pixels = pixels;
        }

        internal void Fill(Color color) => Array.Fill(Pixels, (Color32) color);
    }

    public sealed class RenderTexture : Texture
    {
        private bool _created;

        public RenderTexture(int width, int height, int depth) : base(width, height) => this.depth = depth;

        /// <summary>The render texture that Texture2D.ReadPixels reads from (null: the screen).</summary>
        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public bool Create()
        {
            _created = true;
            return true;
        }

        public bool IsCreated() => _created;

        public void Release()
        {
            Replace(width, height, null);
            _created = false;
        }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
        {
            format = textureFormat;
            mipmapCount = mipChain ? (int) Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) + 1 : 1;
        }

        public TextureFormat format { get; }
        public int mipmapCount { get; }
        public bool isReadable { get; private set; } = true;

        private Color32[] ReadablePixels
        {
            get
            {
                if (!isReadable)
                {
                    throw new InvalidOperationException($"Texture '{name}' is not readable.");
                }
                return Pixels;
            }
        }

        public Color GetPixel(int x, int y) => ReadablePixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                ReadablePixels[y * width + x] = color;
            }
        }

        public Color[] GetPixels() => Array.ConvertAll(ReadablePixels, c => (Color) c);

        /// <summary>Copies the source rectangle of RenderTexture.active (the screen, black, when none) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var from = RenderTexture.active;
            int sourceWidth = from != null ? from.width : Screen.width, sourceHeight = from != null ? from.height : Screen.height;
            var target = ReadablePixels;
            for (var j = 0; j < (int) source.height; j++)
            {
                for (var i = 0; i < (int) source.width; i++)
                {
                    int sx = (int) source.x + i, sy = (int) source.y + j, dx = destX + i, dy = destY + j;
                    if (sx < 0 || sy < 0 || sx >= sourceWidth || sy >= sourceHeight || dx < 0 || dy < 0 || dx >= width || dy >= height)
                    {
                        continue;
                    }
                    target[dy * width + dx] = from != null ? from.Pixels[sy * sourceWidth + sx] : new Color32(0, 0, 0, 255);
                }
            }
        }

        /// <summary>Uploads the pixels (nothing to upload here); makeNoLongerReadable drops CPU access as Unity does.</summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
            if (!isReadable)
            {
                throw new InvalidOperationException($"Texture '{name}' is not readable.");
            }
            isReadable = !makeNoLongerReadable;
        }

        /// <summary>The pixels as a PNG file (8-bit RGBA).</summary>
        public byte[] EncodeToPNG()
        {
            var pixels = ReadablePixels;
            var raw = new byte[(width * 4 + 1) * height];
            for (var row = 0; row < height; row++)
            {
                var offset = row * (width * 4 + 1);
                var y = height - 1 - row;
                for (var x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    var o = offset + 1 + x * 4;
                    raw[o] = c.r;
                    raw[o + 1] = c.g;
                    raw[o + 2] = c.b;
                    raw[o + 3] = c.a;
                }
            }
            using (var png = new MemoryStream())
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                var header = new byte[13];
                WriteBigEndian(header, 0, (uint) width);
                WriteBigEndian(header, 4, (uint) height);
                header[8] = 8;
                header[9] = 6;
                WriteChunk(png, "IHDR", header);
                using (var data = new MemoryStream())
                {
                    using (var zlib = new ZLibStream(data, CompressionLevel.Fastest, true))
                    {
                        zlib.Write(raw);
                    }
                    WriteChunk(png, "IDAT", data.ToArray());
                }
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        /// <summary>Takes the size and pixels of a PNG file (8-bit grey, grey and alpha, RGB or RGBA, not interlaced); false otherwise.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71)
            {
                return false;
            }
            int w = 0, h = 0, depth = 0, colorType = 0, interlace = 0;
            var compressed = new MemoryStream();
            for (var at = 8; at + 12 <= data.Length;)
            {
                var length = (int) ReadBigEndian(data, at);
                var type = System.Text.Encoding.ASCII.GetString(data, at + 4, 4);
                if (length < 0 || at + 12 + length > data.Length || type == "IEND")
                {
                    break;
                }
                if (type == "IHDR")
                {
                    w = (int) ReadBigEndian(data, at + 8);
                    h = (int) ReadBigEndian(data, at + 12);
                    depth = data[at + 16];
                    colorType = data[at + 17];
                    interlace = data[at + 20];
                }
                else if (type == "IDAT")
                {
                    compressed.Write(data, at + 8, length);
                }
                at += 12 + length;
            }
            var channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (w <= 0 || h <= 0 || depth != 8 || channels == 0 || interlace != 0)
            {
                return false;
            }
            var raw = new MemoryStream();
            try
            {
                compressed.Position = 0;
                using (var zlib = new ZLibStream(compressed, CompressionMode.Decompress))
                {
                    zlib.CopyTo(raw);
                }
            }
            catch (InvalidDataException)
            {
                return false;
            }
            var stride = w * channels;
            var bytes = raw.ToArray();
            if (bytes.Length < (stride + 1) * h)
            {
                return false;
            }
            var pixels = new Color32[w * h];
            byte[] line = new byte[stride], previous = new byte[stride];
            for (var row = 0; row < h; row++)
            {
                var filter = bytes[row * (stride + 1)];
                Array.Copy(bytes, row * (stride + 1) + 1, line, 0, stride);
                for (var i = 0; i < stride; i++)
                {
                    int a = i >= channels ? line[i - channels] : 0, b = previous[i], c = i >= channels ? previous[i - channels] : 0;
                    int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                    var paeth = pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
                    line[i] = (byte) (line[i] + (filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? paeth : 0));
                }
                for (var x = 0; x < w; x++)
                {
                    var o = x * channels;
                    pixels[(h - 1 - row) * w + x] = channels < 3
                        ? new Color32(line[o], line[o], line[o], channels == 2 ? line[o + 1] : (byte) 255)
                        : new Color32(line[o], line[o + 1], line[o + 2], channels == 4 ? line[o + 3] : (byte) 255);
                }
                (line, previous) = (previous, line);
            }
            Replace(w, h, pixels);
            isReadable = true;
            return true;
        }

        private static uint ReadBigEndian(byte[] buffer, int offset)
        {
            return (uint) (buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte) (value >> 24);
            buffer[offset + 1] = (byte) (value >> 16);
            buffer[offset + 2] = (byte) (value >> 8);
            buffer[offset + 3] = (byte) value;
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            WriteBigEndian(chunk, 0, (uint) data.Length);
            for (var i = 0; i < 4; i++) chunk[4 + i] = (byte) type[i];
            Array.Copy(data, 0, chunk, 8, data.Length);
            var crc = 0xFFFFFFFFu;
            for (var i = 4; i < data.Length + 8; i++)
            {
                crc ^= chunk[i];
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            WriteBigEndian(chunk, data.Length + 8, ~crc);
            png.Write(chunk);
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            this.texture = texture;
            this.rect = rect;
            this.pivot = pivot;
            this.pixelsPerUnit = pixelsPerUnit;
        }

        /// <summary>A sprite showing rect of the texture; pivot is given 0..1 and read back in pixels, as Unity does.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite(texture, rect, new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit);
        }

        public Texture2D texture { get; }
        public Rect rect { get; }
        public Vector2 pivot { get; }
        public float pixelsPerUnit { get; }
    }
}
