// Stand-in for Android's Android.Graphics members that the app calls. Nothing renders: pixels are blank.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Android.Graphics
{
    public struct Color
    {
        internal int Argb;
        /// <summary>
        /// Only hex forms parse, and alpha is always forced opaque; Android keeps #AARRGGBB alpha
        /// and accepts names such as red, which throw here.
        /// </summary>
        public static Color ParseColor(string colorString) =>
            new Color { Argb = unchecked((int)(0xFF000000 | uint.Parse(colorString.TrimStart('#'), NumberStyles.HexNumber))) };
        public override string ToString() => "#" + (Argb & 0xFFFFFF).ToString("X6");
    }

    public class Rect
    {
        public int Top { get; set; }
    }

    /// <summary>A bitmap has a size and blank pixels.</summary>
    public class Bitmap
    {
        public enum CompressFormat { Jpeg, Png, Webp }

        internal Bitmap(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
                throw new ArgumentException("x + width must be <= bitmap.width() and y + height must be <= bitmap.height()");
            // The new bitmap is blank; Android copies the source's pixels.
            return new Bitmap(width, height);
        }

        /// <summary>Writes the bitmap as a PNG (8-bit greyscale, white) whatever the format asked.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var w = new BinaryWriter(stream);
            w.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new MemoryStream();
            header.Write(BigEndian(Width)); header.Write(BigEndian(Height));
            header.Write(new byte[] { 8, 0, 0, 0, 0 });
            Chunk(w, "IHDR", header.ToArray());
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Fastest, true))
            {
                var row = new byte[Width + 1];
                Array.Fill(row, (byte)255, 1, Width);
                for (int i = 0; i < Height; i++) z.Write(row);
            }
            Chunk(w, "IDAT", data.ToArray());
            Chunk(w, "IEND", new byte[0]);
            w.Flush();
            return true;
        }

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(BinaryWriter w, string type, byte[] data)
        {
            var typed = new byte[data.Length + 4];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            data.CopyTo(typed, 4);
            uint crc = 0xFFFFFFFF;
            foreach (var b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            w.Write(BigEndian(data.Length));
            w.Write(typed);
            w.Write(BigEndian((int)~crc));
        }
    }

    public static class BitmapFactory
    {
        public class Options
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        /// <summary>Reads a PNG's size. With InJustDecodeBounds only the size is set and null
        /// returned; otherwise a bitmap of the size divided by InSampleSize. A file it can't read
        /// gives null and sizes of -1, as Android does.</summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            opts.OutWidth = opts.OutHeight = -1;
            byte[] head;
            try
            {
                using var f = File.OpenRead(pathName);
                head = new byte[24];
                // Only a PNG signature is accepted, so a JPEG or other image that Android decodes
                // gives null here.
                if (f.Read(head, 0, 24) < 24 || head[1] != 'P' || head[2] != 'N' || head[3] != 'G') return null;
            }
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
            opts.OutWidth = head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19];
            opts.OutHeight = head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23];
            if (opts.InJustDecodeBounds) return null;
            int sample = Math.Max(1, opts.InSampleSize);
            // Divides by any sample size, while Android rounds it down to a power of two.
            return new Bitmap(opts.OutWidth / sample, opts.OutHeight / sample);
        }
    }
}
