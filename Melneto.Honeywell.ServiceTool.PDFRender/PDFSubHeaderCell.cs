/*
 * Draws a sub-header as the title in 13-point bold, indented like a section header's title but
 * with no red bar.
 */
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

sealed class PDFSubHeaderCell : PDFCell
{
    private readonly string _title;
	private readonly PdfStringAppearanceOptions titleStyle = new PdfStringAppearanceOptions() { Font = new PdfStandardFont(PdfStandardFontFace.TimesBold, 13) };

	internal PDFSubHeaderCell(string title, PDFDocument document) : base(document)
	{
		_title = title;
	}

	internal override void Draw()
    {
		// Checks for 41 points of room, but the page then advances by the 16-point title box plus
		// 12, which is 28.
		int _defaultCellHeight = 41;

		HandleNewElementOfHeight(_defaultCellHeight, document);

		// Indents by the same 2 + 8 points as PDFHeaderCell, so sub-header titles line up with
		// header titles.
		int curX = document.CurrentPage.Frame.X + 2 + defaultLinesMargin;

		PdfStringLayoutOptions slo2 = new PdfStringLayoutOptions();
		slo2.HorizontalAlign = PdfStringHorizontalAlign.Left;
		slo2.VerticalAlign = PdfStringVerticalAlign.Middle;
		slo2.X = curX;
		slo2.Y = topGuide + 7;
		slo2.Height = 16;
		slo2.Width = pageWidth - curX - defaultSideMargin;
		document.CurrentPage.Page.Graphics.DrawNullableString(_title, titleStyle, slo2);

		//Header - end
		document.CurrentPage.AddedElementOfHeight((int)slo2.Height + 12);
	}
}
