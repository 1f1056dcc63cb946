/*
 * Hosts the fragment of the activity's current section. When attached inside an activity bound to
 * a NavigationSectionViewModel, it listens to CurrentSectionViewModel and shows the current value,
 * and it stops listening when detached. Each change resolves the registered view type for the
 * section's view model, creates and binds that fragment, raises FragmentChanged, and replaces this
 * frame's content through the activity's fragment manager.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidX.Fragment.App;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;
using MvvmCross;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Views.Fragments.EventSource;
using MvvmCross.ViewModels;

namespace Droid.Controls
{
    /// <summary>
    /// The frame of NavigationSectionView that shows the fragment of its current section view model, and the next
    /// one each time the section changes
    /// </summary>
    public class SectionFrameControl : FrameLayout
    {
        private MvxPropertyChangedListener _currentSectionChangedListener;

        public SectionFrameControl(Context context)
            : base(context)
        {
        }

        public SectionFrameControl(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public MvxEventSourceFragment CurrentFragment { get; private set; }

        public event EventHandler<FragmentChangedEventArgs> FragmentChanged;

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // Nothing happens unless the context is an MvvmCross view whose view model is a
            // NavigationSectionViewModel. An existing listener means a repeated attach, which
            // would otherwise subscribe a second time.
            if (Context is not IMvxView { ViewModel: NavigationSectionViewModel viewModel } || _currentSectionChangedListener != null)
            {
                return;
            }

            _currentSectionChangedListener = new MvxPropertyChangedListener(viewModel)
                .Listen(() => viewModel.CurrentSectionViewModel, () => ShowSection(viewModel.CurrentSectionViewModel));
            ShowSection(viewModel.CurrentSectionViewModel);
        }

        protected override void OnDetachedFromWindow()
        {
            // Clearing the field after disposing lets the next attach subscribe again.
            _currentSectionChangedListener?.Dispose();
            _currentSectionChangedListener = null;

            base.OnDetachedFromWindow();
        }

        private void ShowSection(SectionViewModel section)
        {
            // A null section is ignored, and so is one whose fragment is already shown. This lets
            // both the initial call and the listener fire for the same view model without the
            // fragment being replaced.
            if (section == null || CurrentFragment is IMvxView shown && shown.ViewModel == section)
            {
                return;
            }

            var viewType = Mvx.IoCProvider.Resolve<MvxAndroidViewsContainer>().GetViewType(section.GetType());
            var fragment = (MvxFragment)Activator.CreateInstance(viewType);
            fragment.ViewModel = section;
            CurrentFragment = fragment;

            // the listeners see the fragment before it resumes, as after a commit on Android
            FragmentChanged?.Invoke(this, new FragmentChangedEventArgs { Fragment = fragment });
            ((FragmentActivity)Context).SupportFragmentManager.BeginTransaction().Replace(Id, fragment, viewType.Name).Commit();
        }
    }

    public class FragmentChangedEventArgs : EventArgs
    {
        public MvxEventSourceFragment Fragment { get; set; }
    }
}
