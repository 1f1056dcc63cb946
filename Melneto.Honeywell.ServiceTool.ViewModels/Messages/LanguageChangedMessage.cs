using MvvmCross.Plugin.Messenger;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Messages
{
    /// <summary>
    /// Tells the open screens that the user interface language has changed
    /// </summary>
    public class LanguageChangedMessage : MvxMessage
    {
        /// <summary>
        /// The language name passed in is not kept in the message.
        /// </summary>
        public LanguageChangedMessage(object sender, string languageOrCultureName) : base(sender)
        {
        }
    }
}
