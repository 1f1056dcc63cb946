/*
 * Cell model carrying only a title and adding nothing to BaseCellModel.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class EmptyCollectionCellModel : BaseCellModel
    {
        public EmptyCollectionCellModel(string title) : base(title)
        {
        }
    }
}
