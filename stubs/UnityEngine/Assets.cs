// Stand-in for the Unity engine (UnityEngine core): assets and Resources (TextAsset from files, blank Sprite/Texture2D placeholders, PNG encoding).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();

        // The data folder: src/Resources/ copied beside the build.
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type t = systemTypeInstance;
            if (t == typeof(TextAsset)) return LoadText(path);
            // Sprite and Texture2D requests give a blank placeholder even when no such asset
            // exists, unlike Unity, which gives null when nothing is found at the path.
            if (t == typeof(Sprite)) return Cached(path, t, () => new Sprite(LastSegment(path), 100, 100));
            if (t == typeof(Texture2D)) return Cached(path, typeof(Texture2D), () => new Texture2D(64, 64) { name = LastSegment(path) });
            // Any other type gives null in this stub, where Unity would load the matching asset.
            return null;
        }

        static Object Cached(string path, Type t, Func<Object> make)
        {
            if (s_Cache.TryGetValue((path, t), out var o) && !Object.IsNull(o)) return o;
            return s_Cache[(path, t)] = make();
        }


        static string LastSegment(string path)
        {
            int i = path.LastIndexOf('/');
            return i < 0 ? path : path.Substring(i + 1);
        }

        static TextAsset LoadText(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            var matches = new List<string>();
            foreach (var f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == file && Path.GetExtension(f) != ".meta") matches.Add(f);
            if (matches.Count == 0) return null;
            matches.Sort(StringComparer.Ordinal);
            return new TextAsset(File.ReadAllBytes(matches[0])) { name = file };
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public string text => Decode(m_Bytes);
        public override string ToString() => text;

        // UTF-8, a byte order mark honoured (shared with WWW.text).
        internal static string Decode(byte[] bytes)
        {
            using var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true);
            return reader.ReadToEnd();
        }
    }

    public sealed class Sprite : Object
    {
        readonly Rect m_Rect;
        internal Sprite(string name, float width, float height)
        {
            this.name = name;
            m_Rect = new Rect(0, 0, width, height);
        }
        public Rect rect => m_Rect;
    }

    public class Texture : Object
    {
        /// <summary>
        /// The base Texture reports 0 in this stub, while Unity reports the size of the underlying
        /// texture.
        /// </summary>
        public virtual int width => 0;
        public virtual int height => 0;
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public sealed class Texture2D : Texture
    {
        readonly int m_Width, m_Height;
        readonly TextureFormat m_Format;
        byte[] m_Pixels; // RGBA, row 0 at the bottom as in Unity

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored in this stub, while Unity builds a mipmap chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            m_Format = textureFormat;
            m_Pixels = new byte[m_Width * m_Height * 4];
            Array.Fill(m_Pixels, (byte)255);
        }

        public override int width => m_Width;
        public override int height => m_Height;
        internal bool HasAlpha => m_Format != TextureFormat.RGB24;
        internal byte[] RawPixels => m_Pixels;

        // Out-of-range coordinates are ignored.
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            int i = (y * m_Width + x) * 4;
            m_Pixels[i] = ToByte(color.r);
            m_Pixels[i + 1] = ToByte(color.g);
            m_Pixels[i + 2] = ToByte(color.b);
            m_Pixels[i + 3] = HasAlpha ? ToByte(color.a) : (byte)255;
        }

        // Out-of-range coordinates are clamped.
        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return Color.clear;
            x = Math.Clamp(x, 0, m_Width - 1);
            y = Math.Clamp(y, 0, m_Height - 1);
            int i = (y * m_Width + x) * 4;
            return new Color(m_Pixels[i] / 255f, m_Pixels[i + 1] / 255f, m_Pixels[i + 2] / 255f, m_Pixels[i + 3] / 255f);
        }

        /// <summary>
        /// Empty in this stub because pixels live only in the managed array, unlike Unity, which
        /// uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        // The stand-in has no screen: the read area is white.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width, h = (int)source.height;
            for (int y = Math.Max(0, destY); y < Math.Min(m_Height, destY + h); y++)
                for (int x = Math.Max(0, destX); x < Math.Min(m_Width, destX + w); x++)
                    SetPixel(x, y, Color.white);
        }

        static byte ToByte(float v) => (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
    }

    public static class ImageConversion
    {
        // A real PNG: 8-bit RGB (RGB24) or RGBA, no interlace, zlib-compressed rows with filter 0.
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = tex.width, h = tex.height, bpp = tex.HasAlpha ? 4 : 3;
            byte[] pixels = tex.RawPixels;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * bpp];
                for (int y = h - 1; y >= 0; y--) // PNG rows go top to bottom
                {
                    for (int x = 0; x < w; x++)
                    {
                        int s = (y * w + x) * 4, d = 1 + x * bpp;
                        row[d] = pixels[s]; row[d + 1] = pixels[s + 1]; row[d + 2] = pixels[s + 2];
                        if (bpp == 4) row[d + 3] = pixels[s + 3];
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(0), w);
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), h);
            ihdr[8] = 8;
            ihdr[9] = (byte)(bpp == 4 ? 6 : 2);
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BinaryPrimitives.WriteInt32BigEndian(head, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head);
            s.Write(data);
            uint crc = Crc32(head.AsSpan(4, 4), 0xFFFFFFFFu);
            crc = Crc32(data, crc) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            BinaryPrimitives.WriteUInt32BigEndian(tail, crc);
            s.Write(tail);
        }

        static uint[] s_CrcTable;
        static uint Crc32(ReadOnlySpan<byte> bytes, uint crc)
        {
            if (s_CrcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_CrcTable = table;
            }
            foreach (var b in bytes) crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }
}
