// Stand-in for Unity's Texture, Texture2D (pixels kept; PNG/JPG through StbImageSharp/StbImageWriteSharp), Material and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        int w, h;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// format and mipmap are ignored: every texture holds one float Color per pixel and no
        /// mipmaps, unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = width; h = height; pixels = new Color[w * h]; }
        public override int width { get => w; set { } }
        public override int height { get => h; set { } }

        internal override Object CloneObject() { var t = (Texture2D)MemberwiseClone(); t.pixels = (Color[])pixels.Clone(); return t; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = c; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = pixels[(y + j) * w + x + i];
            return r;
        }
        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the size of data available in the source array.");
            Array.Copy(colors, pixels, pixels.Length);
        }
        public bool Resize(int width, int height) { w = width; h = height; pixels = new Color[w * h]; return true; }
        /// <summary>
        /// Empty here because reads use the pixel array directly; Unity uploads the changed pixels
        /// to the GPU.
        /// </summary>
        public void Apply() { }

        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            w = img.Width; h = img.Height; pixels = new Color[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int s = ((h - 1 - y) * w + x) * 4;
                    pixels[y * w + x] = new Color(img.Data[s] / 255f, img.Data[s + 1] / 255f, img.Data[s + 2] / 255f, img.Data[s + 3] / 255f);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var data = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    var c = pixels[y * w + x]; int d = ((h - 1 - y) * w + x) * 4;
                    data[d] = B(c.r); data[d + 1] = B(c.g); data[d + 2] = B(c.b); data[d + 3] = B(c.a);
                }
            using var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WritePng(data, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
        static byte B(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);
    }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Material() { }
        internal override Object CloneObject() => new Material(this);
        public Material(Material source) { color = source.color; name = source.name; foreach (var kv in source.textures) textures[kv.Key] = kv.Value; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        /// <summary>
        /// The value is dropped here; Unity stores it on the material.
        /// </summary>
        public void SetFloat(string propertyName, float value) { }
        public void SetTexture(string propertyName, Texture texture) => textures[propertyName] = texture;
        public Texture GetTexture(string propertyName) => textures.TryGetValue(propertyName, out var t) ? t : null;
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF
            ? System.Text.Encoding.UTF8.GetString(data, 3, data.Length - 3) : System.Text.Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
        public override string ToString() => text;
    }
}
