// Stand-in for Unity's Texture, Texture2D, TextureFormat, Sprite and AudioClip: sizes only, no pixels or sound.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        ETC2_RGBA8 = 47
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
            : this(width, height)
        {
        }

        // Takes the size of the PNG or JPEG in data; returns false (size kept) for anything else.
        public bool LoadImage(byte[] data)
        {
            return LoadImage(data, false);
        }

        /// <summary>
        /// markNonReadable is ignored here; in Unity, true drops the texture's CPU copy so it can
        /// no longer be read.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w;
            int h;
            if (!PngSize(data, out w, out h) && !JpegSize(data, out w, out h))
            {
                return false;
            }
            width = w;
            height = h;
            return true;
        }

        // A valid PNG of width x height, all pixels transparent.
        public byte[] EncodeToPNG()
        {
            int w = Math.Max(1, width);
            int h = Math.Max(1, height);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

            byte[] ihdr = new byte[13];
            WriteInt(ihdr, 0, w);
            WriteInt(ihdr, 4, h);
            ihdr[8] = 8;  // bit depth
            ihdr[9] = 6;  // RGBA
            WriteChunk(png, "IHDR", ihdr);

            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + 4 * w];  // filter byte 0, then transparent pixels
                for (int y = 0; y < h; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static bool PngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24 || d[0] != 0x89 || d[1] != 0x50 || d[2] != 0x4E || d[3] != 0x47
                || d[12] != 'I' || d[13] != 'H' || d[14] != 'D' || d[15] != 'R')
            {
                return false;
            }
            w = ReadInt(d, 16);
            h = ReadInt(d, 20);
            return w > 0 && h > 0;
        }

        static bool JpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
            {
                return false;
            }
            int i = 2;
            while (i + 9 < d.Length)
            {
                if (d[i] != 0xFF)
                {
                    return false;
                }
                byte marker = d[i + 1];
                if (marker == 0xFF)
                {
                    i++;
                    continue;
                }
                int length = (d[i + 2] << 8) | d[i + 3];
                bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (sof)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + length;
            }
            return false;
        }

        static int ReadInt(byte[] d, int at)
        {
            return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];
        }

        static void WriteInt(byte[] d, int at, int value)
        {
            d[at] = (byte)(value >> 24);
            d[at + 1] = (byte)(value >> 16);
            d[at + 2] = (byte)(value >> 8);
            d[at + 3] = (byte)value;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            WriteInt(head, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);

            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++)
            {
                crc = Crc(crc, head[i]);
            }
            foreach (byte b in data)
            {
                crc = Crc(crc, b);
            }
            byte[] tail = new byte[4];
            WriteInt(tail, 0, (int)(crc ^ 0xFFFFFFFF));
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint crc, byte b)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
            {
                crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return crc;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// rect and pivot are ignored and only the texture is kept, whereas a Unity Sprite keeps
        /// both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            return sprite;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        // As Unity's AudioClip.Create: how scenes make (silent) clips of a given length.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // channels and stream are ignored and stored nowhere, whereas a Unity AudioClip
            // reports its channel count and frequency.
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }
}
