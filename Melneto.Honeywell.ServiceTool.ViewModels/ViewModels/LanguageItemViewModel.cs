/*
 * Wraps one culture as a list item whose Title, and therefore ToString, is the culture's display
 * name, so controls that render items through ToString show that name.
 */
using System.Globalization;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class LanguageItemViewModel : ViewModelBase
    {
        public CultureInfo SelectedCulture { get; }

        public LanguageItemViewModel(CultureInfo selectedCulture)
        {
            SelectedCulture = selectedCulture;
            Title = SelectedCulture.DisplayName;
        }

        public override string ToString()
        {
            return Title;
        }
    }
}
