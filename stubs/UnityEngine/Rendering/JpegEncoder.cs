// Stand-in part of UnityEngine.Texture2D/ImageConversion (Unity engine): a small baseline JPEG encoder (4:4:4, standard tables).
using System;
using System.IO;

namespace UnityEngine
{
    internal static class JpegEncoder
    {
        private static readonly byte[] ZigZag =
        {
            0, 1, 8, 16, 9, 2, 3, 10, 17, 24, 32, 25, 18, 11, 4, 5, 12, 19, 26, 33, 40, 48, 41, 34, 27, 20, 13, 6, 7, 14, 21, 28,
            35, 42, 49, 56, 57, 50, 43, 36, 29, 22, 15, 23, 30, 37, 44, 51, 58, 59, 52, 45, 38, 31, 39, 46, 53, 60, 61, 54, 47, 55, 62, 63,
        };

        private static readonly byte[] LumQ =
        {
            16, 11, 10, 16, 24, 40, 51, 61, 12, 12, 14, 19, 26, 58, 60, 55, 14, 13, 16, 24, 40, 57, 69, 56, 14, 17, 22, 29, 51, 87, 80, 62,
            18, 22, 37, 56, 68, 109, 103, 77, 24, 35, 55, 64, 81, 104, 113, 92, 49, 64, 78, 87, 103, 121, 120, 101, 72, 92, 95, 98, 112, 100, 103, 99,
        };

        private static readonly byte[] ChrQ =
        {
            17, 18, 24, 47, 99, 99, 99, 99, 18, 21, 26, 66, 99, 99, 99, 99, 24, 26, 56, 99, 99, 99, 99, 99, 47, 66, 99, 99, 99, 99, 99, 99,
            99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99, 99,
        };

        private static readonly byte[] DcLumBits = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
        private static readonly byte[] DcChrBits = { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
        private static readonly byte[] DcVals = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        private static readonly byte[] AcLumBits = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
        private static readonly byte[] AcLumVals =
        {
            0x01, 0x02, 0x03, 0x00, 0x04, 0x11, 0x05, 0x12, 0x21, 0x31, 0x41, 0x06, 0x13, 0x51, 0x61, 0x07,
            0x22, 0x71, 0x14, 0x32, 0x81, 0x91, 0xa1, 0x08, 0x23, 0x42, 0xb1, 0xc1, 0x15, 0x52, 0xd1, 0xf0,
            0x24, 0x33, 0x62, 0x72, 0x82, 0x09, 0x0a, 0x16, 0x17, 0x18, 0x19, 0x1a, 0x25, 0x26, 0x27, 0x28,
            0x29, 0x2a, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49,
            0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68, 0x69,
            0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x83, 0x84, 0x85, 0x86, 0x87, 0x88, 0x89,
            0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5, 0xa6, 0xa7,
            0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3, 0xc4, 0xc5,
            0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda, 0xe1, 0xe2,
            0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf1, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
            0xf9, 0xfa,
        };
        private static readonly byte[] AcChrBits = { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 };
        private static readonly byte[] AcChrVals =
        {
            0x00, 0x01, 0x02, 0x03, 0x11, 0x04, 0x05, 0x21, 0x31, 0x06, 0x12, 0x41, 0x51, 0x07, 0x61, 0x71,
            0x13, 0x22, 0x32, 0x81, 0x08, 0x14, 0x42, 0x91, 0xa1, 0xb1, 0xc1, 0x09, 0x23, 0x33, 0x52, 0xf0,
            0x15, 0x62, 0x72, 0xd1, 0x0a, 0x16, 0x24, 0x34, 0xe1, 0x25, 0xf1, 0x17, 0x18, 0x19, 0x1a, 0x26,
            0x27, 0x28, 0x29, 0x2a, 0x35, 0x36, 0x37, 0x38, 0x39, 0x3a, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48,
            0x49, 0x4a, 0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5a, 0x63, 0x64, 0x65, 0x66, 0x67, 0x68,
            0x69, 0x6a, 0x73, 0x74, 0x75, 0x76, 0x77, 0x78, 0x79, 0x7a, 0x82, 0x83, 0x84, 0x85, 0x86, 0x87,
            0x88, 0x89, 0x8a, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9a, 0xa2, 0xa3, 0xa4, 0xa5,
            0xa6, 0xa7, 0xa8, 0xa9, 0xaa, 0xb2, 0xb3, 0xb4, 0xb5, 0xb6, 0xb7, 0xb8, 0xb9, 0xba, 0xc2, 0xc3,
            0xc4, 0xc5, 0xc6, 0xc7, 0xc8, 0xc9, 0xca, 0xd2, 0xd3, 0xd4, 0xd5, 0xd6, 0xd7, 0xd8, 0xd9, 0xda,
            0xe2, 0xe3, 0xe4, 0xe5, 0xe6, 0xe7, 0xe8, 0xe9, 0xea, 0xf2, 0xf3, 0xf4, 0xf5, 0xf6, 0xf7, 0xf8,
            0xf9, 0xfa,
        };

        private static double[,] s_Cos;

        // Pixels have row 0 at the bottom; JPEG rows run from the top.
        public static byte[] Encode(Color32[] pixels, int width, int height, int quality)
        {
            quality = quality < 1 ? 1 : (quality > 100 ? 100 : quality);
            int scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
            var qt = new[] { Scale(LumQ, scale), Scale(ChrQ, scale) };
            var dc = new[] { Codes(DcLumBits, DcVals), Codes(DcChrBits, DcVals) };
            var ac = new[] { Codes(AcLumBits, AcLumVals), Codes(AcChrBits, AcChrVals) };
            if (s_Cos == null)
            {
                var c = new double[8, 8];
                for (int x = 0; x < 8; x++)
                    for (int u = 0; u < 8; u++)
                        c[x, u] = Math.Cos((2 * x + 1) * u * Math.PI / 16) * (u == 0 ? Math.Sqrt(0.5) : 1.0);
                s_Cos = c;
            }

            var s = new MemoryStream();
            s.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0, 16, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 }, 0, 20);
            for (int t = 0; t < 2; t++)
            {
                Marker(s, 0xDB, 67);
                s.WriteByte((byte)t);
                for (int k = 0; k < 64; k++) s.WriteByte(qt[t][ZigZag[k]]);
            }
            Marker(s, 0xC0, 17);
            s.Write(new byte[] { 8, (byte)(height >> 8), (byte)height, (byte)(width >> 8), (byte)width, 3, 1, 0x11, 0, 2, 0x11, 1, 3, 0x11, 1 }, 0, 15);
            Table(s, 0x00, DcLumBits, DcVals);
            Table(s, 0x10, AcLumBits, AcLumVals);
            Table(s, 0x01, DcChrBits, DcVals);
            Table(s, 0x11, AcChrBits, AcChrVals);
            Marker(s, 0xDA, 12);
            s.Write(new byte[] { 3, 1, 0x00, 2, 0x11, 3, 0x11, 0, 63, 0 }, 0, 10);

            var bits = new BitWriter(s);
            var prev = new int[3];
            var block = new double[3][];
            for (int i = 0; i < 3; i++) block[i] = new double[64];
            for (int by = 0; by < height; by += 8)
            {
                for (int bx = 0; bx < width; bx += 8)
                {
                    for (int j = 0; j < 8; j++)
                    {
                        int y = Math.Min(by + j, height - 1);
                        for (int i = 0; i < 8; i++)
                        {
                            int x = Math.Min(bx + i, width - 1);
                            Color32 p = pixels[(height - 1 - y) * width + x];
                            block[0][j * 8 + i] = 0.299 * p.r + 0.587 * p.g + 0.114 * p.b - 128;
                            block[1][j * 8 + i] = -0.168736 * p.r - 0.331264 * p.g + 0.5 * p.b;
                            block[2][j * 8 + i] = 0.5 * p.r - 0.418688 * p.g - 0.081312 * p.b;
                        }
                    }
                    for (int comp = 0; comp < 3; comp++)
                    {
                        int t = comp == 0 ? 0 : 1;
                        prev[comp] = Block(bits, block[comp], qt[t], dc[t], ac[t], prev[comp]);
                    }
                }
            }
            bits.Flush();
            s.WriteByte(0xFF);
            s.WriteByte(0xD9);
            return s.ToArray();
        }

        // Reads the frame size from a JPEG header; false when the data is no JPEG.
        public static bool ReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) return false;
            int pos = 2;
            while (pos + 9 < data.Length)
            {
                if (data[pos] != 0xFF) return false;
                int marker = data[pos + 1];
                int len = (data[pos + 2] << 8) | data[pos + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = (data[pos + 5] << 8) | data[pos + 6];
                    width = (data[pos + 7] << 8) | data[pos + 8];
                    return width > 0 && height > 0;
                }
                pos += 2 + len;
            }
            return false;
        }

        private static int Block(BitWriter bits, double[] f, byte[] q, int[][] dc, int[][] ac, int prevDc)
        {
            var coef = new int[64];
            for (int v = 0; v < 8; v++)
            {
                for (int u = 0; u < 8; u++)
                {
                    double sum = 0;
                    for (int y = 0; y < 8; y++)
                        for (int x = 0; x < 8; x++)
                            sum += f[y * 8 + x] * s_Cos[x, u] * s_Cos[y, v];
                    coef[v * 8 + u] = (int)Math.Round(sum / 4 / q[v * 8 + u]);
                }
            }
            int diff = coef[0] - prevDc;
            Emit(bits, dc, 0, diff);
            int run = 0;
            for (int k = 1; k < 64; k++)
            {
                int c = coef[ZigZag[k]];
                if (c == 0) { run++; continue; }
                while (run > 15) { bits.Write(ac[0][0xF0], ac[1][0xF0]); run -= 16; }
                Emit(bits, ac, run << 4, c);
                run = 0;
            }
            if (run > 0) bits.Write(ac[0][0], ac[1][0]);
            return coef[0];
        }

        private static void Emit(BitWriter bits, int[][] table, int symbolHigh, int value)
        {
            int a = Math.Abs(value), size = 0;
            while (a > 0) { size++; a >>= 1; }
            int sym = symbolHigh | size;
            bits.Write(table[0][sym], table[1][sym]);
            if (size > 0) bits.Write(value < 0 ? value + (1 << size) - 1 : value, size);
        }

        // [0] = code, [1] = length, indexed by symbol.
        private static int[][] Codes(byte[] counts, byte[] vals)
        {
            var code = new int[256];
            var len = new int[256];
            int c = 0, k = 0;
            for (int l = 1; l <= 16; l++)
            {
                for (int i = 0; i < counts[l - 1]; i++)
                {
                    code[vals[k]] = c++;
                    len[vals[k++]] = l;
                }
                c <<= 1;
            }
            return new[] { code, len };
        }

        private static byte[] Scale(byte[] baseTable, int scale)
        {
            var r = new byte[64];
            for (int i = 0; i < 64; i++) r[i] = (byte)Math.Max(1, Math.Min(255, (baseTable[i] * scale + 50) / 100));
            return r;
        }

        private static void Marker(Stream s, int marker, int length)
        {
            s.WriteByte(0xFF);
            s.WriteByte((byte)marker);
            s.WriteByte((byte)(length >> 8));
            s.WriteByte((byte)length);
        }

        private static void Table(Stream s, int classAndId, byte[] counts, byte[] vals)
        {
            Marker(s, 0xC4, 3 + 16 + vals.Length);
            s.WriteByte((byte)classAndId);
            s.Write(counts, 0, 16);
            s.Write(vals, 0, vals.Length);
        }

        private sealed class BitWriter
        {
            private readonly Stream m_Stream;
            private int m_Buffer;
            private int m_Count;

            public BitWriter(Stream s) { m_Stream = s; }

            public void Write(int code, int length)
            {
                for (int i = length - 1; i >= 0; i--)
                {
                    m_Buffer = (m_Buffer << 1) | ((code >> i) & 1);
                    if (++m_Count == 8) Put();
                }
            }

            public void Flush()
            {
                while (m_Count != 0)
                {
                    m_Buffer = (m_Buffer << 1) | 1;
                    if (++m_Count == 8) Put();
                }
            }

            private void Put()
            {
                m_Stream.WriteByte((byte)m_Buffer);
                if ((byte)m_Buffer == 0xFF) m_Stream.WriteByte(0);
                m_Buffer = 0;
                m_Count = 0;
            }
        }
    }
}
