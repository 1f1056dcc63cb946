/*
 * Activity for entering the database password, kept out of the back stack by NoHistory. It keeps
 * the soft keyboard visible and pads its root layout down past the status bar or display cutout.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using Droid.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Android.Text;

namespace Droid.Views
{
    [Activity(NoHistory = true)]
    public class  DatabasePasswordView : Base.BaseActivityView<DatabasePasswordViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.databasePasswordLayout;
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // AdjustResize shrinks the window for the keyboard, and StateAlwaysVisible shows the
            // keyboard when the window gets focus.
            Window.SetSoftInputMode(SoftInput.AdjustResize | SoftInput.StateAlwaysVisible);
        }

        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // Uses the larger of the two heights; for example, 24 and 32 give a top padding of 32.
            var notchCutoutHeight = Math.Max(GetStatusBarHeight(), GetCutoutHeight());
            var globalLayout = FindViewById<RelativeLayout>(Resource.Id.globalLayout);
            globalLayout?.SetPadding(0, notchCutoutHeight, 0, 0);
        }
    }
}
