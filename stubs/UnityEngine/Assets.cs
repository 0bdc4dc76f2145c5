// Stand-in for the Unity engine: assets (sprites, textures, audio clips, materials, fonts, text assets, asset bundles).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public sealed class Texture2D : Texture
    {
        internal Color[] m_Pixels;
        internal byte[] m_Encoded;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            m_Width = Math.Max(1, width);
            m_Height = Math.Max(1, height);
            this.format = format;
            m_Pixels = new Color[m_Width * m_Height];
        }

        public TextureFormat format { get; }

        /// <summary>
        /// Out-of-range coordinates are always clamped here, while Unity clamps or repeats them
        /// according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = c; }

        public Color[] GetPixels() => (Color[])m_Pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    r[j * blockWidth + i] = GetPixel(x + i, y + j);
            return r;
        }

        public void SetPixels(Color[] colors) { if (colors != null && colors.Length == m_Pixels.Length) Array.Copy(colors, m_Pixels, colors.Length); }
        /// <summary>
        /// Apply here only drops the kept image bytes, so the next encode is built from the pixels;
        /// Unity uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { m_Encoded = null; }

        public bool Resize(int width, int height)
        {
            m_Width = Math.Max(1, width);
            m_Height = Math.Max(1, height);
            m_Pixels = new Color[m_Width * m_Height];
            m_Encoded = null;
            return true;
        }

        // The image is not decoded: its size is read from a PNG or JPEG header and the bytes are kept.
        // Data that is no image leaves Unity's 8x8 "?" texture.
        public bool LoadImage(byte[] data)
        {
            if (!ReadImage(data)) { Resize(8, 8); return false; }
            return true;
        }

        bool ReadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            int w = 0, h = 0;
            if (data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    int len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        h = (data[i + 5] << 8) | data[i + 6];
                        w = (data[i + 7] << 8) | data[i + 8];
                        break;
                    }
                    i += 2 + len;
                }
            }
            else return false;
            // Images over 16,777,216 pixels, such as 4096 by 4097, are refused here and get the
            // 8x8 texture, while Unity loads larger ones.
            if (w <= 0 || h <= 0 || (long)w * h > 16 * 1024 * 1024) return false;
            m_Width = w; m_Height = h;
            m_Pixels = new Color[w * h];
            m_Encoded = (byte[])data.Clone();
            return true;
        }


        /// <summary>
        /// A texture loaded from JPEG bytes encodes here to a PNG of transparent black pixels at
        /// its size, because the image was never decoded; Unity encodes the loaded image.
        /// </summary>
        public byte[] EncodeToPNG() => m_Encoded != null && m_Encoded.Length > 1 && m_Encoded[0] == 0x89 ? (byte[])m_Encoded.Clone() : Png.Encode(this);
        /// <summary>
        /// Unless the texture was loaded from JPEG bytes, this returns PNG bytes here, while Unity
        /// always returns JPEG data.
        /// </summary>
        public byte[] EncodeToJPG() => m_Encoded != null && m_Encoded.Length > 1 && m_Encoded[0] == 0xFF ? (byte[])m_Encoded.Clone() : Png.Encode(this);

    }

    // A plain PNG writer (stored deflate blocks) for textures built from pixels.
    internal static class Png
    {
        internal static byte[] Encode(Texture2D t)
        {
            int w = t.m_Width, h = t.m_Height;
            byte[] raw = new byte[(w * 4 + 1) * h];
            int p = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                raw[p++] = 0;
                for (int x = 0; x < w; x++)
                {
                    Color32 c = t.m_Pixels[y * w + x];
                    raw[p++] = c.r; raw[p++] = c.g; raw[p++] = c.b; raw[p++] = c.a;
                }
            }
            System.IO.MemoryStream z = new System.IO.MemoryStream();
            using (System.IO.Compression.ZLibStream zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true))
                zs.Write(raw, 0, raw.Length);
            System.IO.MemoryStream o = new System.IO.MemoryStream();
            o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            byte[] ihdr = new byte[13];
            Be(ihdr, 0, w); Be(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(o, "IHDR", ihdr);
            Chunk(o, "IDAT", z.ToArray());
            Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }

        static uint Crc(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xFFFFFFFF;
        }

        static void Be(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

        static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4]; Be(len, 0, data.Length);
            s.Write(len, 0, 4);
            byte[] td = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) td[i] = (byte)type[i];
            Array.Copy(data, 0, td, 4, data.Length);
            s.Write(td, 0, td.Length);
            byte[] crc = new byte[4]; Be(crc, 0, (int)Crc(td));
            s.Write(crc, 0, 4);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
    }

    public sealed class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;
        float m_PixelsPerUnit = 100f;

        Sprite() { }

        static Texture2D s_Blank;

        internal static Sprite Blank(string name) => new Sprite { m_Texture = s_Blank ?? (s_Blank = new Texture2D(4, 4) { name = "blank" }), m_Rect = new Rect(0, 0, 4, 4), name = name };

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }

        public Texture2D texture => m_Texture;
        public Rect rect => m_Rect;
        public Rect textureRect => m_Rect;
        public Bounds bounds => new Bounds(new Vector3((0.5f - m_Pivot.x) * m_Rect.width / m_PixelsPerUnit, (0.5f - m_Pivot.y) * m_Rect.height / m_PixelsPerUnit, 0f),
                                           new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0.2f));
    }

    public sealed class AudioClip : Object
    {
        internal float m_Length;
        AudioClip() { }
        public float length => m_Length;
    }

    public sealed class Shader : Object
    {
        Shader() { }
        /// <summary>
        /// Any name gives a new shader here, while Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            m_Props = new Dictionary<string, object>(source.m_Props);
            m_Keywords = new HashSet<string>(source.m_Keywords);
            name = source.name;
        }

        public Shader shader { get; set; }

        /// <summary>
        /// A property is present here only after it has been set, while Unity asks the shader;
        /// GetFloat gives 0 for an unset property, where Unity gives the shader's default.
        /// </summary>
        public bool HasProperty(string name) => m_Props.ContainsKey(name);
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public float GetFloat(string name) => m_Props.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetColor(string name, Color value) => m_Props[name] = value;
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
    }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance { get; set; }
    }

    // Glyph advances are estimated: half the size for ASCII, the full size for other characters.
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get; set; } = 14;

        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }

        /// <summary>
        /// This always succeeds here, even for characters that were never requested, while Unity
        /// returns false for a character that is not in the font texture.
        /// </summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            if (size <= 0) size = fontSize;
            info = new CharacterInfo { index = ch, size = size, style = style, advance = ch < 128 ? (size + 1) / 2 : size };
            return true;
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) => GetCharacterInfo(ch, out info, size, FontStyle.Normal);
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        readonly byte[] m_Bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; m_Bytes = System.Text.Encoding.UTF8.GetBytes(m_Text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; m_Text = System.Text.Encoding.UTF8.GetString(bytes); }

        public string text => m_Text;
        public byte[] bytes => m_Bytes;
        public override string ToString() => m_Text;
    }

    public struct Hash128
    {
        readonly string m_Text;
        public Hash128(string text) { m_Text = text; }
        public override string ToString() => m_Text ?? "00000000000000000000000000000000";
    }

    public class AssetBundleManifest : Object
    {
        public Hash128 GetAssetBundleHash(string assetBundleName) => new Hash128(assetBundleName);
    }

    // Asset bundles hold no scenes or assets here; loading a missing file gives null as in Unity.
    public class AssetBundle : Object
    {
        internal string m_Path;

        public static AssetBundle LoadFromFile(string path)
        {
            // Any existing file opens here without being read, bundle or not; Unity returns null
            // for a file that is not an asset bundle.
            if (!System.IO.File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return new AssetBundle { m_Path = path, name = System.IO.Path.GetFileName(path) };
        }

        public string[] GetAllScenePaths() => new string[0];
        public T LoadAsset<T>(string name) where T : Object => typeof(T) == typeof(AssetBundleManifest) ? (T)(Object)new AssetBundleManifest { name = name } : null;
        public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
    }
}
