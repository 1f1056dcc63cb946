/*
 * Fragment for the main data logging screen. It shows an action list without begin and end
 * separators and a switch that starts or stops logging through SwitchSelectCommand.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Droid.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.DataLogging;
using AndroidX.AppCompat.Widget;
using Droid.Controls;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;

namespace Droid.Views
{
    public class DataLoggingMainView : Base.BaseFragment<DataLoggingMainViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.dataLoggingMainLayout, null);
            var Recycler = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            if (Recycler != null)
            {
                Recycler.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(Context));
                Recycler.ItemTemplateSelector = new ActionRecyclerTemplateSelector { ShowBeginAndEndSeparators = false };
            }

            var switchButton = view.FindViewById<SwitchCompat>(Resource.Id.switch_select);
            // The command runs only when the switch state differs from the service's
            // LoggingActive. A change that already matches, such as checked=true while logging is
            // active, does nothing, so the logging state is not toggled twice.
            switchButton.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs args) =>
            {
                if (args.IsChecked != ViewModel.DataloggingService.LoggingActive)
                {
                    ViewModel.SwitchSelectCommand?.Execute();
                }
            };

            return view;
        }
    }
}
