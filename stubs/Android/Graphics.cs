// Stand-in for Android.Graphics and Android.Graphics.Drawables: colours; bitmaps that keep their pixels, are
// written as real PNG files by Compress and read back by BitmapFactory; matrices for rotation and scaling;
// drawables that say what they show.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { argb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff); }
        public Color(byte r, byte g, byte b, byte a) : this((int)r, g, b, a) { }
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public int ToArgb() => argb;
        public static implicit operator int(Color color) => color.argb;
        public static Color Rgb(int r, int g, int b) => new Color(r, g, b);
        public static Color Argb(int a, int r, int g, int b) => new Color(r, g, b, a);
        public static Color ParseColor(string colorString) => new Color(ResourceTable.ParseColor(colorString));
        public static int GetRedComponent(int color) => (color >> 16) & 0xff;
        public static int GetGreenComponent(int color) => (color >> 8) & 0xff;
        public static int GetBlueComponent(int color) => color & 0xff;
        public static int GetAlphaComponent(int color) => (color >> 24) & 0xff;
        public static Color Transparent => new Color(0);
        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Gray => new Color(0x88, 0x88, 0x88);
        public static Color LightGray => new Color(0xcc, 0xcc, 0xcc);
        public static Color DarkGray => new Color(0x44, 0x44, 0x44);
        public static Color Red => new Color(255, 0, 0);
        public static Color Green => new Color(0, 255, 0);
        public static Color Blue => new Color(0, 0, 255);
        public static Color Yellow => new Color(255, 255, 0);
        public override bool Equals(object obj) => obj is Color c && c.argb == argb;
        public override int GetHashCode() => argb;
        public static bool operator ==(Color a, Color b) => a.argb == b.argb;
        public static bool operator !=(Color a, Color b) => a.argb != b.argb;
        public override string ToString() => "#" + argb.ToString("x8");
    }

    public class Point : Java.Lang.Object
    {
        public Point() { }
        public Point(int x, int y) { X = x; Y = y; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        FilterBitmap = 2,
        UnderlineText = 8,
        StrikeThruText = 16,
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get; } = new Typeface();
        public static Typeface DefaultBold { get; } = new Typeface();
    }

    public static class PorterDuff
    {
        public sealed class Mode : Java.Lang.Object
        {
            readonly string name;
            Mode(string name) { this.name = name; }
            public static Mode Multiply { get; } = new Mode("MULTIPLY");
            public static Mode SrcIn { get; } = new Mode("SRC_IN");
            public static Mode SrcAtop { get; } = new Mode("SRC_ATOP");
            public static Mode Screen { get; } = new Mode("SCREEN");
            public override string ToString() => name;
        }
    }

    /// <summary>An affine transform (rotation, scale, translation).</summary>
    public class Matrix : Java.Lang.Object
    {
        // x' = a x + b y + c ; y' = d x + e y + f
        internal double A = 1, B, C, D, E = 1, F;

        void Pre(double a, double b, double c, double d, double e, double f)
        {
            (A, B, C, D, E, F) = (A * a + B * d, A * b + B * e, A * c + B * f + C, D * a + E * d, D * b + E * e, D * c + E * f + F);
        }

        void Post(double a, double b, double c, double d, double e, double f)
        {
            (A, B, C, D, E, F) = (a * A + b * D, a * B + b * E, a * C + b * F + c, d * A + e * D, d * B + e * E, d * C + e * F + f);
        }

        static (double, double) CosSin(float degrees)
        {
            var r = degrees * Math.PI / 180;
            return (Math.Round(Math.Cos(r), 12), Math.Round(Math.Sin(r), 12));
        }

        public void Reset() { A = 1; B = 0; C = 0; D = 0; E = 1; F = 0; }
        public bool PreRotate(float degrees) { var (c, s) = CosSin(degrees); Pre(c, -s, 0, s, c, 0); return true; }
        public bool PostRotate(float degrees) { var (c, s) = CosSin(degrees); Post(c, -s, 0, s, c, 0); return true; }
        public void SetRotate(float degrees) { Reset(); PreRotate(degrees); }
        public bool PreScale(float sx, float sy) { Pre(sx, 0, 0, 0, sy, 0); return true; }
        public bool PostScale(float sx, float sy) { Post(sx, 0, 0, 0, sy, 0); return true; }
        public bool PreTranslate(float dx, float dy) { Pre(1, 0, dx, 0, 1, dy); return true; }
        public bool PostTranslate(float dx, float dy) { Post(1, 0, dx, 0, 1, dy); return true; }
        internal (double X, double Y) Map(double x, double y) => (A * x + B * y + C, D * x + E * y + F);
    }

    /// <summary>Pixels in memory, ARGB, row by row.</summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        internal readonly int[] Pixels;

        Bitmap(int width, int height) { Width = width; Height = height; Pixels = new int[width * height]; }

        public int Width { get; }
        public int Height { get; }
        /// <summary>
        /// Always four bytes a pixel, since every bitmap here keeps 32-bit ARGB whatever Config was
        /// asked for; on Android an Rgb565 bitmap takes two.
        /// </summary>
        public int ByteCount => Pixels.Length * 4;
        public bool IsRecycled { get; private set; }
        /// <summary>
        /// Only sets the flag and the pixels stay readable, whereas on Android reading or drawing a
        /// recycled bitmap throws.
        /// </summary>
        public void Recycle() => IsRecycled = true;
        public int GetPixel(int x, int y) => Pixels[y * Width + x];
        public void SetPixel(int x, int y, int color) => Pixels[y * Width + x] = color;
        public void EraseColor(int color) => Array.Fill(Pixels, color);

        public sealed class Config : Java.Lang.Object
        {
            Config() { }
            public static Config Argb8888 { get; } = new Config();
            public static Config Rgb565 { get; } = new Config();
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat() { }
            public static CompressFormat Png { get; } = new CompressFormat();
            public static CompressFormat Jpeg { get; } = new CompressFormat();
            public static CompressFormat Webp { get; } = new CompressFormat();
        }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0) throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            return new Bitmap(width, height);
        }

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height) => CreateBitmap(source, x, y, width, height, null, false);

        /// <summary>The part of the source, transformed by the matrix (nearest pixel).</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            // The filter argument is not used and pixels are always taken by nearest neighbour,
            // whereas Android smooths them when filter is true.
            m ??= new Matrix();
            var corners = new[] { m.Map(0, 0), m.Map(width, 0), m.Map(0, height), m.Map(width, height) };
            double minX = corners.Min(p => p.X), minY = corners.Min(p => p.Y);
            int w = Math.Max(1, (int)Math.Round(corners.Max(p => p.X) - minX));
            int h = Math.Max(1, (int)Math.Round(corners.Max(p => p.Y) - minY));
            double det = m.A * m.E - m.B * m.D;
            var result = new Bitmap(w, h);
            for (int dy = 0; dy < h; dy++)
                for (int dx = 0; dx < w; dx++)
                {
                    double px = dx + 0.5 + minX - m.C, py = dy + 0.5 + minY - m.F;
                    int sx = (int)Math.Floor((m.E * px - m.B * py) / det), sy = (int)Math.Floor((-m.D * px + m.A * py) / det);
                    // The region is not checked against the source size; Android throws
                    // IllegalArgumentException when x + width or y + height lies past it, while
                    // here reads may run into the next row or past the array.
                    if (sx >= 0 && sx < width && sy >= 0 && sy < height)
                        result.Pixels[dy * w + dx] = source.Pixels[(y + sy) * source.Width + x + sx];
                }
            return result;
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var m = new Matrix();
            m.PreScale((float)dstWidth / src.Width, (float)dstHeight / src.Height);
            var scaled = CreateBitmap(src, 0, 0, src.Width, src.Height, m, filter);
            return scaled.Width == dstWidth && scaled.Height == dstHeight ? scaled : Crop(scaled, dstWidth, dstHeight);
        }

        static Bitmap Crop(Bitmap b, int w, int h)
        {
            var r = new Bitmap(w, h);
            for (int y = 0; y < Math.Min(h, b.Height); y++)
                Array.Copy(b.Pixels, y * b.Width, r.Pixels, y * w, Math.Min(w, b.Width));
            return r;
        }

        /// <summary>Writes the bitmap as a PNG image (whatever the format asked for).</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // The quality argument is ignored as well; Android uses it for JPEG and WEBP.
            Png.Write(this, stream);
            return true;
        }

        internal static Bitmap FromPixels(int width, int height, int[] pixels)
        {
            var b = new Bitmap(width, height);
            Array.Copy(pixels, b.Pixels, pixels.Length);
            return b;
        }
    }

    public static class BitmapFactory
    {
        public sealed class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public Bitmap.Config InPreferredConfig { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
            public string OutMimeType { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts) => Decode(new MemoryStream(data, offset, length), opts);
        public static Bitmap DecodeStream(Stream stream) => Decode(stream, null);
        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName)) return null;
            using var stream = File.OpenRead(pathName);
            return Decode(stream, opts);
        }

        /// <summary>PNG images only; anything else gives null, as an undecodable image does on Android.</summary>
        static Bitmap Decode(Stream stream, Options opts)
        {
            // InPreferredConfig is not read, so every decoded bitmap holds 32-bit ARGB pixels.
            var bitmap = Png.Read(stream, opts?.InJustDecodeBounds == true, out int width, out int height);
            if (opts != null)
            {
                opts.OutWidth = width; opts.OutHeight = height; opts.OutMimeType = width > 0 ? "image/png" : null;
                // The sample size is used as given, so 3 on a 300-wide image gives 100 here;
                // Android rounds it down to a power of two first, so 2 and a width of 150.
                if (bitmap != null && opts.InSampleSize > 1)
                    bitmap = Bitmap.CreateScaledBitmap(bitmap, Math.Max(1, width / opts.InSampleSize), Math.Max(1, height / opts.InSampleSize), false);
            }
            return bitmap;
        }
    }

    /// <summary>PNG: writes 8-bit RGBA; reads 8-bit grey, grey+alpha, RGB, RGBA and palette images (no interlace).</summary>
    static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public static void Write(Bitmap bitmap, Stream output)
        {
            output.Write(Signature);
            var header = new byte[13];
            BigEndian(header, 0, bitmap.Width);
            BigEndian(header, 4, bitmap.Height);
            header[8] = 8; header[9] = 6;
            Chunk(output, "IHDR", header);
            var raw = new byte[bitmap.Height * (bitmap.Width * 4 + 1)];
            int i = 0;
            for (int y = 0; y < bitmap.Height; y++)
            {
                raw[i++] = 0;
                for (int x = 0; x < bitmap.Width; x++)
                {
                    int p = bitmap.Pixels[y * bitmap.Width + x];
                    raw[i++] = (byte)(p >> 16); raw[i++] = (byte)(p >> 8); raw[i++] = (byte)p; raw[i++] = (byte)(p >> 24);
                }
            }
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true)) z.Write(raw);
            Chunk(output, "IDAT", compressed.ToArray());
            Chunk(output, "IEND", new byte[0]);
        }

        public static Bitmap Read(Stream input, bool boundsOnly, out int width, out int height)
        {
            width = height = 0;
            var sig = new byte[8];
            if (input.Read(sig, 0, 8) != 8 || !sig.SequenceEqual(Signature)) return null;
            int depth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, alpha = null;
            var data = new MemoryStream();
            var lengthBytes = new byte[8];
            while (input.Read(lengthBytes, 0, 8) == 8)
            {
                int length = (lengthBytes[0] << 24) | (lengthBytes[1] << 16) | (lengthBytes[2] << 8) | lengthBytes[3];
                var type = System.Text.Encoding.ASCII.GetString(lengthBytes, 4, 4);
                var body = new byte[length];
                if (input.Read(body, 0, length) != length) return null;
                input.Read(new byte[4], 0, 4);
                if (type == "IHDR")
                {
                    width = (body[0] << 24) | (body[1] << 16) | (body[2] << 8) | body[3];
                    height = (body[4] << 24) | (body[5] << 16) | (body[6] << 8) | body[7];
                    depth = body[8]; colorType = body[9]; interlace = body[12];
                    if (boundsOnly) return null;
                }
                else if (type == "PLTE") palette = body;
                else if (type == "tRNS") alpha = body;
                else if (type == "IDAT") data.Write(body);
                else if (type == "IEND") break;
            }
            // 16-bit and interlaced PNGs, which Android decodes, give null here.
            if (depth != 8 || interlace != 0 || width <= 0 || height <= 0) return null;
            int channels = colorType switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
            if (channels == 0) return null;
            data.Position = 0;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionMode.Decompress)) z.CopyTo(raw);
            var bytes = raw.ToArray();
            int stride = width * channels;
            var prev = new byte[stride];
            var line = new byte[stride];
            var pixels = new int[width * height];
            for (int y = 0; y < height; y++)
            {
                int at = y * (stride + 1);
                if (at + stride >= bytes.Length + 1) return null;
                int filter = bytes[at];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? line[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int v = bytes[at + 1 + i];
                    line[i] = (byte)(filter switch
                    {
                        1 => v + a,
                        2 => v + b,
                        3 => v + ((a + b) >> 1),
                        4 => v + Paeth(a, b, c),
                        _ => v,
                    });
                }
                for (int x = 0; x < width; x++)
                {
                    int o = x * channels;
                    pixels[y * width + x] = colorType switch
                    {
                        0 => Argb(255, line[o], line[o], line[o]),
                        2 => Argb(255, line[o], line[o + 1], line[o + 2]),
                        3 => Argb(alpha != null && line[o] < alpha.Length ? alpha[line[o]] : 255, palette[line[o] * 3], palette[line[o] * 3 + 1], palette[line[o] * 3 + 2]),
                        4 => Argb(line[o + 1], line[o], line[o], line[o]),
                        _ => Argb(line[o + 3], line[o], line[o + 1], line[o + 2]),
                    };
                }
                (prev, line) = (line, prev);
            }
            return Bitmap.FromPixels(width, height, pixels);
        }

        static int Argb(int a, int r, int g, int b) => a << 24 | r << 16 | g << 8 | b;

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static void BigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24); buffer[offset + 1] = (byte)(value >> 16); buffer[offset + 2] = (byte)(value >> 8); buffer[offset + 3] = (byte)value;
        }

        static void Chunk(Stream output, string type, byte[] body)
        {
            var head = new byte[8];
            BigEndian(head, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            output.Write(head);
            output.Write(body);
            var crc = new byte[4];
            BigEndian(crc, 0, (int)Crc(head.Skip(4).Concat(body)));
            output.Write(crc);
        }

        static uint Crc(System.Collections.Generic.IEnumerable<byte> bytes)
        {
            uint c = 0xffffffff;
            foreach (var b in bytes)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xffffffff;
        }
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>Something a view shows; a drawable from the app's resources says its name ("@drawable/x").</summary>
    public class Drawable : Java.Lang.Object
    {
        string source;
        public Color? ColorFilter { get; private set; }
        public PorterDuff.Mode ColorFilterMode { get; private set; }
        public virtual void SetColorFilter(Color color, PorterDuff.Mode mode) { ColorFilter = color; ColorFilterMode = mode; }
        public void ClearColorFilter() { ColorFilter = null; ColorFilterMode = null; }
        /// <summary>
        /// Drawables made from image resources report -1 here; on Android they report the image's
        /// size.
        /// </summary>
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;

        internal static Drawable FromResource(int id)
        {
            var name = ResourceTable.Name(id) ?? throw new Resources.NotFoundException(id);
            if (name.Type == "color")
                return new ColorDrawable(new Color(ResourceTable.GetColor(id))) { source = name.ToString() };
            return new Drawable { source = name.ToString() };
        }

        /// <summary>From an attribute value: "@drawable/x", "@color/x" or "#rrggbb".</summary>
        internal static Drawable FromValue(string value)
        {
            if (value.StartsWith("#")) return new ColorDrawable(Color.ParseColor(value));
            int id = ResourceTable.ParseReference(value);
            return id == 0 ? null : FromResource(id);
        }

        public override string ToString() => source ?? base.ToString();
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
        public override string ToString() => base.ToString() is string s && s.StartsWith("@") ? s : Color.ToString();
    }

    public class BitmapDrawable : Drawable
    {
        /// <summary>
        /// The resources argument is not used, so no density scaling applies and the intrinsic size
        /// is the bitmap's pixel size.
        /// </summary>
        public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        public override int IntrinsicWidth => Bitmap.Width;
        public override int IntrinsicHeight => Bitmap.Height;
        public override string ToString() => $"bitmap {Bitmap.Width}x{Bitmap.Height}";
    }
}
