using System;
using Melneto.Honeywell.ServiceTool.Localization;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Exceptions
{
    /// <summary>
    /// An error whose message is shown to the user as it is
    /// </summary>
    public class UIException : Exception
    {
        public UIException(string message) : base(message)
        {
        }

        public UIException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// The key is localized when the exception is created, so the message is in the language
        /// current at that moment.
        /// </summary>
        public static UIException CreateWithLocalizationKey(string key) => new UIException(LocalizedStrings.GetString(key));
    }
}
