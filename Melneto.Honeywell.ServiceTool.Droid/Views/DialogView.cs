/*
 * Builds an alert dialog for a view model: a binding-inflated list layout, an optional title and
 * caller-supplied buttons. The constructors only store the view model, title and button list.
 * OnCreateDialog reads those values when the framework asks for the dialog, so they must be set
 * before the fragment is shown. If no buttons are given, the dialog gets a single localized Cancel
 * button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using AndroidX.AppCompat.App;

using Android.Views;
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Melneto.Honeywell.ServiceTool.Localization;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;

namespace Droid.Views
{
    public class DialogView : MvxDialogFragment<IMvxViewModel>
    {
        /// <summary>
        /// Null or empty means the dialog falls back to a lone Cancel button.
        /// </summary>
        private readonly List<DialogButton> _buttons;
        private readonly int _layout;
        private readonly string _title;

        /// <summary>
        /// Leaves title and buttons null, so the dialog shows no title and only Cancel.
        /// </summary>
        public DialogView(IMvxViewModel viewModel, int layout)
        {
            ViewModel = viewModel;
            _layout = layout;
        }

        public DialogView(IMvxViewModel viewModel, int layout, string title = null)
        {
            ViewModel = viewModel;
            _title = title;
            _layout = layout;
        }

        public DialogView(IMvxViewModel viewModel, int layout, string title = null,
            List<DialogButton> buttons = null)
        {
            ViewModel = viewModel;
            _title = title;
            _layout = layout;
            _buttons = buttons;
        }

        public override Android.App.Dialog OnCreateDialog(Android.OS.Bundle savedState)
        {
            // The binding context must exist before BindingInflate, so bindings in the layout
            // resolve against ViewModel.
            this.EnsureBindingContextIsSet();
            var view = this.BindingInflate(Resource.Layout.dialog_outer, null);
            var builder = new AlertDialog.Builder(Activity);
            var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            // Only when the layout has a recyclerView does the list get its layout manager and
            // divider decoration.
            if (recyclerView != null)
            {
                recyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(Context));
                recyclerView.AddItemDecoration(new SolidColorDividerItemDecoration(Context, 74,
                    DividerLastItemMode.None, Resource.Color.alpha_divider_color, 1));
            }

            // Null or empty titles are skipped, so the dialog has no title bar text.
            if (!string.IsNullOrEmpty(_title))
            {
                builder.SetTitle(_title);
            }

            builder.SetView(view);
            // Null and empty lists are treated alike.
            if (_buttons == null || (_buttons != null && !_buttons.Any()))
            {
                // The empty handler is enough, because an AlertDialog button dismisses the dialog
                // when clicked.
                builder.SetNegativeButton(LocalizedStrings.GetString("Cancel"), (s, a) =>
                {
                });
            }
            else
            {
                // The builder keeps one button per slot, so a later entry of the same type
                // replaces an earlier one; two Positive entries show only the second. A type other
                // than the three cases adds nothing.
                foreach (var item in _buttons)
                {
                    switch (item.Type)
                    {
                        case DialogButtonType.Negative:
                            builder.SetNegativeButton(item.Title, item.Listener);
                            break;
                        case DialogButtonType.Positive:
                            builder.SetPositiveButton(item.Title, item.Listener);
                            break;
                        case DialogButtonType.Neutral:
                            builder.SetNeutralButton(item.Title, item.Listener);
                            break;
                    }
                }
            }

            return builder.Create();
        }
    }
}
