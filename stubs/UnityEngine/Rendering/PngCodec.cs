// Stand-in part of UnityEngine.Texture2D/ImageConversion (Unity engine): PNG writing and reading (8-bit, non-interlaced).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    internal static class PngCodec
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] s_CrcTable;

        // Pixels have row 0 at the bottom; PNG rows run from the top.
        public static byte[] Encode(Color32[] pixels, int width, int height, bool alpha)
        {
            int bpp = alpha ? 4 : 3;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * bpp];
                for (int y = height - 1; y >= 0; y--)
                {
                    row[0] = 0;
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        int o = 1 + x * bpp;
                        row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b;
                        if (alpha) row[o + 3] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }

            var png = new MemoryStream();
            png.Write(Signature, 0, Signature.Length);
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)width);
            WriteBE(ihdr, 4, (uint)height);
            ihdr[8] = 8;
            ihdr[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Returns null when the data is not a PNG this reader handles (8-bit grey, RGB, palette,
        // grey+alpha or RGBA, not interlaced).
        public static Color32[] Decode(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 8) return null;
            for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return null;
            int pos = 8, colorType = -1, depth = 0, interlace = 0;
            byte[] palette = null, trns = null;
            var idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int len = (int)ReadBE(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (len < 0 || start + len > data.Length) return null;
                if (type == "IHDR")
                {
                    width = (int)ReadBE(data, start);
                    height = (int)ReadBE(data, start + 4);
                    depth = data[start + 8];
                    colorType = data[start + 9];
                    interlace = data[start + 12];
                }
                else if (type == "PLTE") palette = Slice(data, start, len);
                else if (type == "tRNS") trns = Slice(data, start, len);
                else if (type == "IDAT") idat.Write(data, start, len);
                else if (type == "IEND") break;
                pos = start + len + 4;
            }
            int channels;
            switch (colorType)
            {
                case 0: channels = 1; break;
                case 2: channels = 3; break;
                case 3: channels = 1; break;
                case 4: channels = 2; break;
                case 6: channels = 4; break;
                default: return null;
            }
            if (depth != 8 || interlace != 0 || width <= 0 || height <= 0) return null;
            if (colorType == 3 && palette == null) return null;

            int stride = width * channels;
            var raw = new byte[(stride + 1) * height];
            idat.Position = 0;
            using (var z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int read = 0, n;
                while (read < raw.Length && (n = z.Read(raw, read, raw.Length - read)) > 0) read += n;
                if (read < raw.Length) return null;
            }

            var prev = new byte[stride];
            var cur = new byte[stride];
            var pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int filter = raw[y * (stride + 1)];
                Array.Copy(raw, y * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0;
                    int b = prev[i];
                    int c = i >= channels ? prev[i - channels] : 0;
                    int add;
                    switch (filter)
                    {
                        case 0: add = 0; break;
                        case 1: add = a; break;
                        case 2: add = b; break;
                        case 3: add = (a + b) >> 1; break;
                        case 4: add = Paeth(a, b, c); break;
                        default: return null;
                    }
                    cur[i] = (byte)(cur[i] + add);
                }
                int row = height - 1 - y;
                for (int x = 0; x < width; x++)
                {
                    int o = x * channels;
                    Color32 p;
                    switch (colorType)
                    {
                        case 0:
                            p = new Color32(cur[o], cur[o], cur[o], 255);
                            break;
                        case 2:
                            p = new Color32(cur[o], cur[o + 1], cur[o + 2], 255);
                            break;
                        case 3:
                            int k = cur[o] * 3;
                            p = k + 2 < palette.Length
                                ? new Color32(palette[k], palette[k + 1], palette[k + 2], trns != null && cur[o] < trns.Length ? trns[cur[o]] : (byte)255)
                                : new Color32(0, 0, 0, 255);
                            break;
                        case 4:
                            p = new Color32(cur[o], cur[o], cur[o], cur[o + 1]);
                            break;
                        default:
                            p = new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]);
                            break;
                    }
                    pixels[row * width + x] = p;
                }
                var t = prev; prev = cur; cur = t;
            }
            return pixels;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : (pb <= pc ? b : c);
        }

        private static byte[] Slice(byte[] data, int start, int len)
        {
            var r = new byte[len];
            Array.Copy(data, start, r, 0, len);
            return r;
        }

        private static void WriteChunk(Stream s, string type, byte[] body)
        {
            var head = new byte[8];
            WriteBE(head, 0, (uint)body.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc(head, 4, 4, 0xFFFFFFFFu);
            crc = Crc(body, 0, body.Length, crc) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            WriteBE(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        private static uint Crc(byte[] buf, int start, int len, uint crc)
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
            for (int i = start; i < start + len; i++) crc = s_CrcTable[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        private static void WriteBE(byte[] b, int o, uint v)
        {
            b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v;
        }

        private static uint ReadBE(byte[] b, int o)
        {
            return ((uint)b[o] << 24) | ((uint)b[o + 1] << 16) | ((uint)b[o + 2] << 8) | b[o + 3];
        }
    }
}
