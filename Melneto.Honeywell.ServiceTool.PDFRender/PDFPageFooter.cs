/*
 * Draws one page's footer when constructed: a light grey rule with the page number right-aligned
 * beneath it. It draws straight onto the given page and passes null to the base, so it uses no
 * page-break logic.
 */
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

sealed class PDFPageFooter : PDFCell
{
    private readonly int _pageNumber;
    private readonly PDFLocation _location;
	private readonly PdfPage _page;
	private readonly PdfStringAppearanceOptions headerStyle = new PdfStringAppearanceOptions() { Font = new PdfStandardFont(PdfStandardFontFace.TimesRoman, 12) };

	internal PDFPageFooter(int pageNumber, PdfPage page) : base(null)
	{
        // The footer area starts at y 772, exactly where the content Bounds end.
        _location = new PDFLocation(defaultSideMargin, 772, 70, pageWidth);
		_pageNumber = pageNumber;
        _page = page;
		Draw();
	}

	internal override void Draw()
    {
		//Line
		PdfBrush grey = new PdfBrush(new PdfRgbColor(234, 234, 234));
		// The rule sits 27 points into the footer, from x 30 across 595 - 60 = 535 points.
		DrawBordering(_page, defaultSideMargin, _location.Y + 27, _location.Width - 60, 1, null, grey);

		PdfStringLayoutOptions slo2 = new PdfStringLayoutOptions();
		slo2.HorizontalAlign = PdfStringHorizontalAlign.Right;
		slo2.VerticalAlign = PdfStringVerticalAlign.Middle;
		slo2.X = _location.X;
		slo2.Y = _location.Y + 38;
		slo2.Height = 12;
		// Uses the same 535-point span as the rule, so the number ends flush with the rule's right
		// end.
		slo2.Width = _location.Width - 60;
		_page.Graphics.DrawNullableString($"{_pageNumber}", headerStyle, slo2);
	}
}
