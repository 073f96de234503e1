// Stand-in for the Unity engine's Bounds, Rect, Ray and LayerMask (not Unity's code): axis-aligned boxes,
// screen rectangles, rays and the project's layer names.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center => m_Center;
        public Vector3 min => m_Center - m_Extents;
        public Vector3 max => m_Center + m_Extents;
    }

    /// <summary>Nothing reads a rectangle here: pixels are not copied, sprites are not drawn.</summary>
    [Serializable]
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
        }
    }

    /// <summary>A half-line from origin along a normalized direction.</summary>
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Vector3 origin { get => m_Origin; set => m_Origin = value; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
    }

    /// <summary>
    /// A set of layers as bits. Layer names: Default 0, UI 5; other names become user layers from 8 up the first time
    /// they are asked for (as if set in the project's tags and layers).
    /// </summary>
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] Names = new string[32];
        private static readonly object Gate = new object();

        static LayerMask()
        {
            Names[0] = "Default";
            Names[5] = "UI";
        }

        [SerializeField] private int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        /// <summary>The layer's index; -1 for an empty name or when all 24 user layers are taken.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (Gate)
            {
                var index = Array.IndexOf(Names, layerName);
                if (index >= 0)
                {
                    return index;
                }
                for (var i = 8; i < 32; i++)
                {
                    if (Names[i] == null)
                    {
                        Names[i] = layerName;
                        return i;
                    }
                }
                return -1;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var name in layerNames)
            {
                var layer = NameToLayer(name);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
