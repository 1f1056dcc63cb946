/*
 * Adds a DrawString variant that skips null, empty or whitespace-only text without drawing; every
 * cell draws its text through it.
 */
using Xfinium.Pdf.Graphics;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

static class PDFExtensions
{
    public static void DrawNullableString(this PdfPageGraphics graphics, string value, PdfStringAppearanceOptions sao, PdfStringLayoutOptions slo)
    {
        if (string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value))
            return;

        graphics.DrawString(value, sao, slo);
    }
}
