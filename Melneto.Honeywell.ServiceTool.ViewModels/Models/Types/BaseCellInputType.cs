/*
 * Deprecated input kinds; the Obsolete attribute flags every use and points to TextInputType.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.Types
{
	[Obsolete("Use TextInputType")]
  public enum BaseCellInputType
  {
    Text,
    Number,
    Disabled,
    Email,
    NewPagePicker,
    Picker
  }
}
