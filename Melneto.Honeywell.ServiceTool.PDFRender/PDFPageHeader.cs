/*
 * Draws one page's header when constructed: the embedded logo on the left, and beside it the
 * caption in bold with the date below, both right-aligned. It draws straight onto the given page,
 * passing null to the base, and reloads the logo bytes each time, so every page repeats the same
 * header.
 */
using Xfinium.Pdf;
using Xfinium.Pdf.Graphics;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

sealed class PDFPageHeader : PDFCell
{
	private const int imageWidth = 202;
	private const int imageHeight = 24;

	private readonly int _imageMargin;
	private readonly PDFLocation _location;
	private readonly PDFRenderAssetsLoader _loader;
	private readonly PdfPage _page;
	private readonly string _caption;
	private readonly string _date;
	private readonly PdfStringAppearanceOptions headerBoldStyle = new PdfStringAppearanceOptions() { Font = new PdfStandardFont(PdfStandardFontFace.TimesBold, 12) };
	private readonly PdfStringAppearanceOptions headerStyle = new PdfStringAppearanceOptions() { Font = new PdfStandardFont(PdfStandardFontFace.TimesRoman, 14) };

	internal PDFPageHeader(PDFRenderAssetsLoader loader, PdfPage page, string caption, string date) : base(null)
	{
		// The header band spans y 20 to 54, above the content area that starts at 79.
		_location = new PDFLocation(defaultSideMargin, 20, 34, pageHeight - 307);
		// Centres the 24-point logo vertically in the 34-point band: (34 - 24) / 2 = 5.
		_imageMargin = (_location.Height - imageHeight) / 2;

        _loader = loader;
        _page = page;
		_caption = caption;
		_date = date;

		Draw();
	}

	internal override void Draw()
    {
		//Image
		var imageBytes = _loader.GetFileData("img_logo.png");
		// The logo bytes come from an embedded resource, looked up by name in
		// PDFRenderAssetsLoader.
		var imageStream = new System.IO.MemoryStream(imageBytes);
		PdfPngImage pdfImage = new PdfPngImage(imageStream);
		_page.Graphics.DrawImage(pdfImage, _location.X, _location.Y + _imageMargin, imageWidth, imageHeight);

		//Text, part 1
		PdfStringLayoutOptions slo2 = new PdfStringLayoutOptions();
		slo2.HorizontalAlign = PdfStringHorizontalAlign.Right;
		slo2.VerticalAlign = PdfStringVerticalAlign.Middle;
		// The text column starts where the logo ends, at 30 + 202 = 232, and is 595 - 232 - 30 =
		// 333 points wide.
		slo2.X = _location.X + imageWidth;
		slo2.Y = _location.Y;
		slo2.Height = 13;
		slo2.Width = pageWidth - (_location.X + imageWidth) - defaultSideMargin;
		_page.Graphics.DrawNullableString(_caption, headerBoldStyle, slo2);

		//Text, part 2
		slo2.HorizontalAlign = PdfStringHorizontalAlign.Right;
		slo2.VerticalAlign = PdfStringVerticalAlign.Middle;
		slo2.X = _location.X + imageWidth;
		// The date box sits 2 points below the 13-point caption box, at y 35. It is 15 points
		// tall, so it ends at 50, inside the band.
		slo2.Y = slo2.Y + slo2.Height + 2;
		slo2.Height = 15;
		slo2.Width = pageWidth - (_location.X + imageWidth) - defaultSideMargin;
		_page.Graphics.DrawNullableString(_date, headerStyle, slo2);
	}
}
