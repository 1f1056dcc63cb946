/*
 * Four list presentations: a page, a plain list, or language and country-code pickers.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.Types
{
  public enum DropDownListType
  {
    Page,
    DropDownList,
    LanguageTypePicker,
    CountryCodePicker
  }
}
