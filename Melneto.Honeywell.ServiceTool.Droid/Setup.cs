/*
 * Hands MvvmCross the app's own views container and presenter. The presenter forwards each
 * fragment change to MainView after the base presenter has handled it, and skips the forwarding
 * when the top activity is not a MainView.
 */
using Android.Content;
using AndroidX.Fragment.App;
using Droid.Views;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;

namespace Droid;

public class Setup : MvxAndroidSetup<App>
{
    protected override MvxAndroidViewsContainer CreateViewsContainer(Context applicationContext)
    {
        return new ServiceToolViewContainer(applicationContext);
    }

    protected override IMvxViewPresenter CreateViewPresenter()
    {
        return new ServiceToolViewPresenter();
    }
}

/// <summary>
/// Tells MainView when the fragment in its content frame changes
/// </summary>
public class ServiceToolViewPresenter : MvxAndroidViewPresenter
{
    /// <summary>
    /// Resolved on each call, so it follows whichever activity is currently on top; null when that
    /// activity is not a MainView.
    /// </summary>
    private static MainView MainView => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity as MainView;

    protected override void OnFragmentChanging(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
    {
        base.OnFragmentChanging(ft, fragment, attribute, request);
        MainView?.OnFragmentChanging(ft, fragment, attribute, request);
    }

    protected override void OnFragmentChanged(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
    {
        base.OnFragmentChanged(ft, fragment, attribute, request);
        // The fragment must be an IMvxFragmentView, or this cast throws.
        MainView?.OnFragmentChanged(ft, fragment, attribute, request, (IMvxFragmentView)fragment);
    }
}
