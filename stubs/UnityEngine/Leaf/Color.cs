// Stand-in for the Unity engine's Color, Color32 and ColorUtility (not Unity's code): RGBA colours and
// HTML colour strings.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Holds RGBA colours as floats or bytes and converts between them, clamping each channel to
    /// 0..1 and rounding to 0..255; ColorUtility reads and writes hexadecimal colour strings
    /// through Color32.
    /// </summary>
    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color grey => gray;
        public static Color clear => new Color(0f, 0f, 0f, 0f);
    }

    /// <summary>A colour as four bytes.</summary>
    [Serializable]
    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        private static byte ToByte(float f) => (byte) Math.Round(Mathf.Clamp01(f) * 255f);

        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public static class ColorUtility
    {
        /// <summary>Reads "#RRGGBB" or "#RRGGBBAA"; false (and clear) otherwise.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.clear;
            // In this stub only "#RRGGBB" and "#RRGGBBAA" are read; Unity also reads "#RGB",
            // "#RGBA" and colour names such as "red".
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#')
            {
                return false;
            }
            var hex = htmlString.Substring(1);
            if (hex.Length == 6)
            {
                hex += "FF";
            }
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var v))
            {
                return false;
            }
            color = new Color32((byte) (v >> 24), (byte) (v >> 16), (byte) (v >> 8), (byte) v);
            return true;
        }

        /// <summary>"RRGGBBAA" in upper-case hexadecimal, without '#'.</summary>
        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return $"{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}";
        }
    }
}
