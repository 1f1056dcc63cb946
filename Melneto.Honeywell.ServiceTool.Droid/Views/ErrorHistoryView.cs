/*
 * The section fragment of ErrorHistoryViewModel, built entirely by the generic SectionView.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Droid.Views
{
    public class ErrorHistoryView : SectionView<ErrorHistoryViewModel>
    {
    }
}
