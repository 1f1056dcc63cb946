/*
 * Builds the flat list an Android list view binds to from titled sections, putting header items
 * made by the TitleItem and SubtitleItem factories ahead of each section's own items. The base
 * collection flattens the groups. The overrides here add the header items in three places: the
 * item enumeration, each group's item count and the global index of an item, so all three stay in
 * step. If a factory is left null, no section gets that kind of header item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Collections
{
    /// <summary>
    /// Flattens sections into one list for an Android list view: each section with a title starts with a
    /// title item, then a subtitle item when it has a subtitle, then its items
    /// </summary>
    public class AndroidFlatteningCollection<T> : ObservableFlatteningCollection<TitledCollection<T>, T>
    {
        public AndroidFlatteningCollection(IEnumerable<TitledCollection<T>> sections)
            : base(new ObservableCollection<TitledCollection<T>>(sections), section => section.Items)
        {
        }

        public Func<string, T> TitleItem { get; set; }

        public Func<string, T> SubtitleItem { get; set; }

        private bool HasTitleItem(TitledCollection<T> section) => TitleItem != null && !string.IsNullOrEmpty(section.Title);

        private bool HasSubtitleItem(TitledCollection<T> section) => SubtitleItem != null && !string.IsNullOrEmpty(section.Subtitle);

        /// <summary>
        /// For example, a section with title "A" and subtitle "B" gives 2, and one with a title
        /// only gives 1; an empty title or subtitle counts as none.
        /// </summary>
        private int GetHeaderItemsCount(TitledCollection<T> section) => (HasTitleItem(section) ? 1 : 0) + (HasSubtitleItem(section) ? 1 : 0);

        private IEnumerable<T> GetHeaderItems(TitledCollection<T> section)
        {
            if (HasTitleItem(section))
            {
                yield return TitleItem(section.Title);
            }

            if (HasSubtitleItem(section))
            {
                yield return SubtitleItem(section.Subtitle);
            }
        }

        protected override IEnumerable<T> GetItems()
        {
            return Groups.SelectMany(section => GetHeaderItems(section).Concat(InnerItemsMap(section)));
        }

        protected override int GetFinalGroupItemsCount(TitledCollection<T> group, int groupIndex)
        {
            return GetHeaderItemsCount(group) + base.GetFinalGroupItemsCount(group, groupIndex);
        }

        protected override int GetGlobalItemIndex(int groupIndex, int itemIndex)
        {
            // Shifts the base index past the section's header items, so item 0 of a section with a
            // title and a subtitle lands two places later; -1 stays -1 and is not shifted.
            return itemIndex == -1 ? -1 : GetHeaderItemsCount(Groups[groupIndex]) + base.GetGlobalItemIndex(groupIndex, itemIndex);
        }
    }
}
