/*
 * Wraps one PDF page with its header and footer and tracks its writable area. Frame stays fixed as
 * the content rectangle, while Bounds shrinks from the top as blocks are placed.
 */
using Xfinium.Pdf;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

sealed class PDFContainerPage
{
    public PdfPage Page { get; private set; }
    public PDFLocation Frame { get; private set; }
    public PDFLocation Bounds { get; private set; }
    public PDFPageHeader Header { get; set; }
    public PDFPageFooter Footer { get; set; }

    internal PDFContainerPage(PdfPage page, PDFPageHeader header, PDFPageFooter footer)
    {
        Page = page;
        Header = header;
        Footer = footer;

        // The arguments are x, y, height, width. Content spans y 79 to 772, which is where the
        // footer area begins. Frame and Bounds are separate instances, so moving Bounds never
        // moves Frame.
        Frame = new PDFLocation(30, 79, 693, 535);
        Bounds = new PDFLocation(30, 79, 693, 535);
    }

    /// <summary>
    /// Moves the top edge down and reduces the remaining height by the same amount, so
    /// Bounds.Bottom stays at 772.
    /// </summary>
    internal void AddedElementOfHeight(int height)
    {
        Bounds.Height -= height;
        Bounds.Y += height;
    }

    internal bool WillElementFit(int elementHeight)
    {
        return Bounds.Height >= elementHeight;
    }
}
