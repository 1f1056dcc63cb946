/*
 * Defines fragment base classes that pass Android's resume and pause calls on to the bound view
 * model. The main-fragment variant also inflates a bound layout chosen by the subclass and sets
 * the host activity's title from the view model.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System.Linq.Expressions;
using Melneto.Honeywell.ServiceTool.Common;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Binding.BindingContext;
using Android.Content;
using AndroidX.Fragment.App;
using AndroidX.Core.View;

using FragmentManager = AndroidX.Fragment.App.FragmentManager;

namespace Droid.Views.Base
{
    public abstract class BaseFragment<T> : MvxFragment<T>
        where T : ViewModelBase
    {  
        public override void OnResume()
        {
            base.OnResume();
            ViewModel.Resume();
        }

        public override void OnPause()
        {
            base.OnPause();
            ViewModel.Pause();
        }
    }

    public abstract class BaseMainFragment<T> : BaseFragment<T>
        where T : ViewModelBase
    {
        public abstract int GetLayoutResource();
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is ignored; only the base call's side effects are kept before the
            // bound layout is inflated.
            base.OnCreateView(inflater, container, savedInstanceState);
            Activity.Title = ViewModel.Title;
            // Inflates with a null parent, so the returned view is not attached here and the
            // fragment host attaches it.
            return this.BindingInflate(GetLayoutResource(), null);
        }
    }
}
