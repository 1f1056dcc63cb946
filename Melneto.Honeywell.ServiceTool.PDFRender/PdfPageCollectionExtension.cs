/*
 * Adds an A4-sized page, draws its header and footer onto it at once, and returns the wrapper that
 * tracks its free space.
 */
using System;
using Xfinium.Pdf;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

static class PdfPageCollectionExtension
{
	internal static PDFContainerPage AddWithHeaderAndFooter(this PdfPageCollection collection, string caption, string date)
	{
		PdfPage page = collection.Add();
		page.Width = PDFConstants.pageWidth;
		page.Height = PDFConstants.pageHeight;

		PDFPageHeader header = new PDFPageHeader(new PDFRenderAssetsLoader(), page, caption, date);
		// After the page is added, the collection count is its 1-based number, so the first page
		// is numbered 1.
		PDFPageFooter footer = new PDFPageFooter(collection.Count, page);

		return new PDFContainerPage(page, header, footer);
	}
}
