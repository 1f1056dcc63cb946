/*
 * Four parameter section kinds, each tagged with a Description string that differs from its member
 * name, such as Saved carrying SavedValue.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Attributes;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance
{
  public enum ParameterSectionType
  {
    [Description("CommissioningValue")]
    Commissioning,
    [Description("LastServiceValue")]
    LastService,
    [Description("DefaultValue")]
    Default,
    [Description("SavedValue")]
    Saved
  }
}
