/*
 * Plain holder for two localization keys, one for the header title and one for the header detail.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.DHWCHCheck
{
    public class DHWCHCheckData
    {
        public string HeaderTitleLocalizedStringKey { get; set; }
        public string HeaderDetailLocalizedStringKey { get; set; }
    }
}
