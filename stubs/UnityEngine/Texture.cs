// Stand-in for Unity's engine (no drawing): Texture, Texture2D (RGBA pixels; LoadImage through StbImageSharp,
// EncodeToPNG/EncodeToJPG through StbImageWriteSharp, with the real width and height), TextureWrapMode, Sprite.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public int width => m_Width;
        public int height => m_Height;
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        // RGBA, 4 bytes a pixel, rows in the order of the decoded image file.
        internal byte[] m_Pixels;

        public Texture2D(int width, int height)
        {
            m_Name = "";
            m_Width = width; m_Height = height;
            m_Pixels = new byte[width * height * 4];
        }

        internal override Object CloneAsset() =>
            new Texture2D(m_Width, m_Height) { m_Pixels = (byte[])m_Pixels.Clone(), wrapMode = wrapMode };
    }

    public static class ImageConversion
    {
        // Replaces size and pixels with the decoded PNG/JPG; false (texture unchanged) for data it can't read.
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            if (data == null || data.Length == 0) return false;
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null || img.Data == null) return false;
            tex.m_Width = img.Width; tex.m_Height = img.Height; tex.m_Pixels = img.Data;
            return true;
        }

        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(tex.m_Pixels, tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        public static byte[] EncodeToJPG(this Texture2D tex, int quality = 75)
        {
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(tex.m_Pixels, tex.width, tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
            return ms.ToArray();
        }
    }

    public sealed class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;
        Sprite() { m_Name = ""; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot };
        public Texture2D texture => m_Texture;
    }
}
