// Stand-in for Android.Graphics (+ .Drawables): colours, and bitmaps that really decode, scale and
// encode (with SkiaSharp).
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public Color(int argb)
        {
            A = (byte)((argb >> 24) & 0xff);
            R = (byte)((argb >> 16) & 0xff);
            G = (byte)((argb >> 8) & 0xff);
            B = (byte)(argb & 0xff);
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public int ToArgb() => (A << 24) | (R << 16) | (G << 8) | B;

        public static Color Transparent => new Color(0, 0, 0, 0);

        public static implicit operator int(Color c) => c.ToArgb();
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class LightingColorFilter : ColorFilter
    {
        public LightingColorFilter(int mul, int add)
        {
            Mul = mul;
            Add = add;
        }

        public int Mul { get; }
        public int Add { get; }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; }
        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }
        public float Width => Right - Left;
        public float Height => Bottom - Top;
    }

    public class Matrix : Java.Lang.Object
    {
        public float ScaleX { get; private set; } = 1;
        public float ScaleY { get; private set; } = 1;

        public sealed class ScaleToFit : Java.Lang.Object
        {
            ScaleToFit()
            {
            }

            public static ScaleToFit Fill { get; } = new ScaleToFit();
            public static ScaleToFit Center { get; } = new ScaleToFit();
        }

        /// <summary>Scales src into dst; Center keeps the aspect ratio.</summary>
        public bool SetRectToRect(RectF src, RectF dst, ScaleToFit stf)
        {
            if (src.Width <= 0 || src.Height <= 0)
                return false;
            float sx = dst.Width / src.Width;
            float sy = dst.Height / src.Height;
            // Only the two scale factors are kept: with Center, Android also translates so that
            // the scaled source sits centred in dst.
            if (stf == ScaleToFit.Center)
                sx = sy = Math.Min(sx, sy);
            ScaleX = sx;
            ScaleY = sy;
            return true;
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        SKBitmap bitmap;

        internal Bitmap(SKBitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public int Width => bitmap.Width;

        public int Height => bitmap.Height;

        public sealed class CompressFormat : Java.Lang.Object
        {
            CompressFormat(SKEncodedImageFormat format)
            {
                Format = format;
            }

            internal SKEncodedImageFormat Format { get; }

            public static CompressFormat Png { get; } = new CompressFormat(SKEncodedImageFormat.Png);
            public static CompressFormat Jpeg { get; } = new CompressFormat(SKEncodedImageFormat.Jpeg);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var data = bitmap.Encode(format.Format, format == CompressFormat.Png ? 100 : quality))
            {
                if (data == null)
                    return false;
                data.SaveTo(stream);
                return true;
            }
        }

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            // Only the matrix's scale is applied, where Android also applies any rotation, skew or
            // translation it holds.
            int w = Math.Max(1, (int)Math.Round(width * (m?.ScaleX ?? 1)));
            int h = Math.Max(1, (int)Math.Round(height * (m?.ScaleY ?? 1)));
            using (var part = new SKBitmap(width, height))
            {
                source.bitmap.ExtractSubset(part, new SKRectI(x, y, x + width, y + height));
                return new Bitmap(part.Resize(new SKImageInfo(w, h), filter ? SKFilterQuality.Medium : SKFilterQuality.None));
            }
        }

        /// <summary>
        /// Does nothing, so the bitmap stays usable, where Android frees its pixels and later
        /// drawing fails.
        /// </summary>
        public void Recycle()
        {
        }
    }

    public static class BitmapFactory
    {
        /// <summary>The decoded image, or null when the stream holds none.</summary>
        public static Bitmap DecodeStream(Stream stream)
        {
            // Read through to the end, as Android does, leaving the stream open for the caller.
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            bytes.Position = 0;
            var decoded = SKBitmap.Decode(bytes);
            return decoded == null ? null : new Bitmap(decoded);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public ColorFilter ColorFilter { get; private set; }

        public virtual int Alpha { get; set; } = 255;

        public Drawable Mutate() => this;

        public void SetColorFilter(ColorFilter filter) => ColorFilter = filter;
    }

    public class GradientDrawable : Drawable
    {
        public int Color { get; private set; }

        public void SetColor(int argb) => Color = argb;
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(string file)
        {
            // The path is only stored, where Android decodes the file into a bitmap.
            File = file;
        }

        public string File { get; }
    }
}
