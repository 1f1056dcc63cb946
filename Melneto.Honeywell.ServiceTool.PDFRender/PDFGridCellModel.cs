/*
 * One grid cell's bold title and text; a null part is left blank.
 */
namespace Melneto.Honeywell.ServiceTool.PDFRender;

public class PDFGridCellModel
{
    public string Title { get; set; }
    public string Text { get; set; }
}
