/*
 * Fragment that shows a document list in a recycler view, with a floating action button that asks
 * the view model to add a document. The base class inflates the layout named by GetLayoutResource.
 * The list then gets its layout manager, template selector and section dividers.
 */
using Android.OS;

using Android.Views;
using Droid.Controls;
using Droid.Controls.RecyclerViewItemDecoration;
using Droid.Helpers;
using Droid.Views.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Google.Android.Material.FloatingActionButton;
using MvvmCross.DroidX.RecyclerView;

namespace Droid.Views
{
    public class DocumentsView : BaseMainFragment<DocumentsViewModel>
    {
        public override int GetLayoutResource()
        {
            return Resource.Layout.recycler_view_layout;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call inflates recycler_view_layout, and the list setup below works on that
            // view.
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            var recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);
            if (recyclerView != null)
            {
                recyclerView.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(Context));
                recyclerView.ItemTemplateSelector = new GeneralRecyclerTemplateSelector();
                recyclerView.AddItemDecoration(new SectionSolidColorDividerItemDecoration(Context, 16,
                    Resource.Color.alpha_divider_color, 1));
            }

            var fab = view.FindViewById<FloatingActionButton>(Resource.Id.addFab);
            // There is no null check here, so the layout must contain addFab or this line throws.
            fab.Click += Fab_Click;
            return view;
        }

        private void Fab_Click(object sender, System.EventArgs e)
        {
            // The click carries no data; the command decides what adding a document means.
            ViewModel.AddDocumentCommand.Execute();
        }
    }
}
