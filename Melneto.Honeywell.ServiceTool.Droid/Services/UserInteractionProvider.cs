/*
 * Implements the app's user-facing dialogs, pickers, email and PDF hand-offs on Android. Most
 * dialog methods post their work to the application's main-thread synchronization context, build
 * the UI against the current top activity, and return the task of a TaskCompletionSource that the
 * UI code completes. Progress-style dialogs complete as soon as they are shown and return a
 * wrapper the caller uses to update and close them. Choice and input dialogs complete only when a
 * button, cancel or dismiss fires. The byte-array ShowPDF overload writes a temp file, passes its
 * path to the path overload, which turns it into a FileProvider URI for ShowPDFFromUri.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using Droid.Controls;
using Droid.Converters;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.Logic.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Java.IO;
using MvvmCross;
using MvvmCross.Platforms.Android;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using File = Java.IO.File;
using Uri = Android.Net.Uri;

namespace Droid.Services
{
    public class UserInteractionProvider: IUserInteractionProvider
    {
        /// <summary>
        /// Resolved through the MvvmCross container on every read, so each access returns whatever
        /// activity is on top at that moment rather than one captured earlier.
        /// </summary>
        private Activity CurrentActivity => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        /// <summary>
        /// Completes its task once the non-cancelable dialog is visible, not when it closes; the
        /// returned wrapper is how the caller later changes the text and progress and dismisses the
        /// dialog.
        /// </summary>
        public Task<IUpdateLoadingDialog> FirmwareFileCheckDialogAsync()
        {
            var result = new TaskCompletionSource<IUpdateLoadingDialog>();
            // Views may only be inflated and dialogs shown on the main thread, so all UI work runs
            // inside this posted callback and the result is set from there.
            Application.SynchronizationContext.Post(
                ignored =>
                {
                    // With no top activity there is no window to attach the dialog to, so the
                    // callback returns before building anything.
                    if (CurrentActivity == null)
                        return;

                    // Inflated with a null root because the AlertDialog supplies the parent
                    // container through SetView.
                    var contentView = CurrentActivity.LayoutInflater.Inflate(Resource.Layout.FirmwareFileCheckDialog, null);

                    var timeLabel = contentView.FindViewById<RobotoTextView>(Resource.Id.messageTextView);
                    var progressBar = contentView.FindViewById<ProgressBar>(Resource.Id.progressBar);

                    // SetCancelable(false) stops back presses and outside touches from closing it,
                    // so only the caller can dismiss it through the returned wrapper.
                    AlertDialog dialog = new AlertDialog.Builder(CurrentActivity)
                        .SetView(contentView)
                        .SetCancelable(false)
                        .Show();

                    // The wrapper holds the dialog together with the label and progress bar found
                    // in the layout, so later updates go straight to these views.
                    result.SetResult(new UpdateLoadingDialog(dialog, timeLabel, progressBar));
                }, null);

            return result.Task;
        }

        /// <summary>
        /// Same flow as the firmware check dialog, but the layout has only a message label, so the
        /// wrapper gets no progress bar.
        /// </summary>
        public Task<IUpdateDialog> ButtonPressDialogAsync()
        {
            var result = new TaskCompletionSource<IUpdateDialog>();
            Application.SynchronizationContext.Post(
                ignored =>
                {
                    if (CurrentActivity == null)
                        return;

                    var contentView = CurrentActivity.LayoutInflater.Inflate(Resource.Layout.ButtonPressDialog, null);

                    var timeLabel = contentView.FindViewById<RobotoTextView>(Resource.Id.messageTextView);

                    AlertDialog dialog = new AlertDialog.Builder(CurrentActivity)
                        .SetView(contentView)
                        .SetCancelable(false)
                        .Show();

                    result.SetResult(new UpdateDialog(dialog, timeLabel));
                }, null);

            return result.Task;
        }

        /// <summary>
        /// Collects four views from the layout (header, operation and percent labels plus the
        /// progress bar) and hands them with the dialog to UpdateProgressDialogControl.
        /// </summary>
        public Task<IUpdateTextLoadingDialog> UpdateProgressDialogAsync()
        {
            var result = new TaskCompletionSource<IUpdateTextLoadingDialog>();
            Application.SynchronizationContext.Post(
                ignored =>
                {
                    if (CurrentActivity == null)
                        return;

                    var contentView = CurrentActivity.LayoutInflater.Inflate(Resource.Layout.UpdateProgressDialog, null);

                    var headerLabel = contentView.FindViewById<RobotoTextView>(Resource.Id.headerTextView);
                    var operationLabel = contentView.FindViewById<RobotoTextView>(Resource.Id.operationTextView);
                    var percentLabel = contentView.FindViewById<RobotoTextView>(Resource.Id.percentTextView);
                    var progressBar = contentView.FindViewById<ProgressBar>(Resource.Id.progressBar);

                    AlertDialog dialog = new AlertDialog.Builder(CurrentActivity)
                        .SetView(contentView)
                        .SetCancelable(false)
                        .Show();

                    result.SetResult(new UpdateProgressDialogControl(dialog, headerLabel, operationLabel, percentLabel, progressBar));
                }, null);

            return result.Task;
        }

        /// <summary>
        /// The only way out for the user is the negative button: its click runs the caller's
        /// action, and because the button is set through the builder, the dialog also closes after
        /// the listener returns.
        /// </summary>
        public Task<IUpdateLoadingDialog> LoadingWithCancelDialogAsync(string buttonTitle, Action onButtonClick)
        {
            var result = new TaskCompletionSource<IUpdateLoadingDialog>();
            Application.SynchronizationContext.Post(
                ignored =>
                {
                    if (CurrentActivity == null) 
                        return;

                    var contentView = CurrentActivity.LayoutInflater.Inflate(Resource.Layout.LoadingWithCancelDialog, null);

                    var progressBar = contentView.FindViewById<ProgressBar>(Resource.Id.progressBar);
                    var timerLabel = contentView.FindViewById<RobotoTextView>(Resource.Id.timerLabel);

                    AlertDialog dialog = new AlertDialog.Builder(CurrentActivity)
                        .SetView(contentView)
                        .SetCancelable(false)
                        .SetNegativeButton(buttonTitle, (sender, e) =>
                        {
                            // onButtonClick is called without a null check, so callers have to
                            // pass a delegate.
                            onButtonClick.Invoke();
                        })
                        .Show();

                    result.SetResult(new UpdateLoadingDialog(dialog, timerLabel, progressBar));
                }, null);

            return result.Task;
        }

        public Task MessageAsync(string message)
        {
            // Uses the localized "Ok" text as the single button caption.
            return MessageAsync(message, LocalizedStrings.GetString("Ok"));
        }

        public Task MessageAsync(string message, string okButtonText)
        {
            var tcs = new TaskCompletionSource<bool>();
            Application.SynchronizationContext.Post(
                ignored =>
                {
                    if (CurrentActivity == null)
                        return;

                    // The empty builder listener only makes the positive button exist; the real
                    // handler is attached after Show.
                    var dialog = new AlertDialog.Builder(CurrentActivity)
                        .SetMessage(message)
                        .SetPositiveButton(okButtonText, (s, a) => { })
                        .Create();

                    // GetButton only returns the button after the dialog has been shown, which is
                    // why Show comes before the handler is attached.
                    dialog.Show();

                    // Adding a Click handler replaces the button's own click listener, which would
                    // otherwise dismiss the dialog, so the handler dismisses it itself before
                    // resolving true.
                    dialog.GetButton((int)DialogButtonType.Positive).Click += (sender, args) =>
                    {
                        dialog.Dismiss();
                        tcs.SetResult(true);
                    };
                    // Back press or outside touch resolves false; callers see a plain Task, so
                    // only completion matters to them.
                    dialog.CancelEvent += (sender, e) => tcs.SetResult(false);
                }, null);
            return tcs.Task;
        }

        /// <summary>
        /// The title is optional: null, empty or whitespace-only titles are not set, so the dialog
        /// shows just the message and two buttons.
        /// </summary>
        public Task<bool> ConfirmAsync(string message, string okButtonText, string cancelButtonText, string title = null)
        {
            var tcs = new TaskCompletionSource<bool>();
            Application.SynchronizationContext.Post(
                ignored =>
                {
                    if (CurrentActivity == null)
                        return;

                    var alertDialogBuilder = new AlertDialog.Builder(CurrentActivity)
                        .SetMessage(message)
                        .SetPositiveButton(okButtonText, (s, a) => { })
                        .SetNegativeButton(cancelButtonText, (s, a) => { });
                    if (!string.IsNullOrWhiteSpace(title))
                    {
                        alertDialogBuilder.SetTitle(title);
                    }

                    var dialog = alertDialogBuilder.Create();

                    dialog.Show();

                    // Positive resolves true and negative resolves false; each handler dismisses
                    // explicitly because attaching Click replaces the dialog's own dismissing
                    // listener.
                    dialog.GetButton((int)DialogButtonType.Positive).Click += (sender, args) =>
                    {
                        dialog.Dismiss();
                        tcs.SetResult(true);
                    };
                    dialog.GetButton((int)DialogButtonType.Negative).Click += (sender, args) =>
                    {
                        dialog.Dismiss();
                        tcs.SetResult(false);
                    };
                    // A cancel through back press or an outside touch counts the same as the
                    // negative button and yields false.
                    dialog.CancelEvent += (sender, e) => tcs.SetResult(false);
                }, null);
            return tcs.Task;
        }

        /// <summary>
        /// Opens a mail-compose chooser addressed to emailAddress through a mailto: URI; a
        /// non-blank attachment path is attached as a file URI built from the path.
        /// </summary>
        public async Task ShowEmailEditor(string emailAddress, string attachmentFilePath = null, string attachmentMime = null)
        {
            var email = new Intent(Intent.ActionSendto);
            email.SetType(@"message/rfc822");
            email.SetData(Uri.Parse($"mailto:{emailAddress}"));
            if (!string.IsNullOrWhiteSpace(attachmentFilePath))
            {
                email.PutExtra(Intent.ExtraStream, Uri.FromFile(new File(attachmentFilePath)));
            }

            // ExtraEmail expects a string array, so the single address is wrapped in one.
            email.PutExtra(Intent.ExtraEmail, new[] { emailAddress });
            try
            {
                // Wrapping the intent in a chooser lets the user pick the app; if no activity
                // handles it, ActivityNotFoundException is caught and a localized message dialog
                // is awaited instead.
                CurrentActivity.StartActivity(Intent.CreateChooser(email, LocalizedStrings.GetString("Send via")));
            }
            catch (ActivityNotFoundException)
            {
                await MessageAsync(LocalizedStrings.GetString("NoMailAppErrorMessage"));
            }
        }

        public async Task ShowEmailEditorFromUri(string emailAddress, string attachmentUriString = null, string attachmentMime = null)
        {
            var email = new Intent(Intent.ActionSend);
            email.SetType("*/*");
            if (!string.IsNullOrWhiteSpace(attachmentUriString))
            {
                email.PutExtra(Intent.ExtraStream, Uri.Parse(attachmentUriString));
            }

            email.PutExtra(Intent.ExtraEmail, new[] { emailAddress });
            try
            {
                CurrentActivity.StartActivity(Intent.CreateChooser(email, LocalizedStrings.GetString("Send via")));
            }
            catch (ActivityNotFoundException)
            {
                await MessageAsync(LocalizedStrings.GetString("NoMailAppErrorMessage"));
            }
        }

        /// <summary>
        /// Shows a popup list of choices just below the view whose tag matches sender and resolves
        /// with the tapped index, or -1 when no view matches or the popup closes without a pick. It
        /// works on views directly instead of posting, so it has to be called on the main thread.
        /// </summary>
        public Task<int> ContextMenuSelectChoiceAsync(object sender, IList<string> choices, string cancelButtonText)
        {
            var task = new TaskCompletionSource<int>();

            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            // The root is looked up by this id and cast to ViewGroup; every search for the tagged
            // view starts from it.
            var rootView = (ViewGroup) activity.FindViewById(Resource.Id.content);

            var clickedViews = GetViewsByTag(rootView, sender);
            // No matching view means there is nothing to anchor the popup to, so -1 is returned at
            // once without showing anything.
            if(clickedViews==null || !clickedViews.Any())
            {
                task.SetResult(-1);
                return task.Task;
            }

            // When several views match, the first in search order is used; GetViewsByTag adds a
            // group's descendants before the group itself.
            var clickedView = clickedViews.FirstOrDefault();

            var popup = new PopupWindow();
            var popupView = new LinearLayout(activity)
            {
                Orientation = Android.Widget.Orientation.Vertical
            };

            // Density converts dp to pixels: at density 2.0 the 18 dp vertical padding becomes 36
            // px.
            var density = activity.Resources.DisplayMetrics.Density;
            popupView.SetPadding(0, (int)(density * 18), 0, (int)(density * 18));
            popupView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

            for (var i = 0; i < choices.Count; i++)
            {
                var item = new RobotoTextView(activity);

                // The typeface is loaded from the app's assets for each item, so all choices use
                // the medium Roboto font.
                item.SetTypeface(Typeface.CreateFromAsset(activity.Assets, "fonts/Roboto-Medium.ttf"), TypefaceStyle.Normal);
                item.TextSize = 15;
                item.SetTextColor(ContextCompat.GetColorStateList(activity, Resource.Color.ServiceToolTextColor));
                item.Text = choices[i];
                item.Clickable = true;
                // The item's index is stored in its tag through the converter and read back
                // through the same converter when the item is clicked.
                item.Tag = JavaStringToStringConverter.Convert(i);
                item.Click += (s, e) =>
                {
                    // The guard keeps the source from being completed twice: dismissing after
                    // SetResult raises DismissEvent, whose own guard then finds the task already
                    // done.
                    if (!task.Task.IsCompleted)
                    {
                        var choiceIndex = (int)JavaStringToStringConverter.ConvertBack(((RobotoTextView)s).Tag);
                        task.SetResult(choiceIndex);
                        popup.Dismiss();
                    }
                };

                var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

                // Only items before the last get a 7 dp bottom margin, so spacing appears between
                // choices but not after the final one.
                if (i < choices.Count - 1)
                {
                    layoutParams.SetMargins(0, 0, 0, (int)(density * 7));
                }

                item.LayoutParameters = layoutParams;

                item.SetPadding((int)(density * 24), (int)(density * 4), (int)(density * 24), (int)(density * 4));

                popupView.AddView(item);
            }

            popup.Width = ViewGroup.LayoutParams.WrapContent;
            popup.Height = ViewGroup.LayoutParams.WrapContent;
            popup.SetBackgroundDrawable(activity.GetDrawable(Resource.Drawable.RoundedRect));
            popup.ContentView = popupView;
            // Making the popup focusable lets back presses and outside touches dismiss it, which
            // resolves -1 through the DismissEvent handler.
            popup.Focusable = true;

            var location = new int[2];
            var displaySize = new Point();
            clickedView.GetLocationOnScreen(location);

            var viewHeight = clickedView.Height;

            CurrentActivity.WindowManager.DefaultDisplay.GetSize(displaySize);

            var verticalOffsetDp = 8;

            // Converts 8 dp to pixels using display metrics; at density 3.0 this is 24 px.
            var verticalOffsetPx = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, verticalOffsetDp, activity.Resources.DisplayMetrics);

            // Places the popup's top-left at the anchor's left edge and slightly above its bottom
            // edge: a view at y = 400 with height 120 at density 2.0 gives 400 + 120 − 16 = 504.
            popup.ShowAtLocation(rootView, GravityFlags.NoGravity, location[0], location[1] + viewHeight - verticalOffsetPx);

            // Attached after showing, but dismissal only happens on a later user action, so the
            // handler is in place when it fires; without a pick it resolves -1.
            popup.DismissEvent += (s, e) =>
            {
                if (!task.Task.IsCompleted)
                {
                    task.SetResult(-1);
                }
            };

            return task.Task;            
        }

        /// <summary>
        /// Depth-first search that collects every descendant whose tag, converted back, equals the
        /// given object; a group's matching descendants are added before the group itself, and a
        /// match only occurs when the converted value and tag are equal by Equals.
        /// </summary>
        private List<View> GetViewsByTag(ViewGroup root, object tag)
        {
            var views = new List<View>();

            var childCount = root.ChildCount;
            for (var i = 0; i < childCount; i++)
            {
                var child = root.GetChildAt(i);
                if (child is ViewGroup @group)
                {
                    views.AddRange(GetViewsByTag(@group, tag));
                }

                var tagString = JavaStringToStringConverter.ConvertBack(child.Tag);
                if (tagString != null && tagString.Equals(tag))
                    views.Add(child);

            }
            return views;
        }

        /// <summary>
        /// Shows a text input dialog built from the initializer and resolves with Ok and the
        /// entered text; OK keeps the dialog open until the initializer's validation callback
        /// accepts the text.
        /// </summary>
        public Task<TextInputDialogResult> DialogInputAsync(InputDialogInitializer initializer)
        {
            var tcs = new TaskCompletionSource<TextInputDialogResult>();
            Application.SynchronizationContext.Post(
                ignored =>
                {
                    if (CurrentActivity == null) 
                        return;

                    var contentView = CurrentActivity.LayoutInflater.Inflate(Resource.Layout.TextInputDialog, null);

                    var inputLayout = contentView.FindViewById<RobotoTextInputLayout>(Resource.Id.textInputLayout);
                    // When there is no message, the validation error text goes into the layout;
                    // otherwise a single space is used, so the error line shows nothing visible.
                    // Errors stay hidden until a failed validation turns them on.
                    inputLayout.ErrorMessage = string.IsNullOrWhiteSpace(initializer.Message) ? initializer.ValidationErrorMessage : " ";
                    inputLayout.ErrorEnabled = false;

                    var input = contentView.FindViewById<RobotoEditText>(Resource.Id.editText);
                    input.Hint = initializer.Placeholder;
                    input.Text = initializer.InitialText;

                    var titleLabel = contentView.FindViewById<RobotoTextView>(Resource.Id.textView_Title);
                    titleLabel.Text = initializer.Title;

                    var messageLabel = contentView.FindViewById<RobotoTextView>(Resource.Id.textView_Message);
                    messageLabel.Text = initializer.Message;
                    // Invisible rather than Gone, so an empty message still keeps its space in the
                    // layout.
                    messageLabel.Visibility = string.IsNullOrWhiteSpace(initializer.Message)
                        ? ViewStates.Invisible
                        : ViewStates.Visible;

                    var dialog = new AlertDialog.Builder(CurrentActivity)
                        .SetView(contentView)
                        .SetPositiveButton(initializer.OkButtonTitle, (s, t) => { })
                        .SetNegativeButton(initializer.CancelButtonTitle, (s, t) => { })
                        .Create();

                    dialog.Show();

                    // Replacing the positive button's click listener keeps the dialog open on
                    // invalid input: the error is shown and the user can edit and retry.
                    dialog.GetButton((int) DialogButtonType.Positive).Click += (sender, args) =>
                    {
                        // IsValueValidCallback is invoked without a null check, so every
                        // initializer used with this dialog has to provide it.
                        if (!initializer.IsValueValidCallback(input.Text))
                        {
                            inputLayout.ErrorEnabled = true;
                            return;
                        }

                        dialog.Dismiss();
                        tcs.SetResult(new TextInputDialogResult {Ok = true, Text = input.Text});
                    };

                    dialog.GetButton((int)DialogButtonType.Negative).Click += (sender, args) =>
                    {
                        dialog.Dismiss();
                        // Cancel still returns the text typed so far, with Ok false so callers can
                        // tell the two apart.
                        tcs.SetResult(new TextInputDialogResult { Ok = false, Text = input.Text });
                    };

                    // Back press or outside touch resolves the same way as the negative button.
                    dialog.CancelEvent += (sender, args) => tcs.SetResult(new TextInputDialogResult { Ok = false, Text = input.Text });
                }, null);

            return tcs.Task;
        }

        /// <summary>
        /// Prompts for the database password; the callback rejects empty text, so Continue only
        /// succeeds with a non-empty password. The negative button continues without one and maps
        /// to SkippedWithDefault.
        /// </summary>
        public async Task<DatabasePasswordInputResult> DatabasePasswordInput()
        {
            var result = await DialogInputAsync(new InputDialogInitializer
            {
                Title = LocalizedStrings.GetString("DatabasePasswordViewModel.EnterDatabasePassword"),
                Placeholder = LocalizedStrings.GetString("DatabasePasswordViewModel.PasswordHint"),
                OkButtonTitle = LocalizedStrings.GetString("DatabasePasswordViewModel.Continue"),
                CancelButtonTitle = LocalizedStrings.GetString("DatabasePasswordViewModel.ContinueWithoutPassword"),
                IsValueValidCallback = text => !string.IsNullOrEmpty(text)
            });

            return result.Ok
                ? new DatabasePasswordInputResult { Password = result.Text }
                : new DatabasePasswordInputResult { SkippedWithDefault = true };
        }

        /// <summary>
        /// Numeric input dialog for a ComboxValue with plus and minus buttons that step by
        /// Resolution and an OK button enabled only for in-range multiples of Resolution. OK writes
        /// the parsed value back into comboxValue before resolving.
        /// </summary>
        public Task<InputDialogResult> ComboxValueDialogInputAsync(ComboxValue comboxValue, string title = null)
        {
            var tcs = new TaskCompletionSource<InputDialogResult>();
            Application.SynchronizationContext.Post(
                ignored =>
                {
                    if (CurrentActivity == null) 
                        return;

                    // Unit text is localized by a key built from the enum name; values with the
                    // Point unit show no unit label.
                    var unit = comboxValue.Unit != ComboxValueTypeUnit.Point
                        ? LocalizedStrings.GetString($"Unit_{comboxValue.Unit}")
                        : string.Empty;

                    var contentView = CurrentActivity.LayoutInflater.Inflate(Resource.Layout.NumericTextInputDialog, null);

                    // With title "Speed", minimum 0, maximum 10 and a unit label "U" this reads
                    // "Speed (0 U - 10 U)"; a null title leaves only the parenthesised range.
                    contentView.FindViewById<TextView>(Resource.Id.textView_Title).Text =
                        $"{title} ({comboxValue.Minimum} {unit} - {comboxValue.Maximum} {unit})";

                    var inc = contentView.FindViewById<Button>(Resource.Id.button_Plus);
                    var dec = contentView.FindViewById<Button>(Resource.Id.button_Minus);

                    var inputView = contentView.FindViewById<EditText>(Resource.Id.editText);
                    inputView.Hint = unit;
                    // Formatted with the current culture, so the parse calls below read it back
                    // with the same decimal separator.
                    inputView.Text = comboxValue.Value.ToString(CultureInfo.CurrentCulture);

                    contentView.FindViewById<TextView>(Resource.Id.currentValue).Text =
                        string.Format(LocalizedStrings.GetString("CurrentValue"), inputView.Text, unit);
                    contentView.FindViewById<TextView>(Resource.Id.resolution).Text =
                        string.Format(LocalizedStrings.GetString("Resolution"), comboxValue.Resolution.ToString(CultureInfo.CurrentCulture), unit);
                    // Builder buttons keep their default listener, so both close the dialog after
                    // their handlers run; positive stores the parsed text into comboxValue.Value
                    // and resolves with the same number.
                    var dialog = new AlertDialog.Builder(CurrentActivity)
                        .SetView(contentView)
                        .SetPositiveButton(LocalizedStrings.GetString("Ok"), (o, e) =>
                        {
                            comboxValue.Value = double.Parse(inputView.Text);
                            tcs.SetResult(new InputDialogResult
                            {
                                Ok = true,
                                Value = double.Parse(inputView.Text)
                            });
                        })
                        .SetNegativeButton(LocalizedStrings.GetString("Cancel"), (o, e) =>
                        {
                            tcs.SetResult(new InputDialogResult
                            {
                                Ok = false
                            });
                        })
                        .Create();

                    // Minus clamps a value above Maximum down to Maximum first and then steps down
                    // by Resolution only while above Minimum: with range 0–10 and step 0.5, "12"
                    // becomes "9.5" and "0" is left as is. Unparsable text is ignored.
                    dec.Click += (sender, e) =>
                    {
                        if (double.TryParse(inputView.Text, out var value))
                        {
                            if (value > comboxValue.Maximum)
                                value = comboxValue.Maximum;
                            if (value > comboxValue.Minimum)
                                inputView.Text = (value - comboxValue.Resolution).ToString(CultureInfo.CurrentCulture);
                        }
                    };

                    // Plus mirrors minus: a value below Minimum is raised to Minimum first and
                    // then stepped up while below Maximum, so "-3" with minimum 0 and step 0.5
                    // becomes "0.5".
                    inc.Click += (sender, e) =>
                    {
                        if (double.TryParse(inputView.Text, out var value))
                        {
                            if (value < comboxValue.Minimum)
                                value = comboxValue.Minimum;
                            if (value < comboxValue.Maximum)
                                inputView.Text = (value + comboxValue.Resolution).ToString(CultureInfo.CurrentCulture);
                        }
                    };

                    // Enables OK only when the text parses, lies within Minimum..Maximum, and is a
                    // whole multiple of Resolution. The initial text is set before this handler is
                    // attached, so OK starts enabled for the starting value.
                    inputView.TextChanged += (sender, args) =>
                    {
                        if (double.TryParse(inputView.Text, out var currentValue))
                        {
                            // v is the distance of value/Resolution from its nearest integer;
                            // rounding to 10 places absorbs floating error, so 2.3 / 0.1 =
                            // 22.999999999999996 counts as a multiple while 2.35 / 0.1 is about
                            // 0.5 away and does not.
                            var v = currentValue / comboxValue.Resolution - Math.Round(currentValue / comboxValue.Resolution, 0);
                            if (currentValue >= comboxValue.Minimum &&
                            currentValue <= comboxValue.Maximum && Math.Round(v, 10) == 0)
                            {
                                dialog.GetButton((int)DialogButtonType.Positive).Enabled = true;
                                return;
                            }
                        }

                        dialog.GetButton((int)DialogButtonType.Positive).Enabled = false;
                    };

                    // Back press or outside touch resolves with Ok false and no value.
                    dialog.CancelEvent += (sender, args) => tcs.SetResult(new InputDialogResult { Ok = false });

                    // Shown only after every handler is attached, so no button or text event can
                    // fire before its handler exists.
                    dialog.Show();
                }, null);

            return tcs.Task;
        }

        public async Task<PickerInputDialogResult> ComboxValuePickerInputAsync(ComboxValue comboxValue, IList<string> items, int? selectedItemIndex, string title = null)
        {
            // Each string becomes a RadioItem title; the selected index, or null when cancelled or
            // nothing is chosen, is passed through unchanged.
            var result = await RadioButtonsDialogAsync(items.Select(x=>new RadioItem{Title = x}).ToList(), LocalizedStrings.GetString("Ok"),
                LocalizedStrings.GetString("Cancel"), title, selectedItemIndex);
            return new PickerInputDialogResult { SelectedIndex = result };
        }

        /// <summary>
        /// Shows a single-choice radio list and resolves with the index of the checked item in
        /// items, or null on cancel, dismiss or no selection; selectedItemIndex pre-checks an item
        /// when it is within range.
        /// </summary>
        public Task<int?> RadioButtonsDialogAsync(IList<RadioItem> items, string okButtonText, string cancelButtonText, string title = null, int? selectedItemIndex = null)
        {
            var tcs = new TaskCompletionSource<int?>();
            Application.SynchronizationContext.Post(
                ignored =>
                {
                    if (CurrentActivity == null) 
                        return;

                    var contentView = CurrentActivity.LayoutInflater.Inflate(Resource.Layout.RadioButtonsDialog, null);

                    var titleLabel = contentView.FindViewById<RobotoTextView>(Resource.Id.titleLabel);
                    titleLabel.Text = title;
                    // Gone rather than Invisible, so a missing title takes no space above the
                    // list.
                    if (string.IsNullOrWhiteSpace(title))
                    {
                        titleLabel.Visibility = ViewStates.Gone;
                    }

                    var radioGroup = contentView.FindViewById<RadioGroup>(Resource.Id.radioGroup);

                    // Maps each created button back to its item, so the checked button's id can be
                    // turned into an index into items when OK is pressed.
                    var itemsMapping = new Dictionary<RadioButton, RadioItem>();

                    foreach (var item in items)
                    {
                        var radioButton = (RadioButton)CurrentActivity.LayoutInflater.Inflate(Resource.Layout.RadioItem, null);
                        itemsMapping.Add(radioButton, item);

                        radioButton.Text = item.Title;

                        radioGroup.AddView(radioButton);
                    }

                    var dialogBuilder = new AlertDialog.Builder(CurrentActivity)
                        .SetView(contentView);

                    dialogBuilder.SetPositiveButton(okButtonText, (sender, e) =>
                    {
                        // Finds the checked button by comparing ids with the group's checked id,
                        // so the lookup relies on each added button having a distinct id.
                        var checkedRadioButton = itemsMapping.Keys.FirstOrDefault(rb => rb.Id == radioGroup.CheckedRadioButtonId);
                        RadioItem checkedItem = null;
                        if (checkedRadioButton != null)
                        {
                            checkedItem = itemsMapping.ContainsKey(checkedRadioButton) ? itemsMapping[checkedRadioButton] : null;
                        }

                        // IndexOf translates the checked item back to its position in the caller's
                        // list; with nothing checked the result is null.
                        tcs.SetResult(checkedItem == null ? (int?)null : items.IndexOf(checkedItem));
                    });

                    dialogBuilder.SetNegativeButton(cancelButtonText, (sender, e) => { tcs.SetResult(null); });

                    var dialog = dialogBuilder.Create();

                    // Runs once the dialog is shown, because the positive button only exists then.
                    // A valid index checks the button at that position in the mapping's keys;
                    // otherwise OK is disabled until the user picks something.
                    dialog.ShowEvent += (sender, args) =>
                    {
                        if (selectedItemIndex != null && selectedItemIndex >= 0 && selectedItemIndex < items.Count)
                        {
                            radioGroup.Check(itemsMapping.Keys.ElementAt(selectedItemIndex.Value).Id);
                        }
                        else
                        {
                            dialog.GetButton((int)DialogButtonType.Positive).Enabled = false;
                        }
                    };
                    // Dismiss also follows every button press; TrySetResult leaves a result
                    // already set by a button in place and only supplies null when nothing else
                    // completed the task.
                    dialog.DismissEvent += (sender, args) => tcs.TrySetResult(null);
                    dialog.CancelEvent += (sender, args) => tcs.TrySetResult(null);

                    // Any check change, whether from the user or the pre-selection, enables OK.
                    radioGroup.CheckedChange += (sender, args) =>
                    {
                        dialog.GetButton((int)DialogButtonType.Positive).Enabled = true;
                    };

                    dialog.Show();
                }, null);

            return tcs.Task;
        }

        /// <summary>
        /// Shows an indeterminate spinner with the localized "Loading" text that outside touches
        /// cannot close, and resolves right after it is shown with a LoadingDialog wrapper the
        /// caller uses to close it.
        /// </summary>
        public Task<IDialog> LoadingDialogAsync()
        {
            var result = new TaskCompletionSource<IDialog>();
            Application.SynchronizationContext.Post(
                ignored =>
                {
                    if (CurrentActivity == null) 
                        return;

                    var progressDialog = new ProgressDialog(CurrentActivity);
                    progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                    progressDialog.Indeterminate = true;
                    progressDialog.SetCanceledOnTouchOutside(false);
                    progressDialog.SetMessage(LocalizedStrings.GetString("Loading"));
                    progressDialog.Show();

                    result.SetResult(new LoadingDialog { ProgressDialog = progressDialog });
                }, null);
            return result.Task;
        }

        public async Task ShowPDF(string filePath)
        {
            // Turns the file path into a content URI through FileProvider using the package name
            // as authority, so a provider with that authority has to be declared and has to cover
            // the file's folder.
            var uri = FileProvider.GetUriForFile(CurrentActivity, CurrentActivity.PackageName, new File(filePath));
            await ShowPDFFromUri(uri.ToString());
        }

        public async Task ShowPDFFromUri(string uriString)
        {
            var uri = Uri.Parse(uriString);
            var intent = new Intent(Intent.ActionView);
            // The viewer intent carries the PDF MIME type, and GrantReadUriPermission lets the
            // chosen app read the content URI.
            intent.SetDataAndType(uri, "application/pdf");
            intent.SetFlags(ActivityFlags.GrantReadUriPermission);
            CurrentActivity.Intent.SetFlags(ActivityFlags.GrantReadUriPermission);

            try
            {
                // If no app can open PDFs, the ActivityNotFoundException is caught and a localized
                // message dialog is awaited instead.
                CurrentActivity.StartActivity(Intent.CreateChooser(intent, LocalizedStrings.GetString("Open with")));
            }
            catch (ActivityNotFoundException)
            {
                await MessageAsync(LocalizedStrings.GetString("NoPDFAppErrorMessage"));
            }
        }

        /// <summary>
        /// Writes the bytes to a fixed temp file under the app base folder while a loading dialog
        /// is shown, closes the dialog, and then opens that file through the path overload.
        /// </summary>
        public async Task ShowPDF(byte[] fileData)
        {
            var dialog = await LoadingDialogAsync();

            var fileSystemService = Mvx.IoCProvider.Resolve<IFileSystemService>();

            var tmpFilePath = fileSystemService.GetPath(SystemFolderType.AppBase, FileSystemNamesService.PdfTempFile);

            // Deleting first means each call starts from an empty file at the same fixed path, so
            // only the latest PDF is kept there.
            fileSystemService.DeleteFile(tmpFilePath);

            using (var writeStream = fileSystemService.OpenWriteStream(tmpFilePath))
            {
                using (var readStream = new MemoryStream(fileData))
                {
                    // The byte array is wrapped in a MemoryStream so it can be copied
                    // asynchronously into the write stream; both streams are disposed when their
                    // using blocks end.
                    await readStream.CopyToAsync(writeStream);
                }
            }

            // The loading dialog is closed before the viewer chooser appears, so it does not stay
            // on top of the chooser.
            dialog.Close();

            await ShowPDF(tmpFilePath);
        }
    }
}
