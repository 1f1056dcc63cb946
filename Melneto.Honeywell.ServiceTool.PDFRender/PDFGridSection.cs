/*
 * Draws title and text pairs as a grid of three columns per row, each row a fixed 44 points high.
 * Each row checks for page space before drawing and advances the page once afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Xfinium.Pdf.Graphics;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

sealed class PDFGridSection : PDFCell
{
    private readonly List<PDFGridCellModel> _cells;
	private readonly PdfStringAppearanceOptions cellTitleStyle = new PdfStringAppearanceOptions() { Font = new PdfStandardFont(PdfStandardFontFace.TimesBold, 10) };
	private readonly PdfStringAppearanceOptions cellTextStyle = new PdfStringAppearanceOptions() { Font = new PdfStandardFont(PdfStandardFontFace.TimesRoman, 12) };

	internal PDFGridSection(List<PDFGridCellModel> cells, PDFDocument document) : base(document)
    {
        _cells = cells;
    }

    internal override void Draw()
    {
        // Splits the cells into chunks of three, so seven cells give rows of 3, 3 and 1.
        var splittedLists = PDFHelpers.SplitList(_cells, 3).ToList();

        int _defaultCellHeight = 44;
        // Three 178-point columns span 534 of the 535-point content width.
        int _defaultCellWidth = 178;

        foreach (var cells in splittedLists)
        {
            HandleNewElementOfHeight(_defaultCellHeight, document);
            int _currentX = document.CurrentPage.Frame.X;

            foreach (var cell in cells)
            {
                PdfStringLayoutOptions slo = new PdfStringLayoutOptions();

                slo = new PdfStringLayoutOptions();
				slo.HorizontalAlign = PdfStringHorizontalAlign.Left;
				slo.VerticalAlign = PdfStringVerticalAlign.Middle;
				slo.X = _currentX;
				slo.Y = topGuide;
				slo.Height = 13;
				slo.Width = _defaultCellWidth;
				document.CurrentPage.Page.Graphics.DrawNullableString(cell.Title, cellTitleStyle, slo);

				slo.HorizontalAlign = PdfStringHorizontalAlign.Left;
				slo.VerticalAlign = PdfStringVerticalAlign.Top;
				slo.X = _currentX;
				// The text box starts 1 point below the 13-point title box, so 13 + 1 + 30 fills
				// the 44-point row exactly.
				slo.Y = slo.Y + slo.Height + 1;
				slo.Height = 30;
				slo.Width = _defaultCellWidth;
				document.CurrentPage.Page.Graphics.DrawNullableString(cell.Text, cellTextStyle, slo);

                _currentX += _defaultCellWidth;
            }

            // Advances once per row, not per cell, because all cells in a row share the same
            // topGuide.
            document.CurrentPage.AddedElementOfHeight(_defaultCellHeight);
        }
    }
}
