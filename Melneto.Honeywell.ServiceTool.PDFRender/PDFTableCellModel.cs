/*
 * One table row, with Value1 in the wide left cell and Value2 in the narrow right one. Documents
 * are drawn right after the row when any of them has images or a comment; the two-argument
 * constructor leaves the list null.
 */
namespace Melneto.Honeywell.ServiceTool.PDFRender;

public class PDFTableCellModel
{
    public string Value1 { get; set; }
    public string Value2 { get; set; }
    public System.Collections.Generic.List<PDFImageCollectionCellModel> Documents { get; set; }

    public PDFTableCellModel(string value1, string value2)
    {
        Value1 = value1;
        Value2 = value2;
    }

    public PDFTableCellModel(string value1, string value2, System.Collections.Generic.List<PDFImageCollectionCellModel> documents)
    {
        Value1 = value1;
        Value2 = value2;
        Documents = documents;
    }
}
