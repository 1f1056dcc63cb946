// Stand-in for the Android host: Android.Graphics (+ .Drawables): no pixels are drawn; a bitmap is the encoded
// image it was decoded from, with the size read from its PNG or JPEG header (only the members the app (Melneto.Honeywell.ServiceTool.Droid) calls).
using Android.Content.Res;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        private readonly byte[] _data;

        internal Bitmap(byte[] data, int width, int height)
        {
            _data = data;
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        /// <summary>The scaled bitmap keeps the original image data: this host does not resample.</summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new(src._data, dstWidth, dstHeight);

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            // Format and quality are ignored: the bytes the bitmap was decoded from are written as
            // they are, where Android re-encodes the pixels.
            stream.Write(_data, 0, _data.Length);
            return true;
        }

        public void Recycle()
        {
        }

        public sealed class CompressFormat : Java.Lang.Object
        {
            private readonly string _name;

            private CompressFormat(string name)
            {
                _name = name;
            }

            public static CompressFormat Jpeg { get; } = new("JPEG");

            public override string ToString() => _name;
        }
    }

    public static class BitmapFactory
    {
        /// <summary>Null when the bytes are not a PNG or JPEG image, as Android answers for undecodable data.</summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var bytes = data.AsSpan(offset, length);
            if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == (byte)'P' && bytes[2] == (byte)'N' && bytes[3] == (byte)'G')
            {
                return new Bitmap(bytes.ToArray(), BigEndian(bytes, 16, 4), BigEndian(bytes, 20, 4));
            }

            // JPEG: walk the segments up to a start-of-frame marker (C0..CF except C4, C8, CC), which holds the size
            for (var i = 2; bytes.Length > 1 && bytes[0] == 0xFF && bytes[1] == 0xD8 && i + 9 < bytes.Length; i += 2 + BigEndian(bytes, i + 2, 2))
            {
                var marker = bytes[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    return new Bitmap(bytes.ToArray(), BigEndian(bytes, i + 7, 2), BigEndian(bytes, i + 5, 2));
                }
            }

            return null;
        }

        private static int BigEndian(Span<byte> bytes, int start, int count)
        {
            var value = 0;
            for (var i = start; i < start + count; i++)
            {
                value = (value << 8) | bytes[i];
            }

            return value;
        }

        /// <summary>The app's drawables are blank placeholders: an empty 1x1 bitmap.</summary>
        public static Bitmap DecodeResource(Resources res, int id) => new(Array.Empty<byte>(), 1, 1);
    }

    public class Canvas : Java.Lang.Object
    {
        /// <summary>
        /// Always 0 here; an Android canvas reports the width of its target.
        /// </summary>
        public int Width => 0;

        public void DrawPath(Path path, Paint paint)
        {
        }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
        }
    }

    /// <summary>No colour is drawn on this host.</summary>
    public readonly struct Color
    {
        public static Color Black => default;
        public static Color Gray => default;
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public bool AntiAlias { get; set; }
        public bool FilterBitmap { get; set; }
        public bool Dither { get; set; }

        public void SetStyle(Style style)
        {
        }

        public sealed class Style : Java.Lang.Object
        {
            public static Style Stroke { get; } = new();
        }
    }

    public class Path : Java.Lang.Object
    {
        public void MoveTo(float x, float y)
        {
        }

        public void LineTo(float x, float y)
        {
        }
    }

    public class PointF : Java.Lang.Object
    {
        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }
    }

    public class Point : Java.Lang.Object
    {
        public int X { get; set; }
        public int Y { get; set; }
    }

    public sealed class Rect : Java.Lang.Object
    {
        public int Left => 0;

        public int Height() => 0;
    }

    public class Typeface : Java.Lang.Object
    {
        /// <summary>Fonts are not loaded on this host (nothing is drawn).</summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path) => new();
    }

    public enum TypefaceStyle
    {
        Normal = 0
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public int IntrinsicHeight => -1;

        public void SetBounds(int left, int top, int right, int bottom)
        {
        }

        public Rect CopyBounds() => new();

        public void Draw(Canvas canvas)
        {
        }
    }

    public enum ShapeType
    {
        Rectangle = 0
    }

    public class GradientDrawable : Drawable
    {
        public void SetShape(ShapeType shape)
        {
        }

        public void SetSize(int width, int height)
        {
        }

        public void SetColor(int argb)
        {
        }
    }
}

namespace Android.Graphics.Pdf
{
    public sealed class PdfRenderer : Java.Lang.Object
    {
    }
}
