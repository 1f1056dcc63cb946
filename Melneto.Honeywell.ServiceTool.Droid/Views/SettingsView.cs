/*
 * Shows the settings screen as a main fragment, placed in the main view's content frame with the
 * layout chosen below.
 */
using Android.OS;
using Android.Runtime;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace Droid.Views
{
    /// <summary>
    /// Puts this fragment in content_frame under MainViewModel and pops the back stack inclusively
    /// when it is shown.
    /// </summary>
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.content_frame,
        false,
        int.MinValue,
        int.MinValue,
        int.MinValue,
        int.MinValue,
        int.MinValue,
        null,
        false,
        null,
        "",
        MvxPopBackStack.Inclusive,
        false)]
    [Register("droid.views.SettingsView")]
    public class SettingsView : BaseMainFragment<SettingsViewModel>
    {
        public override int GetLayoutResource() => Resource.Layout.fragment_settings;
    }
}
