/*
 * Base class for the drawable blocks. It holds the owning document and the A4 layout constants,
 * and gives subclasses helpers for page breaks, borders and text height. A content block's Draw
 * usually checks space with HandleNewElementOfHeight, draws at topGuide, and then advances the
 * page's Bounds so the next block starts below it.
 */
using System;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.Text;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

abstract class PDFCell
{
    public PDFCell(PDFDocument document)
    {
        this.document = document;
    }

    /// <summary>
    /// The Y where the next block starts on the current page; it moves down each time a block
    /// reports its height through AddedElementOfHeight. It reads through document, so the page
    /// header and footer, which pass null, cannot use it.
    /// </summary>
    protected int topGuide
    {
        get
        {
            return document.CurrentPage.Bounds.Y;
        }
    }
    protected readonly PDFDocument document;
    protected const int pageWidth = 595;
    protected const int pageHeight = 842;
    protected const int defaultSideMargin = 30;
    protected const int defaultLinesMargin = 8;
    abstract internal void Draw();

    /// <summary>
    /// Fills the rectangle first if a brush is given, then strokes its four edges if a pen is
    /// given. Either one may be null to skip that part.
    /// </summary>
    protected void DrawBordering(Xfinium.Pdf.PdfPage page, double x, double y, double width, double height, PdfPen strokePen, PdfBrush fillBrush)
    {
        if (fillBrush != null)
        {
            page.Graphics.DrawRectangle(fillBrush, x, y, width, height);
        }

        if (strokePen != null)
        {
            page.Graphics.DrawLine(strokePen, x, y, x + width, y);
            page.Graphics.DrawLine(strokePen, x + width, y, x + width, y + height);
            page.Graphics.DrawLine(strokePen, x + width, y + height, x, y + height);
            page.Graphics.DrawLine(strokePen, x, y + height, x, y);
        }
    }

    protected void HandleNewElementOfHeight(int height, PDFDocument document)
    {
        if (!document.CurrentPage.WillElementFit(height))
        {
            document.AddNewPage();
        }
    }

    protected double HeightForStringInCell(string s, PdfFont font, double width)
    {
        var originalHeight = PdfTextEngine.GetStringHeight(s, font, width);
        var lineHeight = PdfTextEngine.GetStringHeight("a", font, width); //коэффициент 1 строки, "a" - случайное слово
        // Each wrapped line gets 4 points of padding, and lines are counted against the height of
        // a one-character string. For example, a measured 42 with a line height of 14 gives 3
        // lines, so 42 + 12 = 54.
        double lines = Math.Ceiling(originalHeight / lineHeight); // округление
        return originalHeight + 4 * lines; //+4
    }
}
