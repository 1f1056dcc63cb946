/*
 * Lays out raw image bytes two per row as 267-point squares, decoding each as PNG first and as
 * JPEG if that fails. Images that neither decoder accepts are skipped without leaving a gap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xfinium.Pdf.Graphics;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

sealed class PDFImageCollectionCell : PDFCell
{
    private readonly List<byte[]> _cells;

    internal PDFImageCollectionCell(List<byte[]> cells, PDFDocument document) : base(document)
    {
        _cells = cells;
    }

    internal override void Draw()
    {
        var splittedLists = PDFHelpers.SplitList(_cells, 2).ToList();

        // Two 267-point squares fill 534 of the 535-point content width, and the same value is
        // used as the row height.
        int _elementWidth = 267;

        foreach (var elements in splittedLists)
        {
            // A fresh page's 693 points of content height hold two of these rows.
            HandleNewElementOfHeight(_elementWidth, document);
            int currentPointX = document.CurrentPage.Frame.X;

            foreach (var element in elements)
            {
                var stream = new System.IO.MemoryStream(element);
                PdfImage pdfImage = null;

                try
                {
					pdfImage = new PdfPngImage(stream);
				}
                catch (Exception)
                {
					try
                    {
						// Rewinds the stream because the failed PNG attempt may have advanced it.
						stream.Seek(0, System.IO.SeekOrigin.Begin);
						pdfImage = new PdfJpegImage(stream);
					}
					catch (Exception)
					{
					}
				}

                if (pdfImage != null)
                {
					document.CurrentPage.Page.Graphics.DrawImage(pdfImage, currentPointX, topGuide, _elementWidth, _elementWidth);
					// X only moves after a successful draw, so an image that fails to decode
					// leaves no hole in the row.
					currentPointX += _elementWidth;
				}
            }

            // Advances by the full row height even if every image in the row failed to decode.
            document.CurrentPage.AddedElementOfHeight(_elementWidth);
        }
    }
}
