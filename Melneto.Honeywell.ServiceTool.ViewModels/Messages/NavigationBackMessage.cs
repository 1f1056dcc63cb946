using MvvmCross.Plugin.Messenger;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Messages
{
    /// <summary>
    /// Hands the result of a screen back to the screen that opened it
    /// </summary>
    public class NavigationBackMessage<T> : MvxMessage
    {
        /// <summary>
        /// Data may be left out, in which case it is default(T).
        /// </summary>
        public NavigationBackMessage(object sender, T data = default) : base(sender)
        {
            Data = data;
        }

        public T Data { get; }
    }
}
