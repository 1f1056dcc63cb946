/*
 * A LinearLayout that wraps a horizontal MvxRecyclerView showing a sequence of ImageViewModel
 * items, all drawn with one cell template. Every constructor, including the JNI one, runs Init,
 * which inflates the strip layout, finds the recycler, gives it a left-to-right
 * LinearLayoutManager and sets the cell layout. ItemsSource then hands the collection to the
 * recycler.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;

namespace Droid.Controls
{
    public class HorizontalImagesStrip : LinearLayout
    {
        private IEnumerable<ImageViewModel> _itemsSource;
        private MvxRecyclerView _recyclerView;

        public HorizontalImagesStrip(nint javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Init();
        }

        public HorizontalImagesStrip(Context context)
            : base(context)
        {
            Init();
        }

        public HorizontalImagesStrip(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Init();
        }

        public HorizontalImagesStrip(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        public HorizontalImagesStrip(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        public IEnumerable<ImageViewModel> ItemsSource
        {
            get => _itemsSource;
            set
            {
                // Only a reference check: reassigning the same instance does nothing, while a new
                // instance, including null, is passed on to the recycler.
                if (value == _itemsSource) return;
                _itemsSource = value;

                // The null check covers assignment before Init has found the recycler.
                if (_recyclerView != null) _recyclerView.ItemsSource = _itemsSource;
            }
        }

        private void Init()
        {
            Inflate(Context, Resource.Layout.horizontal_images_strip, this);
            _recyclerView = FindViewById<MvxRecyclerView>(Resource.Id.horizontal_images_recyclerview);
            // Horizontal, not reversed, so the first image sits at the start of the strip.
            _recyclerView.SetLayoutManager(
                new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false));
            // One template for every item, so no template selector is needed.
            _recyclerView.ItemTemplateId = Resource.Layout.horizontal_image_cell;
        }
    }
}
