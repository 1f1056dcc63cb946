/*
 * Draws a paragraph in 12-point Times across the content width. The box is sized to the padded
 * wrapped height, and a new page is started first if the text does not fit.
 */
using Xfinium.Pdf.Graphics;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

sealed class PDFTextCell : PDFCell
{
    private readonly string _text;
	private readonly PdfStringAppearanceOptions textStyle = new PdfStringAppearanceOptions() { Font = new PdfStandardFont(PdfStandardFontFace.TimesRoman, 12) };

	internal PDFTextCell(string text, PDFDocument document) : base(document)
    {
        _text = text;
    }

    internal override void Draw()
    {
        // 595 - 30 - 30 = 535 points, the same as the frame width.
        double _cellWidth = pageWidth - document.CurrentPage.Frame.X - defaultSideMargin;
        // The cast drops the fraction of the padded height, and this same value is both the box
        // height and the page advance.
        int _cellHeight = (int)HeightForStringInCell(_text, textStyle.Font, _cellWidth);

        HandleNewElementOfHeight(_cellHeight, document);

        PdfStringLayoutOptions slo = new PdfStringLayoutOptions();
		slo.HorizontalAlign = PdfStringHorizontalAlign.Left;
		slo.VerticalAlign = PdfStringVerticalAlign.Middle;
		slo.X = document.CurrentPage.Frame.X;
		slo.Y = topGuide;
		slo.Height = _cellHeight;
		slo.Width = _cellWidth;
		document.CurrentPage.Page.Graphics.DrawNullableString(_text, textStyle, slo);

        document.CurrentPage.AddedElementOfHeight((int)slo.Height);
    }
}
