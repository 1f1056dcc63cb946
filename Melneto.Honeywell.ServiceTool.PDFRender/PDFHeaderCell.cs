/*
 * Draws a section header as a thin red bar at the left margin followed by the title in 16-point
 * bold.
 */
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

sealed class PDFHeaderCell : PDFCell
{
    private readonly string _title;
	private readonly PdfStringAppearanceOptions titleStyle = new PdfStringAppearanceOptions() { Font = new PdfStandardFont(PdfStandardFontFace.TimesBold, 16) };

	internal PDFHeaderCell(string title, PDFDocument document) : base(document)
	{
		_title = title;
	}

	internal override void Draw()
    {
		// Reserves 41 points for the page-break check. The page then advances by the 20-point
		// title box plus 14, which is 34.
		int _defaultCellHeight = 41;

		HandleNewElementOfHeight(_defaultCellHeight, document);

		//Borders
		PdfBrush orange = new PdfBrush(new PdfRgbColor(216, 15, 39));
		// A filled bar 2 wide and 20 tall, placed 7 points below topGuide so it lines up with the
		// title box.
		DrawBordering(document.CurrentPage.Page, document.CurrentPage.Frame.X, topGuide + 7, 2, 20, null, orange);

		// The title starts after the 2-point bar and an 8-point gap, at x 40 when the frame x is
		// 30.
		int curX = document.CurrentPage.Frame.X + 2 + defaultLinesMargin;

		PdfStringLayoutOptions slo2 = new PdfStringLayoutOptions();
		slo2.HorizontalAlign = PdfStringHorizontalAlign.Left;
		slo2.VerticalAlign = PdfStringVerticalAlign.Middle;
		slo2.X = curX;
		slo2.Y = topGuide + 7;
		slo2.Height = 20d;
		// The title box runs to 30 points from the right edge: 595 - 40 - 30 = 525.
		slo2.Width = pageWidth - curX - defaultSideMargin;
		document.CurrentPage.Page.Graphics.DrawNullableString(_title, titleStyle, slo2);

		//Header - end
		document.CurrentPage.AddedElementOfHeight((int)slo2.Height + 14);
	}
}
