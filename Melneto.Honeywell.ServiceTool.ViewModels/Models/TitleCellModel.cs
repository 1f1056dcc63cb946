/*
 * Plain cell model holding only the title passed to BaseCellModel.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class TitleCellModel : BaseCellModel
    {
        public TitleCellModel(string title)
            : base(title)
        {
        }
    }
}
