/*
 * Fragment for the domestic hot water check screen. It inflates a bound layout with a sectioned
 * action list. It starts reading when it resumes and stops combox communication when it pauses, so
 * reading runs only while the fragment is in the foreground.
 */
using Android.OS;
using Android.Views;
using Droid.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using AndroidX.AppCompat.Widget;
using Droid.Controls;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Views.Base;
using Droid.Controls.RecyclerViewItemDecoration;

namespace Droid.Views
{
    public class DHWCheckView : Base.BaseFragment<DHWCheckViewModel>
    {
        #region | Fragment |

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated with a null parent, so layout parameters come from the layout itself and
            // not from the container.
            var view = this.BindingInflate(Resource.Layout.dhwCheckLayout, null);

            var Recycler = view.FindViewById<MvxRecyclerView>(Resource.Id.recyclerView);

            if (Recycler != null)
            {
                Recycler.SetLayoutManager(new NoPredictiveItemAnimationsLinearLayoutManager(Context));
                // Rows are picked by ActionRecyclerTemplateSelector, and section dividers use
                // colorPrimaryDark.
                Recycler.ItemTemplateSelector = new ActionRecyclerTemplateSelector();
                Recycler.AddItemDecoration(new SectionSolidColorDividerItemDecoration(Context, 0, Resource.Color.colorPrimaryDark, 1));
            }

            return view;
        }

        #endregion | Fragment |

        public override void OnResume()
        {
            base.OnResume();
            // Reading restarts on every resume, including after returning from another screen.
            ViewModel.StartReading();
        }

        public override void OnPause()
        {
            base.OnPause();
            // Stopped on every pause so that communication does not continue in the background.
            ViewModel.StopComboxCommunication();
        }
    }
}
