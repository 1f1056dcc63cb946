/*
 * The section fragment of CombustionCheckViewModel, built entirely by the generic SectionView.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;

namespace Droid.Views
{
    public class CombustionCheckView : SectionView<CombustionCheckViewModel>
    {
    }
}
