// Stand-in for the animated GIF encoder library the program uses (not in the repo): writes GIF89a
// files frame by frame. Frames are mapped to a fixed 256-colour palette (a 6x7x6 colour cube plus
// greys) and LZW-compressed.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Gif.Components
{
    public class AnimatedGifEncoder
    {
        private Stream output;
        private int delay;
        private int repeat = -1;
        private bool firstFrame = true;
        private int width, height;
        private static readonly byte[] palette = BuildPalette();
        private readonly System.Collections.Generic.Dictionary<int, byte> nearest = new System.Collections.Generic.Dictionary<int, byte>();

        /// <summary>Creates the file; false when it cannot be created.</summary>
        public bool Start(string file)
        {
            try
            {
                output = new FileStream(file, FileMode.Create, FileAccess.Write);
                WriteString("GIF89a");
                firstFrame = true;
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>Frames per second; sets the delay between frames.</summary>
        public void SetFrameRate(float fps)
        {
            if (fps > 0)
                delay = (int)Math.Round(100f / fps);
        }

        /// <summary>0 repeats for ever, -1 plays once.</summary>
        public void SetRepeat(int count)
        {
            // Any count is stored here, negatives included; the library's SetRepeat ignores
            // negative counts, so there a loop count once set cannot be turned back to play once.
            repeat = count;
        }

        public bool AddFrame(Image image)
        {
            if (output == null || image == null)
                return false;
            if (firstFrame)
            {
                width = image.Width;
                height = image.Height;
                WriteScreen();
                if (repeat >= 0)
                    WriteLoop();
                firstFrame = false;
            }
            // Every frame is mapped here to one fixed palette, written once as the global colour
            // table, and the image descriptor below sets no local table. The library instead
            // builds an adaptive palette for each frame with its NeuQuant quantizer and gives
            // frames after the first a local colour table of their own.
            byte[] indexes = Quantize(image);
            // Graphic control extension: delay in 1/100 s, no transparency.
            output.Write(new byte[] { 0x21, 0xF9, 4, 0 }, 0, 4);
            WriteShort(delay);
            output.Write(new byte[] { 0, 0 }, 0, 2);
            // Image descriptor: whole screen, global palette.
            output.WriteByte(0x2C);
            WriteShort(0);
            WriteShort(0);
            WriteShort(width);
            WriteShort(height);
            output.WriteByte(0);
            new LzwEncoder(indexes).Encode(output);
            return true;
        }

        /// <summary>Ends the file; false when nothing was started.</summary>
        public bool Finish()
        {
            if (output == null)
                return false;
            output.WriteByte(0x3B);
            output.Dispose();
            output = null;
            return true;
        }

        private void WriteScreen()
        {
            WriteShort(width);
            WriteShort(height);
            output.WriteByte(0xF7); // global palette of 256 entries
            output.WriteByte(0);
            output.WriteByte(0);
            output.Write(palette, 0, palette.Length);
        }

        private void WriteLoop()
        {
            output.Write(new byte[] { 0x21, 0xFF, 11 }, 0, 3);
            WriteString("NETSCAPE2.0");
            output.Write(new byte[] { 3, 1 }, 0, 2);
            WriteShort(repeat);
            output.WriteByte(0);
        }

        /// <summary>The palette index of every pixel, drawn at the size of the first frame.</summary>
        private byte[] Quantize(Image image)
        {
            using (var frame = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                using (Graphics g = Graphics.FromImage(frame))
                    g.DrawImage(image, 0, 0, width, height);
                var indexes = new byte[width * height];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color c = frame.GetPixel(x, y);
                        indexes[y * width + x] = IndexOf(c);
                    }
                }
                return indexes;
            }
        }

        /// <summary>The nearest palette colour (results are kept per colour).</summary>
        private byte IndexOf(Color c)
        {
            int rgb = c.ToArgb() & 0xFFFFFF;
            byte index;
            if (nearest.TryGetValue(rgb, out index))
                return index;
            int best = int.MaxValue;
            for (int i = 0; i < 256; i++)
            {
                int dr = c.R - palette[i * 3], dg = c.G - palette[i * 3 + 1], db = c.B - palette[i * 3 + 2];
                int d = dr * dr + dg * dg + db * db;
                if (d < best)
                {
                    best = d;
                    index = (byte)i;
                }
            }
            nearest[rgb] = index;
            return index;
        }

        private static byte[] BuildPalette()
        {
            var p = new byte[256 * 3];
            int i = 0;
            for (int r = 0; r < 6; r++)
                for (int g = 0; g < 7; g++)
                    for (int b = 0; b < 6; b++)
                    {
                        p[i++] = (byte)(r * 51);
                        p[i++] = (byte)(g * 255 / 6);
                        p[i++] = (byte)(b * 51);
                    }
            foreach (int grey in new[] { 38, 89, 140, 191 })
            {
                p[i++] = (byte)grey;
                p[i++] = (byte)grey;
                p[i++] = (byte)grey;
            }
            return p;
        }

        private void WriteShort(int value)
        {
            output.WriteByte((byte)(value & 0xFF));
            output.WriteByte((byte)((value >> 8) & 0xFF));
        }

        private void WriteString(string text)
        {
            foreach (char ch in text)
                output.WriteByte((byte)ch);
        }

        /// <summary>GIF's variable-length-code LZW with 8-bit pixels.</summary>
        private class LzwEncoder
        {
            private const int MaxBits = 12;
            private readonly byte[] pixels;
            private readonly byte[] block = new byte[255];
            private int blockLength;
            private int bitBuffer, bitCount;
            private Stream output;

            public LzwEncoder(byte[] pixels)
            {
                this.pixels = pixels;
            }

            public void Encode(Stream stream)
            {
                output = stream;
                const int minCodeSize = 8;
                int clear = 1 << minCodeSize, end = clear + 1;
                output.WriteByte(minCodeSize);
                var table = new System.Collections.Generic.Dictionary<int, int>();
                int codeSize = minCodeSize + 1, next = end + 1;
                WriteCode(clear, codeSize);
                int prefix = pixels.Length > 0 ? pixels[0] : 0;
                for (int i = 1; i < pixels.Length; i++)
                {
                    int key = (prefix << 8) | pixels[i];
                    int code;
                    if (table.TryGetValue(key, out code))
                    {
                        prefix = code;
                        continue;
                    }
                    WriteCode(prefix, codeSize);
                    if (next < (1 << MaxBits))
                    {
                        table[key] = next++;
                        if (next > (1 << codeSize) && codeSize < MaxBits)
                            codeSize++;
                    }
                    else
                    {
                        WriteCode(clear, codeSize);
                        table.Clear();
                        codeSize = minCodeSize + 1;
                        next = end + 1;
                    }
                    prefix = pixels[i];
                }
                WriteCode(prefix, codeSize);
                WriteCode(end, codeSize);
                if (bitCount > 0)
                    AddByte((byte)bitBuffer);
                FlushBlock();
                output.WriteByte(0);
            }

            private void WriteCode(int code, int size)
            {
                bitBuffer |= code << bitCount;
                bitCount += size;
                while (bitCount >= 8)
                {
                    AddByte((byte)(bitBuffer & 0xFF));
                    bitBuffer >>= 8;
                    bitCount -= 8;
                }
            }

            private void AddByte(byte value)
            {
                block[blockLength++] = value;
                if (blockLength == 255)
                    FlushBlock();
            }

            private void FlushBlock()
            {
                if (blockLength == 0)
                    return;
                output.WriteByte((byte)blockLength);
                output.Write(block, 0, blockLength);
                blockLength = 0;
            }
        }
    }
}
