/*
 * Two collection helpers: a non-empty check that treats null as empty, and a bulk add into an
 * ObservableCollection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions
{
    public static class CollectionExtensions
    {
        public static bool AnyOrNull<T>(this IEnumerable<T> collection)
        {
            if (collection != null && collection.Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing when either argument is null or items is empty. Null items are skipped, and
        /// each Add raises its own change notification.
        /// </summary>
        public static void AddAll<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
            where T : class
        {
            if (collection == null || items == null || !items.Any())
            {
                return;
            }

            foreach (var item in items)
            {
                if (item != null)
                {
                    collection.Add(item);
                }
            }
        }
    }
}
