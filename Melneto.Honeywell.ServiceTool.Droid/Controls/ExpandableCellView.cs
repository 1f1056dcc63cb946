/*
 * A collapsible section made of a tappable title panel with an arrow, and a nested MvxRecyclerView
 * of cell models underneath. Init inflates the layout, finds the child views and configures the
 * list. A tap on the title toggles IsExpanded, shows or hides the list and separator, rotates the
 * arrow and resumes or pauses every cell. Item clicks inside the nested list are passed on to the
 * ItemClick command of the nearest enclosing MvxRecyclerView. ItemsSource and Title store their
 * value and push it to the child views whenever those views exist.
 */
using System;
using System.Collections.ObjectModel;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Droid.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.DroidX.RecyclerView.ItemTemplates;
using static Android.Views.ViewGroup;

namespace Droid.Controls
{
    public class ExpandableCellView : LinearLayout
    {
        /// <summary>
        /// Arrow angles in degrees: 0 while collapsed, 180 while expanded.
        /// </summary>
        private const float InitialPosition = 0.0f;
        private const float RotatedPosition = 180f;
        private ImageView _arrowImageView;
        private LinearLayout _clickableArea;
        private ObservableCollection<BaseCellModel> _itemsSource;
        private MvxRecyclerView _recyclerView;
        private LinearLayout _separator;
        private string _title;
        private TextView _titleView;

        public ExpandableCellView(Context context)
            : base(context)
        {
            Init();
        }

        public ExpandableCellView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Init();
        }

        public ExpandableCellView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        public ExpandableCellView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Init();
        }

        /// <summary>
        /// Flipped only by the title click handler; assigning it directly changes neither
        /// visibility nor the arrow.
        /// </summary>
        public bool IsExpanded { get; set; }

        public ObservableCollection<BaseCellModel> ItemsSource
        {
            get => _itemsSource;
            set
            {
                // A null assignment is ignored, so the previous collection stays bound to the
                // list.
                if (value == null) return;

                _itemsSource = value;

                if (_recyclerView != null) _recyclerView.ItemsSource = _itemsSource;
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;

                // The null check covers assignment before Init has looked up the title view.
                if (_titleView != null) _titleView.Text = _title;
            }
        }

        private void _clickableArea_Click(object sender, EventArgs e)
        {
            RotateAnimation animation;
            // Each branch animates from the current angle to the other one, pivoting on the
            // arrow's centre (0.5 of its own width and height).
            if (IsExpanded)
            {
                animation = new RotateAnimation(RotatedPosition, InitialPosition, Dimension.RelativeToSelf, 0.5f,
                    Dimension.RelativeToSelf, 0.5f);
                _recyclerView.Visibility = ViewStates.Gone;
                _separator.Visibility = ViewStates.Gone;
            }
            else
            {
                animation = new RotateAnimation(InitialPosition, RotatedPosition, Dimension.RelativeToSelf, 0.5f,
                    Dimension.RelativeToSelf, 0.5f);
                _recyclerView.Visibility = ViewStates.Visible;
                _separator.Visibility = ViewStates.Visible;
            }

            // Toggled after the animation is chosen, so the loop below sees the new state: a
            // now-expanded section resumes its cells, a collapsed one pauses them.
            IsExpanded = !IsExpanded;

            animation.Duration = 200;
            // FillAfter keeps the arrow at its end angle once the animation finishes; without it
            // the arrow would jump back to its drawn orientation.
            animation.FillAfter = true;
            _arrowImageView.StartAnimation(animation);

            foreach (var cell in ItemsSource)
                if (IsExpanded)
                    cell.OnResume();
                else
                    cell.OnPause();
        }

        private void Init()
        {
            Inflate(Context, Resource.Layout.expandable_cell_view, this);
            _titleView = FindViewById<RobotoTextView>(Resource.Id.title_text_view);
            _clickableArea = FindViewById<LinearLayout>(Resource.Id.title_panel);
            _clickableArea.Click += _clickableArea_Click;
            _arrowImageView = FindViewById<ImageView>(Resource.Id.arrow_imageview);
            _separator = FindViewById<LinearLayout>(Resource.Id.separator);

            _recyclerView = FindViewById<MvxRecyclerView>(Resource.Id.data_recyclerview);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _recyclerView.ItemTemplateSelector = new ActionRecyclerTemplateSelector();
            // Draws the section divider between rows of the nested list.
            _recyclerView.AddItemDecoration(new RecyclerViewItemDecoration.SectionSolidColorDividerItemDecoration(
                Context, 16, Resource.Color.gray, 1));
            // The inner list does not scroll on its own, leaving scrolling to the outer container.
            _recyclerView.NestedScrollingEnabled = false;

            var itemClickCommand = new MvvmCross.Commands.MvxCommand<object>(data =>
            {
                // The parent is looked up at click time rather than in Init, since the ancestor
                // chain is only known once the view is attached.
                var parent = GetParentViewOfType<MvxRecyclerView>();

                // With no enclosing MvxRecyclerView, or one without an ItemClick command, the
                // click is dropped.
                parent?.ItemClick?.Execute(data);
            });

            _recyclerView.ItemClick = itemClickCommand;
        }

        /// <summary>
        /// Walks up the Parent chain and returns the first ancestor of type T, or null at the root.
        /// For example, a cell inside an outer MvxRecyclerView's item returns that outer recycler.
        /// </summary>
        private T GetParentViewOfType<T>() where T : View
        {
            var parent = Parent;

            while (true)
            {
                if (parent == null)
                    return null;

                if (parent is T tP)
                    return tP;

                parent = parent.Parent;
            }
        }
    }
}
