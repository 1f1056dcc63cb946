/*
 * Public interface for building a report. Each Add call places its content below the previous one,
 * and Save writes the finished PDF to a stream.
 */
using System.Collections.Generic;

namespace Melneto.Honeywell.ServiceTool.PDFRender;

public interface IPDFDocument
{
    void AddHeader(string title);
    void AddSubHeader(string title);
    void AddText(string text);
    void AddGrid(List<PDFGridCellModel> elements);
    void AddTable(List<PDFTableCellModel> elements);
    public void AddCollection(List<PDFImageCollectionCellModel> elements);
    void Save(System.IO.Stream writeStream);
}
