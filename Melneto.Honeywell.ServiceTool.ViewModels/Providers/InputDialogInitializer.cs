/*
 * Settings for an input dialog: message, placeholder, title, button captions, initial text and
 * validation error text, plus a callback that takes the entered text and returns whether it is
 * acceptable.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Providers
{
    public class InputDialogInitializer
    {
        public string Message { get; set; }
        public string Placeholder { get; set; }
        public string Title { get; set; }
        public string OkButtonTitle { get; set; }
        public string CancelButtonTitle { get; set; }
        public string InitialText { get; set; }
        public string ValidationErrorMessage { get; set; }
        public Func<string, bool> IsValueValidCallback { get; set; }
    }
}
