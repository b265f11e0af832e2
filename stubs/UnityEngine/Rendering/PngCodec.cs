// Stand-in part of UnityEngine.Texture2D/ImageConversion (Unity engine): PNG writing and reading (8-bit, non-interlaced).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Reads the PNG chunks, inflates the joined IDAT data, undoes each row's filter and fills rows
    /// bottom-first, so the first pixel returned is the image's bottom-left, the order Unity
    /// textures use.
    /// </summary>
    internal static class PngCodec
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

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

        private static uint ReadBE(byte[] b, int o)
        {
            return ((uint)b[o] << 24) | ((uint)b[o + 1] << 16) | ((uint)b[o + 2] << 8) | b[o + 3];
        }
    }
}
