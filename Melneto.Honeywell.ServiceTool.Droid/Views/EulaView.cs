/*
 * Activity for the eula_view layout that pads its container below the status bar or display
 * cutout.
 */
using System;
using Android.App;
using Android.OS;

using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

namespace Droid.Views
{
    /// <summary>
    /// NoHistory drops the activity once the user leaves it, so back never returns here.
    /// </summary>
    [Activity(NoHistory = true)]
    public class EulaView : BaseActivityView<EulaViewModel>
    {
        protected override int GetLayoutResource()
        {
            return Resource.Layout.eula_view;
        }

        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Takes the larger inset so content clears both; a status bar of 24 and a cutout of 32
            // give a top padding of 32.
            var notchHeight = Math.Max(GetStatusBarHeight(), GetCutoutHeight());
            FindViewById<Android.Widget.LinearLayout>(Resource.Id.eulaContainer)?.SetPadding(0, notchHeight, 0, 0);
        }
    }
}
