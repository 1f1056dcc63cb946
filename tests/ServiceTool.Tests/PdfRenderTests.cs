/*
 * Renders a small report with a header, a two-cell grid and a 30-row table to memory, then reads
 * the PDF back to count its pages.
 */
using Melneto.Honeywell.ServiceTool.PDFRender;
using PdfSharp.Pdf.IO;
using Xunit;

namespace ServiceTool.Tests;

public class PdfRenderTests
{
    [Fact]
    public void TheRendererWritesAPdfThatBreaksOntoNewPages()
    {
        var document = PDFRender.Create("Report", "01.02.2026");
        document.AddHeader("Boiler");
        document.AddGrid(new List<PDFGridCellModel> { new() { Title = "Brand", Text = "Brand" }, new() { Title = "Type", Text = "Type" } });
        document.AddTable(Enumerable.Range(1, 30).Select(i => new PDFTableCellModel($"Parameter {i}", $"{i}")).ToList());

        using var pdf = new MemoryStream();
        document.Save(pdf);

        // The stream is rewound so the reader starts from its first byte.
        pdf.Position = 0;
        Assert.Equal(2, PdfReader.Open(pdf, PdfDocumentOpenMode.Import).PageCount);
    }
}
