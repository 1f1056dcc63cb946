/*
 * Draws bordered two-column rows, giving two thirds of the content width to Value1 and the rest to
 * Value2. Each row is as tall as the larger measured text height plus 12 points, and moves to a
 * new page if it does not fit. Measuring Value1 can shorten it inside the model itself, so both
 * the drawn text and the caller's object then hold the truncated value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.Text;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

class PDFTableSection : PDFCell
{
	private readonly List<PDFTableCellModel> _cells;
	private readonly PdfStringAppearanceOptions cellTextStyle = new PdfStringAppearanceOptions() { Font = new PdfStandardFont(PdfStandardFontFace.TimesRoman, 12) };

	internal PDFTableSection(List<PDFTableCellModel> cells, PDFDocument document) : base(document)
	{
		_cells = cells;
	}

	internal override void Draw()
    {
		// With a Bounds.Width of 535, the left column is about 356.66 points and the right about
		// 178.34.
		double firstCellWidth = document.CurrentPage.Bounds.Width * 0.66666;
		double secondCellWidth = document.CurrentPage.Bounds.Width - firstCellWidth;

		foreach (var cell in _cells)
		{
			// Both columns are measured at their width minus 20, matching the 10 points of inner
			// padding on each side used when drawing.
			double firstCellHeigth = HeightForStringInCellWithWordWrap(cell, cellTextStyle.Font, firstCellWidth - 20);
			double secondCellHeigth = HeightForStringInCell(cell.Value2, cellTextStyle.Font, secondCellWidth - 20);
			// The cast truncates toward zero, so heights of 30.8 and 18.5 give 30.
			int _defaultCellHeight = (int)(new double[] { firstCellHeigth, secondCellHeigth }).Max();

			// The extra 12 points give 6 above and 6 below the text box, which starts at topGuide
			// + 6.
			HandleNewElementOfHeight(_defaultCellHeight + 12, document);

			var strokePen = new PdfPen(new PdfRgbColor(0, 0, 0), 1);
			DrawBordering(document.CurrentPage.Page, document.CurrentPage.Frame.X, topGuide, firstCellWidth, _defaultCellHeight + 12, strokePen, null);

			PdfStringLayoutOptions slo = new PdfStringLayoutOptions();
			slo.HorizontalAlign = PdfStringHorizontalAlign.Left;
			slo.VerticalAlign = PdfStringVerticalAlign.Middle;
			// Frame.X plus 1 for the border line plus 10 points of padding.
			slo.X = document.CurrentPage.Frame.X + 1 + 10;
			slo.Y = topGuide + 6;
			slo.Height = _defaultCellHeight;
			slo.Width = firstCellWidth - 20;
			document.CurrentPage.Page.Graphics.DrawNullableString(cell.Value1, cellTextStyle, slo);

			// The right cell's border starts on the left cell's right edge, so the two share that
			// line.
			DrawBordering(document.CurrentPage.Page, document.CurrentPage.Frame.X + firstCellWidth, topGuide, secondCellWidth, _defaultCellHeight + 12, strokePen, null);

			slo.HorizontalAlign = PdfStringHorizontalAlign.Left;
			slo.VerticalAlign = PdfStringVerticalAlign.Middle;
			slo.X = document.CurrentPage.Frame.X + firstCellWidth + 1 + 10;
			slo.Y = topGuide + 6;
			slo.Height = _defaultCellHeight;
			slo.Width = secondCellWidth - 20;
			document.CurrentPage.Page.Graphics.DrawNullableString(cell.Value2, cellTextStyle, slo);

			// Advances only after both cells are drawn, because they share one topGuide.
			document.CurrentPage.AddedElementOfHeight(_defaultCellHeight + 12);
		}
	}

	/// <summary>
	/// Measures Value1 the same way as HeightForStringInCell. When the text measures as one line
	/// but is wider than the column, it also cuts Value1 in the model and appends "...".
	/// </summary>
	protected double HeightForStringInCellWithWordWrap(PDFTableCellModel model, PdfFont font, double width)
	{
		var originalHeight = PdfTextEngine.GetStringHeight(model.Value1, font, width);
		var lineHeight = PdfTextEngine.GetStringHeight("a", font, width); //коэффициент 1 строки, "a" - случайное слово
		int lines = Convert.ToInt32(Math.Ceiling(originalHeight / lineHeight)); // округление

		if (lines == 1)
		{
			double textWidth = PdfTextEngine.MeasureString(model.Value1, font).Width;
			if (textWidth > width)
			{
				double xWidth = PdfTextEngine.MeasureString("X", font).Width;
				// The number of characters to drop is the overflow divided by the width of an X,
				// rounded up, plus 3 for the ellipsis. For example, 40 points over with a 9-point
				// X gives ceil(4.44) + 3 = 8.
				int count = Convert.ToInt32(Math.Ceiling((textWidth - width) / xWidth)) + 3;

				// Remove keeps the first Length - count characters; a count larger than the length
				// throws.
				model.Value1 = model.Value1.Remove(model.Value1.Length - count) + "...";
			}
		}

		return originalHeight + 4 * lines; //+4
	}
}
