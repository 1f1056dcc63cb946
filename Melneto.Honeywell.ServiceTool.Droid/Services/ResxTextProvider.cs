using Melneto.Honeywell.ServiceTool.Localization;
using MvvmCross.Localization;

namespace Droid.Services
{
    /// <summary>
    /// The texts of the view models' language binders: the resx entry "{type}.{name}"
    /// </summary>
    public class ResxTextProvider : IMvxTextProvider
    {
        public string GetText(string namespaceKey, string typeKey, string name)
        {
            // The namespace key is not used. For the type key "Main" and the name "Title", the
            // entry looked up is "Main.Title".
            return LocalizedStrings.GetString($"{typeKey}.{name}");
        }
    }
}
