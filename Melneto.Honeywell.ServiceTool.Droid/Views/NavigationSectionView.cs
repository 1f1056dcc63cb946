/*
 * Hosts a section frame of fragments and keeps a toolbar tab layout in step with whichever
 * fragment is current. When a fragment becomes current, its resume event connects the tabs to that
 * fragment's sections pager if it has one, and hides the tabs otherwise. A fragment that is
 * already current at creation is handled by a direct call before the change event is subscribed,
 * so it is not missed. The up button closes the view model, while the back button steps back
 * through it.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Droid.Controls;
using Google.Android.Material.Tabs;
using AndroidX.ViewPager.Widget;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using Mvx = MvvmCross.Mvx;
using Droid.Controls.ViewPager;
using Droid.Helpers;
using Droid.Views.Base;
using MvvmCross.Platforms.Android.Views.Fragments.EventSource;

namespace Droid.Views
{
    [Activity]
    public class NavigationSectionView : BaseActivityView<NavigationSectionViewModel>
    {
        private TabLayout _toolbarTabLayout;
        
        protected override int GetLayoutResource()
        {
            return Resource.Layout.navigation_section_view;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (SupportActionBar != null)
            {
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_clear);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            }

            _toolbarTabLayout = FindViewById<TabLayout>(Resource.Id.TabLayout);
            var sectionFrameControl = FindViewById<SectionFrameControl>(Resource.Id.section_frame);
            if (sectionFrameControl.CurrentFragment != null)
            {
                // Without this direct call, a fragment restored before the subscription would
                // never get its tabs set up.
                SectionFrameControlOnFragmentChanged(null, new FragmentChangedEventArgs { Fragment = sectionFrameControl.CurrentFragment });
            }
            sectionFrameControl.FragmentChanged += SectionFrameControlOnFragmentChanged;
        }

        private void SectionFrameControlOnFragmentChanged(object sender, FragmentChangedEventArgs args)
        {
            // With no tab control in the layout there is nothing to connect, so the fragment
            // change is ignored.
            if (_toolbarTabLayout == null)
            {
                return;
            }
            // ViewPager must not be initialized at this point!
            // Workarounds/TabLayout.cs -> SetupWithViewPager:136 - adapter is null on first usage after landscape orientation change.
            args.Fragment.ResumeCalled += (o, eventArgs) =>
            {
                // A fragment can resume without an inflated view, and then there is no pager to
                // search for.
                if (args.Fragment.View == null)
                {
                    return;
                }
                var viewPager = args.Fragment.View.FindViewById<SectionsViewPager>(Resource.Id.pager_container);
                if (viewPager != null)
                {
                    _toolbarTabLayout.SetupWithViewPager(viewPager, true);
                    _toolbarTabLayout.Visibility = ViewStates.Visible;
                }
                else
                {
                    // Passing null detaches the tabs from the previous fragment's pager before the
                    // tab layout is hidden.
                    _toolbarTabLayout.SetupWithViewPager(null, true);
                    _toolbarTabLayout.Visibility = ViewStates.Gone;
                }
            };
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Home is consumed even when there is no view model, so the base class never
                // handles it.
                ViewModel?.Close();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        [Obsolete]
        public override void OnBackPressed()
        {
            // Back is routed to the view model instead of the default behaviour of finishing the
            // activity.
            ViewModel?.Back();
        }
    }
}
