using Xfinium.Pdf.Graphics;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

internal sealed class PDFConstants
{
    public const int pageWidth = 595; // стандартная ширина формата A4 для PDF
    public const int pageHeight = 842; //стандартная высота формата A4 для PDF

    /// <summary>
    /// Used as page side margins; 16 + 16 leaves 563 of the 595 points of width.
    /// </summary>
    public const int defaultLeftMargin = 16;  // отступ слева
    public const int defaultRightMargin = 16; // отступ справа

    public const int defaultLinesMargin = 8; //отступ между строками
}
