/*
 * Subtitle cell model that only passes its title to BaseCellModel.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class DHWSubtitleCellModel : BaseCellModel
    {
        public DHWSubtitleCellModel(string title) : base(title)
        {
        }
    }
}
