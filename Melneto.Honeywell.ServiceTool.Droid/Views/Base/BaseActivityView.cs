/*
 * Supplies the base activity that every MvvmCross screen here builds on, along with the event data
 * it sends out for permission results. In OnCreate it applies the theme, starts App Center,
 * installs a global unhandled-exception handler, inflates the subclass layout and sets up the
 * toolbar from the view model's title and subtitle. Text is localized once at startup and again
 * each time the view model's LocalizedTextSource changes. Lifecycle calls are passed on to the
 * view model, the up button closes the view model, and the orientation setter forces landscape for
 * certain view models.
 */
using Melneto.Honeywell.ServiceTool.Common;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.Widget;
using Calligraphy;
using MvvmCross.Platforms.Android.Views;
using System;
using System.Linq.Expressions;
using MvvmCross.ViewModels;
using MvvmCross.Localization;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using AndroidX.AppCompat.App;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.DataLogging;
using static Android.Views.ViewTreeObserver;
using System.Collections.Generic;
using Android.Nfc;
using Android.Content.Res;
using Android.Widget;
using AndroidX.Core.View;

using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace Droid.Views.Base
{
    /// <summary>
    /// Subclasses supply the layout through GetLayoutResource and can override OnLocalize to
    /// refresh their text.
    /// </summary>
    public abstract class BaseActivityView<T> : MvxActivity<T>, IPermissionsResultActivity
        where T : ViewModelBase
    {
        /// <summary>
        /// Keeps the LocalizedTextSource subscription in a field for as long as the activity
        /// exists.
        /// </summary>
        private MvxPropertyChangedListener _viewModelTextSourcePropertyChangedListernerToken;

        protected abstract int GetLayoutResource();
        public event EventHandler<PermissionsResultEventArgs> RequestPermissionsResultCompleted;

        public Toolbar Toolbar { get; set; }

        public int GetStatusBarHeight()
        {
            var result = 0;
            // Looks up the platform's own dimension resource by name and returns 0 when the
            // identifier is not found.
            var resourceId = Resources.GetIdentifier("status_bar_height", "dimen", "android");
            if (resourceId > 0)
            {
                result = Resources.GetDimensionPixelSize(resourceId);
            }
            return result;
        }

        public int GetCutoutHeight()
        {
            var result = 0;

            // Display cutout insets are only read on Android 10 (Q) and later, so older devices
            // always get 0.
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {
                // Reads RootWindowInsets from the decor view, which is populated only once the
                // window is attached, as happens in OnAttachedToWindow.
                var cutout = Window.DecorView.RootWindowInsets.DisplayCutout;
                if (cutout != null)
                {
                    result = cutout.BoundingRectTop.Height();
                }
            }

            return result;
        }

        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            var statusBackgroundView = this.FindViewById<View>(Resource.Id.statusBackground);
            if (statusBackgroundView != null)
            {
                int statusBarHeight = GetStatusBarHeight();
                int cutoutHeight = GetCutoutHeight();

                // The status strip only ever grows. For example, with a 63 px status bar and an 80
                // px cutout, the strip becomes 80 px; with a 40 px cutout it keeps the height set
                // in OnCreate.
                if (cutoutHeight > statusBarHeight)
                {
                    statusBackgroundView.LayoutParameters.Height = cutoutHeight;
                }
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            // The theme has to be applied before base.OnCreate and before the layout is inflated,
            // or the views will not pick it up.
            SetTheme(Resource.Style.AppTheme);

            base.OnCreate(bundle);

            AppCenter.Start(Melneto.Honeywell.ServiceTool.Common.Constants.AppCenterId_Android, typeof(Analytics), typeof(Crashes));
            // This handler is static and applies to the whole app, so each activity adds its own
            // handler here and removes it in OnDestroy.
            AndroidEnvironment.UnhandledExceptionRaiser += HandleAndroidException;

            SetContentView(GetLayoutResource());

            Toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            var statusBackgroundView = FindViewById<View>(Resource.Id.statusBackground);
            if (Toolbar != null)
            {
                Toolbar.SetNavigationIcon(Resource.Drawable.back);
                SetSupportActionBar(Toolbar);
                statusBackgroundView.LayoutParameters.Height = GetStatusBarHeight();
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.directory_up);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);

                ViewModelBase viewModel = ViewModel;
                if (!string.IsNullOrEmpty(viewModel.Title))
                {
                    SupportActionBar.Title = viewModel.Title;
                }
                if (!string.IsNullOrEmpty(viewModel.SubTitle))
                {
                    SupportActionBar.Subtitle = viewModel.SubTitle;
                }
            }

            // Calls OnLocalize each time the view model raises a change for LocalizedTextSource,
            // so a language switch redraws text that is already on screen.
            _viewModelTextSourcePropertyChangedListernerToken = new MvxPropertyChangedListener(ViewModel)
                .Listen(() => ViewModel.LocalizedTextSource, OnLocalize);

            // Goes through the overridden setter below, so some view models end up in landscape
            // rather than portrait.
            RequestedOrientation = ScreenOrientation.Portrait;
            Window.SetSoftInputMode(SoftInput.AdjustPan);

            // The first localization pass runs here, after the layout and bindings exist, because
            // the listener only reacts to later changes.
            OnLocalize();
        }

        protected virtual void OnLocalize()
        {
        }

        protected override void OnResume()
        {
            base.OnResume();
            ViewModel.Resume();
        }

        protected override void OnPause()
        {
            base.OnPause();
            ViewModel.Pause();
        }

        protected override void OnDestroy()
        {
            AndroidEnvironment.UnhandledExceptionRaiser -= HandleAndroidException;
            base.OnDestroy();
        }

        protected override void AttachBaseContext(Context context)
        {
            base.AttachBaseContext(new CalligraphyContextWrapper(context, 0));
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toolbar's up or home button closes the view model through its Close method; it
            // does not call the activity's own back handling.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                ViewModelClose();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Uses async void so that OnOptionsItemSelected can return true at once while the close
        /// completes later.
        /// </summary>
        private async void ViewModelClose()
        {
            await ViewModel.Close();
        }

        public override ScreenOrientation RequestedOrientation
        {
            get
            {
                return base.RequestedOrientation;
            }
            set
            {
                var orientation = value;

                // Any orientation that is requested becomes landscape when the navigation section
                // is currently showing a graph, or when the data logging list reports IsLandscape;
                // in every other case the value is used as given.
                if (ViewModel is NavigationSectionViewModel navigationSectionViewModel)
                {
                    if (navigationSectionViewModel.CurrentSectionViewModel is GraphViewModel)
                    {
                        orientation = ScreenOrientation.Landscape;
                    }
                }
                else if (ViewModel is DataLoggingParametersListViewModel dataLoggingParametersListViewModel && dataLoggingParametersListViewModel.IsLandscape)
                {
                    orientation = ScreenOrientation.Landscape;
                }

                base.RequestedOrientation = orientation;
            }
        }

        private void HandleAndroidException(object sender, RaiseThrowableEventArgs e)
        {
            // All exception types, not only those checked here, are marked handled and shown as a
            // short toast with their message, or with ToString when the message is null.
            if (e.Exception is KeyNotFoundException)
            {
                e.Handled = true;
                Toast.MakeText(this, e.Exception.Message ?? e.Exception.ToString(), ToastLength.Short).Show();
                return;
            }

            if (e.Exception is NotImplementedException)
            {
                e.Handled = true;
                Toast.MakeText(this, e.Exception.Message ?? e.Exception.ToString(), ToastLength.Short).Show();
                return;
            }

            e.Handled = true;
            Toast.MakeText(this, e.Exception.Message ?? e.Exception.ToString(), ToastLength.Short).Show();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Passes the raw results on to subscribers, which match the reply to their request by
            // RequestCode.
            RequestPermissionsResultCompleted?.Invoke(this, new PermissionsResultEventArgs
            {
                RequestCode = requestCode,
                Permissions = permissions,
                GrantResults = grantResults
            });
        }
    }

    /// <summary>
    /// Permissions and GrantResults are given in the same order as Android passes them, so index i
    /// of one refers to index i of the other.
    /// </summary>
    public class PermissionsResultEventArgs : EventArgs
    {
        public int RequestCode { get; set; }

        public string[] Permissions { get; set; }

        public Permission[] GrantResults { get; set; }
    }
}
