/*
 * Controls how MvvmCross turns launch intents into view models and navigation requests into
 * intents. A request travels as serialized text under the "MvxLaunchData" extra. Every navigation
 * intent clears the activities above its target. A navigation-mode presentation value set to
 * ClearBackStack also starts a fresh task.
 */
using Android.Content;
using Android.Views;

using AndroidX.Fragment.App;

using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;

using MvvmCross;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace Droid;

public class ServiceToolViewContainer : MvxAndroidViewsContainer
{
    private const string ExtrasKey = "MvxLaunchData";

    public ServiceToolViewContainer(Context context) : base(context)
    {

    }

    /// <summary>
    /// Returns null when the intent has no launch data. Otherwise it deserializes the request with
    /// the registered navigation serializer and builds the view model from it and the saved state.
    /// </summary>
    protected override IMvxViewModel CreateViewModelFromIntent(Intent intent, IMvxBundle savedState)
    {
        var vmSerialisedRequest = intent.Extras?.GetString(ExtrasKey);
        if (vmSerialisedRequest == null)
        {
            return null;
        }

        var serializer = Mvx.IoCProvider.Resolve<IMvxNavigationSerializer>().Serializer;

        var vmRequest = serializer.DeserializeObject<MvxViewModelRequest>(vmSerialisedRequest);

        return ViewModelFromRequest(vmRequest, savedState);
    }

    protected override void AdjustIntentForPresentation(Intent intent, MvxViewModelRequest request)
    {
        base.AdjustIntentForPresentation(intent, request);

        // If the target activity is already in the stack, the activities above it are finished
        // instead of a second copy being pushed.
        intent.AddFlags(ActivityFlags.ClearTop);

        if (request.PresentationValues != null && request.PresentationValues.ContainsKey(NavigationRequestBy.NavigationMode))
        {
            // ClearTask together with NewTask empties the whole task, so the new activity becomes
            // its root.
            if (request.PresentationValues[NavigationRequestBy.NavigationMode] == NavigationRequestBy.ClearBackStack)
                intent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
        }
    }
}
