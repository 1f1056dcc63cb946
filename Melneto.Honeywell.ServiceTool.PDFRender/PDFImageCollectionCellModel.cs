/*
 * One attachment, made of a comment and encoded image bytes. The image list starts empty, so
 * callers can add images without creating it.
 */
namespace Melneto.Honeywell.ServiceTool.PDFRender;

public class PDFImageCollectionCellModel
{
    public System.Collections.Generic.List<byte[]> Images { get; set; }
    public string Comment { get; set; }

    public PDFImageCollectionCellModel()
    {
        Images = new System.Collections.Generic.List<byte[]>();
    }
}
