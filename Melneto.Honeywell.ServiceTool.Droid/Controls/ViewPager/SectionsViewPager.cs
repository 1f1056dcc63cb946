using Android.Content;
using Android.Util;

namespace Droid.Controls.ViewPager
{
    /// <summary>
    /// The pager of a section's sub-sections, whose tabs NavigationSectionView shows in its toolbar
    /// </summary>
    public class SectionsViewPager : global::AndroidX.ViewPager.Widget.ViewPager
    {
        /// <summary>
        /// Code and XML constructors. All paging behaviour comes from ViewPager itself.
        /// </summary>
        public SectionsViewPager(Context context)
            : base(context)
        {
        }

        public SectionsViewPager(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }
    }
}
