// Stand-in for the Unity engine's cameras, renderers, materials, textures and sprites (not Unity's code):
// nothing is drawn; textures keep their size, not their pixels (a PNG file gives its size).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private RenderTexture m_TargetTexture;

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public int cullingMask { get => m_CullingMask; set => m_CullingMask = value; }
        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }

        /// <summary>Renders once into targetTexture: nothing of the scene is drawn.</summary>
        public void Render()
        {
            if (m_TargetTexture != null)
            {
                m_TargetTexture.Create();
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

        public Material material
        {
            get
            {
                MakeInstances();
                return sharedMaterial;
            }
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

        public Material(Shader shader)
        {
        }

        public Material(Material source)
        {
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) => _colors[name] = value;
        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : name == "_Color" ? Color.white : Color.clear;
    }

    /// <summary>A texture's size (no pixels are kept: nothing reads them).</summary>
    public class Texture : Object
    {
        protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private protected set; }
        public int height { get; private protected set; }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : base(width, height)
        {
        }

        /// <summary>The render texture that Texture2D.ReadPixels reads from (null: the screen).</summary>
        public static RenderTexture active { get; set; }

        public bool Create() => true;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height)
        {
        }

        /// <summary>Copies pixels from RenderTexture.active: no pixels are kept, so nothing is copied.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
        }

        /// <summary>Uploads the pixels (nothing to upload here).</summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        /// <summary>Takes the size of a PNG file (8-bit grey, grey and alpha, RGB or RGBA, not interlaced); false otherwise.</summary>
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
            (width, height) = (w, h);
            return true;
        }

        private static uint ReadBigEndian(byte[] buffer, int offset)
        {
            return (uint) (buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) => new Sprite();
    }
}
