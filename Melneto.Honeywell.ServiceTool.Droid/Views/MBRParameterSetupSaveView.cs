/*
 * Fragment for the parameter save list. It inflates its layout with MvvmCross binding to its view
 * model, then sets up the list's layout manager and item template selector.
 */
using Microsoft.Extensions.Logging;
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Helpers;
using Droid.Services;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;
using Android.Widget;
using Android.Content;
using MvvmCross.Binding.Extensions;

namespace Droid.Views
{
    [Register("droid.views.MBRParameterSetupSaveView")]
    public class MBRParameterSetupSaveView : BaseFragment<MBRParameterSetupSaveViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the returned view comes from BindingInflate with no
            // parent, so the layout's bindings attach to this fragment's view model.
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.mbr_parameter_setup_save, null);

            var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.list);
            if (recyclerView != null)
            {
                // The fragment's Context is passed because a fragment is not itself a Context.
                recyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(Context));
                recyclerView.ItemTemplateSelector = new ActionRecyclerTemplateSelector();
            }

            return view;
        }
    }
}
