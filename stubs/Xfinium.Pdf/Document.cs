// Stand-in for Xfinium.Pdf's document and pages (commercial, not served): a PDFsharp document whose pages
// are drawn through PdfPageGraphics; Save writes the PDF.
using PdfSharp.Drawing;
using Xfinium.Pdf.Graphics;

namespace Xfinium.Pdf
{
    public class PdfFixedDocument
    {
        private readonly PdfSharp.Pdf.PdfDocument _document = new PdfSharp.Pdf.PdfDocument();

        public PdfFixedDocument()
        {
            Pages = new PdfPageCollection(_document);
        }

        public PdfPageCollection Pages { get; }

        public void Save(Stream stream)
        {
            Pages.CloseGraphics();
            _document.Save(stream, false);
        }
    }

    public class PdfPageCollection
    {
        private readonly PdfSharp.Pdf.PdfDocument _document;
        private readonly List<PdfPage> _pages = new List<PdfPage>();

        internal PdfPageCollection(PdfSharp.Pdf.PdfDocument document)
        {
            _document = document;
        }

        public int Count => _pages.Count;

        public PdfPage Add()
        {
            var page = new PdfPage(_document.AddPage());
            _pages.Add(page);
            return page;
        }

        internal void CloseGraphics() => _pages.ForEach(p => p.CloseGraphics());
    }

    public class PdfPage
    {
        private readonly PdfSharp.Pdf.PdfPage _page;
        private XGraphics _graphics;

        internal PdfPage(PdfSharp.Pdf.PdfPage page)
        {
            _page = page;
        }

        public double Width { get => _page.Width.Point; set => _page.Width = XUnit.FromPoint(value); }

        public double Height { get => _page.Height.Point; set => _page.Height = XUnit.FromPoint(value); }

        public PdfPageGraphics Graphics => new PdfPageGraphics(_graphics ??= XGraphics.FromPdfPage(_page));

        internal void CloseGraphics()
        {
            _graphics?.Dispose();
            _graphics = null;
        }
    }
}
