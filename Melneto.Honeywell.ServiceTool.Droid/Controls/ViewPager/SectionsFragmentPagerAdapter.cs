using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;

namespace Droid.Controls.ViewPager
{
    /// <summary>
    /// The pages of a SectionsViewPager, fragments of the given fragment manager; they come through the layout's
    /// bindings, which this host does not run, so it has no pages here
    /// </summary>
    public class SectionsFragmentPagerAdapter : PagerAdapter
    {
        public SectionsFragmentPagerAdapter(FragmentManager fragmentManager)
        {
        }
    }
}
