/*
 * Narrows the solid colour divider so that separators are skipped around section separator rows
 * and title rows. For each child it reads the MvvmCross view holder's DataContext. It then asks
 * whether the row after it is a section separator.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Views;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using MvvmCross.DroidX.RecyclerView;
using AndroidX.RecyclerView.Widget;

namespace Droid.Controls.RecyclerViewItemDecoration
{
    public class SectionSolidColorDividerItemDecoration : SolidColorDividerItemDecoration
    {
        /// <summary>
        /// Matching uses the exact runtime type, so subclasses of these models still get a
        /// separator.
        /// </summary>
        private readonly Type[] _ignoredTypes = new[]
        {
            typeof(SectionGroupSepatorCellModel),
            typeof(TitleCellModel)
        };

        /// <summary>
        /// The last-item mode is always Show, whatever the caller passes.
        /// </summary>
        public SectionSolidColorDividerItemDecoration(Context context, int paddingLeft = 0, int resColorId = Resource.Color.separator, int height=1) : base(context, paddingLeft, DividerLastItemMode.Show, resColorId, height)
        {

        }

        public override bool OnShowSeparatorAfterItem(View child, RecyclerView recyclerView)
        {
            var viewHolder = recyclerView.GetChildViewHolder(child);
            var context = (viewHolder as MvxRecyclerViewHolder)?.DataContext;

            // When the next layout position is past the adapter's item count, the child is the
            // final item and gets no separator.
            var nextIndex = recyclerView.GetChildLayoutPosition(child) +1;
            if (nextIndex >= recyclerView.GetAdapter()!.ItemCount)
                return false;

            // This is null when the next row is not laid out. The check is then skipped, and the
            // current row's type alone decides.
            var nextChild = recyclerView.FindViewHolderForLayoutPosition(nextIndex)?.ItemView;
            if (nextChild != null)
            {
                var nextViewHolder = recyclerView.GetChildViewHolder(nextChild);
                var nextContext = (nextViewHolder as MvxRecyclerViewHolder)?.DataContext;
                if (nextContext is SectionGroupSepatorCellModel)
                    return false;
            }

            if (context != null)
            {
                if (_ignoredTypes.Contains(context.GetType()))
                    return false;
            }

            return true;
        }
    }
}
