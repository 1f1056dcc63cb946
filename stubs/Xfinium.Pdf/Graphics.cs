// Stand-in for Xfinium.Pdf's graphics (commercial, not served): colours, pens, brushes, fonts, images and
// text layout drawn with PDFsharp. Text is word-wrapped in the layout box; the fonts come from PDFsharp's package.
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using Xfinium.Pdf.Graphics.Text;

namespace Xfinium.Pdf.Graphics
{
    public abstract class PdfColor
    {
        internal abstract XColor Color { get; }
    }

    public class PdfRgbColor : PdfColor
    {
        private readonly byte _r, _g, _b;

        public PdfRgbColor(byte r, byte g, byte b)
        {
            _r = r;
            _g = g;
            _b = b;
        }

        internal override XColor Color => XColor.FromArgb(_r, _g, _b);
    }

    public class PdfPen
    {
        public PdfPen(PdfColor color, double width)
        {
            Pen = new XPen(color.Color, width);
        }

        internal XPen Pen { get; }
    }

    public class PdfBrush
    {
        public PdfBrush(PdfColor color)
        {
            Brush = new XSolidBrush(color.Color);
        }

        internal XBrush Brush { get; }
    }

    public enum PdfStandardFontFace
    {
        TimesRoman,
        TimesBold
    }

    public abstract class PdfFont
    {
        internal abstract XFont Font { get; }
    }

    public class PdfStandardFont : PdfFont
    {
        static PdfStandardFont()
        {
            GlobalFontSettings.FallbackFontResolver ??= new PackageFontResolver();
        }

        public PdfStandardFont(PdfStandardFontFace face, double size)
        {
            // Where "Times" cannot be resolved, the fallback resolver serves the Segoe WP faces
            // shipped with PDFsharp, unlike Xfinium, which writes the PDF standard Times fonts.
            Font = new XFont("Times", size, face == PdfStandardFontFace.TimesBold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
        }

        internal override XFont Font { get; }

        /// <summary>Serves the regular and bold faces that ship inside the PDFsharp package, so no system font is needed.</summary>
        private sealed class PackageFontResolver : IFontResolver
        {
            public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic) => new FontResolverInfo(bold ? "Bold" : "Regular");

            public byte[] GetFont(string faceName) => faceName == "Bold" ? PdfSharp.WPFonts.FontDataHelper.SegoeWPBold : PdfSharp.WPFonts.FontDataHelper.SegoeWP;
        }
    }

    public abstract class PdfImage
    {
        protected PdfImage(Stream stream, params byte[] signature)
        {
            var head = new byte[signature.Length];
            stream.ReadExactly(head);
            if (!head.AsSpan().SequenceEqual(signature))
            {
                throw new ArgumentException("The stream does not hold an image of this kind.");
            }

            stream.Seek(-head.Length, SeekOrigin.Current);
            Image = XImage.FromStream(stream);
        }

        internal XImage Image { get; }
    }

    public class PdfPngImage : PdfImage
    {
        public PdfPngImage(Stream stream) : base(stream, 0x89, 0x50, 0x4E, 0x47)
        {
        }
    }

    public class PdfJpegImage : PdfImage
    {
        public PdfJpegImage(Stream stream) : base(stream, 0xFF, 0xD8)
        {
        }
    }

    public enum PdfStringHorizontalAlign
    {
        Left,
        Right
    }

    public enum PdfStringVerticalAlign
    {
        Top,
        Middle
    }

    public class PdfStringAppearanceOptions
    {
        public PdfFont Font { get; set; }
    }

    public class PdfStringLayoutOptions
    {
        public PdfStringHorizontalAlign HorizontalAlign { get; set; }
        public PdfStringVerticalAlign VerticalAlign { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public class PdfPageGraphics
    {
        private readonly XGraphics _graphics;

        internal PdfPageGraphics(XGraphics graphics)
        {
            _graphics = graphics;
        }

        public void DrawImage(PdfImage image, double x, double y, double width, double height) => _graphics.DrawImage(image.Image, x, y, width, height);

        public void DrawRectangle(PdfBrush brush, double x, double y, double width, double height) => _graphics.DrawRectangle(brush.Brush, x, y, width, height);

        public void DrawLine(PdfPen pen, double x1, double y1, double x2, double y2) => _graphics.DrawLine(pen.Pen, x1, y1, x2, y2);

        public void DrawString(string text, PdfStringAppearanceOptions appearance, PdfStringLayoutOptions layout)
        {
            var font = appearance.Font.Font;
            var lineHeight = font.GetHeight();
            var lines = PdfTextEngine.WrapLines(text, font, layout.Width);
            var y = layout.VerticalAlign == PdfStringVerticalAlign.Middle ? layout.Y + (layout.Height - lines.Count * lineHeight) / 2 : layout.Y;
            var format = layout.HorizontalAlign == PdfStringHorizontalAlign.Right ? XStringFormats.TopRight : XStringFormats.TopLeft;
            foreach (var line in lines)
            {
                // Text is always drawn in black, unlike Xfinium, whose appearance options also
                // carry the brush used for the text.
                _graphics.DrawString(line, font, XBrushes.Black, new XRect(layout.X, y, layout.Width, lineHeight), format);
                y += lineHeight;
            }
        }
    }

    public readonly record struct PdfSize(double Width, double Height);
}

namespace Xfinium.Pdf.Graphics.Text
{
    public static class PdfTextEngine
    {
        private static readonly XGraphics Measure = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards);

        public static PdfSize MeasureString(string text, PdfFont font)
        {
            var size = Measure.MeasureString(text, font.Font);
            return new PdfSize(size.Width, size.Height);
        }

        public static double GetStringHeight(string text, PdfFont font, double width) => WrapLines(text, font.Font, width).Count * font.Font.GetHeight();

        /// <summary>Breaks the text into lines at spaces and line breaks so that each line fits the width (a longer single word keeps its own line).</summary>
        internal static List<string> WrapLines(string text, XFont font, double width)
        {
            var lines = new List<string>();
            foreach (var paragraph in (text ?? string.Empty).Replace("\r\n", "\n").Split('\n'))
            {
                var line = string.Empty;
                foreach (var word in paragraph.Split(' '))
                {
                    var candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && Measure.MeasureString(candidate, font).Width > width)
                    {
                        lines.Add(line);
                        candidate = word;
                    }

                    line = candidate;
                }

                lines.Add(line);
            }

            return lines;
        }
    }
}
