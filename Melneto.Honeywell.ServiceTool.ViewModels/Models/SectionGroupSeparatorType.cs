/*
 * Three separator positions, each with a longer alias sharing the same value, such as Begin and
 * FromBeginOfSection.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public enum SectionGroupSeparatorType
    {
        Begin,
        Middle,
        End,
        FromBeginOfSection = Begin,
        MiddleBetweenSection = Middle,
        ToEndOfSection = End
    }
}
