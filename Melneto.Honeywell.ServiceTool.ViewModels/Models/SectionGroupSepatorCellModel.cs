/*
 * Separator cell with no title, which passes null to the base, identified only by its
 * SectionGroupSeparatorType.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class SectionGroupSepatorCellModel : BaseCellModel
    {
        public SectionGroupSepatorCellModel(SectionGroupSeparatorType type)
            : base(null)
        {
            Type = type;
        }

        public SectionGroupSeparatorType Type { get; private set; }
    }
}
