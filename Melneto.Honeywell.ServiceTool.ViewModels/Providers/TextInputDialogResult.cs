/*
 * Dialog result types. TextInputDialogResult adds entered text to the inherited Ok flag and
 * numeric Value. The picker result's index is nullable, so it can stay unset. The password result
 * records whether a default was used.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Providers
{
    public class InputDialogResult
    {
        public bool Ok { get; set; }
        public double Value { get; set; }
    }

    public class TextInputDialogResult : InputDialogResult
    {
        public string Text { get; set; }
    }

    public class PickerInputDialogResult
    {
        public int? SelectedIndex { get; set; }
    }

    public class DatabasePasswordInputResult
    {
        public string Password { get; set; }
        public bool SkippedWithDefault { get; set; }
    }
}
