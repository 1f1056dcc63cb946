/*
 * Plain holder for a dialog button's title, type and click listener, all set by the constructor
 * and all public.
 */
using Android.Content;
using System;

namespace Droid.Views
{
    public class DialogButton
    {
        public string Title;
        public DialogButtonType Type;
        public IDialogInterfaceOnClickListener Listener;

        public DialogButton(string title, DialogButtonType type, IDialogInterfaceOnClickListener listener)
        {
            Title = title;
            Type = type;
            Listener = listener;
        }
    }
}
