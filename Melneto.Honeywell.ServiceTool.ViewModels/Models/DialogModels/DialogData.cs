/*
 * Plain holder for the localization keys of a dialog's header title and dialog title.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.DialogModels
{
    public class DialogData
    {
        public string HeaderTitleLocalizedStringKey { get; set; }
        public string DialogTitleLocalizedStringKey { get; set; }
    }
}
