/*
 * Cell model carrying only a title and adding nothing to BaseCellModel.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class FolderCellModel : BaseCellModel
    {
        public FolderCellModel(string title) : base(title)
        {
        }
    }
}
