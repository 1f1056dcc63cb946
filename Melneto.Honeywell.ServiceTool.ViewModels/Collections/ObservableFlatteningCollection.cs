/*
 * Presents a read-only flat view of every item from every group in an observable group list, and
 * turns changes into list-level collection notifications whose indexes point into that flat
 * sequence. The constructor subscribes to the group list and to each group's inner collection that
 * raises change events. Group changes go to dedicated handlers that also update the per-group
 * subscriptions, while inner changes go through OnInnerChanged. Every handler first discards the
 * cached flat list, so any read made while listeners run rebuilds it from the current groups
 * through EnsureCache. Flat indexes come from summing the sizes of the groups that precede a
 * position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using MvvmCross.WeakSubscription;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Collections
{
    public class ObservableFlatteningCollection<TGroup, TItem> : ICollection<TItem>, IList, INotifyCollectionChanged, IDisposable
    {
        public readonly ObservableCollection<TGroup> Groups;

        /// <summary>
        /// Maps a group to its item collection. FindIndexOfGroup compares the results by reference,
        /// so the map must return the same collection instance for a group on every call.
        /// </summary>
        protected readonly Func<TGroup, ICollection<TItem>> InnerItemsMap;

        private readonly IDisposable _groupsSubscription;

        /// <summary>
        /// Holds one weak subscription per group to that group's inner collection, keyed by group
        /// instance. Groups whose inner collection doesn't raise change events have no entry.
        /// </summary>
        private readonly IDictionary<TGroup, IDisposable> _innerSubscriptions;

        private readonly object _cacheLocker = new object();
        
        /// <summary>
        /// Holds a flat snapshot of all items. EnsureCache builds it lazily, and ClearCache sets it
        /// to null whenever any change arrives.
        /// </summary>
        private IList<TItem> _cachedItems;

        public ObservableFlatteningCollection(ObservableCollection<TGroup> groups, Func<TGroup, ICollection<TItem>> innerItemsMap)
        {
            Groups = groups;
            InnerItemsMap = innerItemsMap;
            _groupsSubscription = Groups.WeakSubscribe(OnGroupsChanged);
            // Must be created before SubscribeToGroupsChanges runs on the next line, because that
            // method adds entries to it.
            _innerSubscriptions = new Dictionary<TGroup, IDisposable>();
            SubscribeToGroupsChanges(Groups);
        }

        protected void OnGroupsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Clears the cache before raising any event, so handlers that read Count or enumerate
            // see the new group layout rather than a stale snapshot.
            ClearCache();

            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    HandleGroupsAdded(args.NewItems.Cast<TGroup>(), args.NewStartingIndex);
                    break;

                case NotifyCollectionChangedAction.Move:
                    HandleGroupsMoved(args.OldItems.Cast<TGroup>(), args.OldStartingIndex, args.NewStartingIndex);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    HandleGroupsRemoved(args.OldItems.Cast<TGroup>(), args.OldStartingIndex);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    HandleGroupsReplaced(args.OldItems.Cast<TGroup>(), args.NewItems.Cast<TGroup>(), args.OldStartingIndex);
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // A reset carries no old items. All inner subscriptions are dropped, and
                    // listeners are told to re-read the whole list.
                    UnsubscribeFromAllGroups();
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    break;
            }
        }

        /// <summary>
        /// Runs after Groups already contains the new groups, so the items of the groups before
        /// newGroupsStartingIndex give the flat start. For example, groups of sizes 3 and 2 before
        /// insert point 2 give flat index 5.
        /// </summary>
        private void HandleGroupsAdded(IEnumerable<TGroup> newGroups, int newGroupsStartingIndex)
        {
            SubscribeToGroupsChanges(newGroups);

            var addedItems = newGroups.SelectMany(InnerItemsMap).ToList();
            var firstNewItemIndex = GetFirstGroupItemIndex(newGroupsStartingIndex);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addedItems, firstNewItemIndex));
        }

        /// <summary>
        /// Groups no longer holds the removed groups, but the groups before
        /// removedGroupsStartingIndex are unchanged, so their summed sizes give where the removed
        /// items used to start. The removed items themselves are read from the group objects
        /// carried by the event.
        /// </summary>
        private void HandleGroupsRemoved(IEnumerable<TGroup> removedGroups, int removedGroupsStartingIndex)
        {
            UnsubscribeFromGroupsChanges(removedGroups);

            var removedItems = removedGroups.SelectMany(InnerItemsMap).ToList();
            var firstRemovedItemIndex = GetFirstGroupItemIndex(removedGroupsStartingIndex);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedItems, firstRemovedItemIndex));
        }

        /// <summary>
        /// Old and new items are reported as a single Replace, starting at the flat position of the
        /// replaced groups.
        /// </summary>
        private void HandleGroupsReplaced(IEnumerable<TGroup> removedGroups, IEnumerable<TGroup> newGroups, int groupsStartingIndex)
        {
            UnsubscribeFromGroupsChanges(removedGroups);
            SubscribeToGroupsChanges(newGroups);

            var itemsStartingIndex = GetFirstGroupItemIndex(groupsStartingIndex);

            var newItems = newGroups.SelectMany(InnerItemsMap).ToList();
            var removedItems = removedGroups.SelectMany(InnerItemsMap).ToList();

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItems, removedItems, itemsStartingIndex));
        }

        /// <summary>
        /// Groups already has the moved groups at their new place, so the old flat index is found
        /// by leaving them out. For example, with A(3), B(2), C(4) becoming C, A, B after C moves
        /// from 2 to 0, the remaining groups A and B sum to 5, which was C's old flat start; the
        /// new start is 0.
        /// </summary>
        private void HandleGroupsMoved(IEnumerable<TGroup> movedGroups, int removedGroupsStartingIndex, int newGroupsStartingIndex)
        {
            var movedItems = movedGroups.SelectMany(InnerItemsMap).ToList();
            var movedItemsOldIndex = GetFirstGroupItemIndex(removedGroupsStartingIndex, movedGroups);
            var movedItemsNewIndex = GetFirstGroupItemIndex(newGroupsStartingIndex);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, movedItems, movedItemsNewIndex, movedItemsOldIndex));
        }

        /// <summary>
        /// The sender is an inner collection, so its group is found by reference first, and then
        /// the group-local indexes are shifted into flat ones.
        /// </summary>
        protected void OnInnerChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            ClearCache();

            var groupIndex = FindIndexOfGroup(sender);

            NotifyCollectionChangedEventArgs newArgs;

            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    newArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, args.NewItems, GetGlobalItemIndex(groupIndex, args.NewStartingIndex));
                    break;

                case NotifyCollectionChangedAction.Move:
                    newArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, args.NewItems, GetGlobalItemIndex(groupIndex, args.NewStartingIndex), GetGlobalItemIndex(groupIndex, args.OldStartingIndex));
                    break;

                case NotifyCollectionChangedAction.Remove:
                    newArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, args.OldItems, GetGlobalItemIndex(groupIndex, args.OldStartingIndex));
                    break;

                case NotifyCollectionChangedAction.Replace:
                    newArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, args.NewItems, args.OldItems, GetGlobalItemIndex(groupIndex, args.NewStartingIndex));
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // A reset inner collection gives no removed items, so it can't be mapped to a
                    // flat change. Inner collections must be emptied by individual removals.
                    throw new NotSupportedException("Resetting of inner collection is not supported. Please use Remove for all items.");

                default:
                    throw new NotSupportedException("Unknown collection change: " + args.Action);
            }

            OnCollectionChanged(newArgs);
        }

        /// <summary>
        /// Scans linearly and returns the first group whose mapped collection is the very instance
        /// given, or -1 when none matches.
        /// </summary>
        protected int FindIndexOfGroup(object innerItems)
        {
            for (int index = 0; index < Groups.Count; index++)
            {
                if (ReferenceEquals(InnerItemsMap(Groups[index]), innerItems))
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Virtual source of the flattened sequence, enumerated once per cache rebuild.
        /// </summary>
        protected virtual IEnumerable<TItem> GetItems()
        {
            return Groups.SelectMany(InnerItemsMap);
        }

        protected void ClearCache()
        {
            _cachedItems = null;
        }

        /// <summary>
        /// Uses double-checked locking. The unlocked read returns an existing snapshot without
        /// taking the lock, and the second read inside the lock stops two threads that both saw
        /// null from each building a list.
        /// </summary>
        protected IList<TItem> EnsureCache()
        {
            var items = _cachedItems;
            if (items == null)
            {
                lock (_cacheLocker)
                {
                    items = _cachedItems;
                    if (items == null)
                    {
                        items = GetItems().ToList();
                        _cachedItems = items;
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Reported as fixed-size and read-only, and every mutating member below throws
        /// NotSupportedException.
        /// </summary>
        bool IList.IsFixedSize => true;

        public bool IsReadOnly => true;

        public int Count => EnsureCache().Count;

        bool ICollection.IsSynchronized => true;

        /// <summary>
        /// Callers that lock SyncRoot share the lock that EnsureCache takes while building the
        /// snapshot.
        /// </summary>
        object ICollection.SyncRoot => _cacheLocker;

        object IList.this[int index]
        {
            // Indexes into the flat snapshot, so index 0 is the first item of the first non-empty
            // group.
            get => EnsureCache()[index];
            set => throw new NotSupportedException();
        }

        public bool Contains(TItem item)
        {
            return EnsureCache().Contains(item);
        }

        bool IList.Contains(object value)
        {
            // Values not of type TItem, including null, give false instead of an invalid cast.
            return value is TItem && EnsureCache().Contains((TItem)value);
        }

        int IList.IndexOf(object value)
        {
            // Values not of type TItem, including null, give -1.
            return value is TItem ? EnsureCache().IndexOf((TItem)value) : -1;
        }

        public IEnumerator<TItem> GetEnumerator()
        {
            // Enumerates the snapshot list; a later change only nulls the field and doesn't alter
            // this list.
            return EnsureCache().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return EnsureCache().GetEnumerator();
        }

        public void Add(TItem item)
        {
            throw new NotSupportedException();
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        void IList.Clear()
        {
            throw new NotSupportedException();
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        public bool Remove(TItem item)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(TItem[] array, int arrayIndex)
        {
            EnsureCache().CopyTo(array, arrayIndex);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            // Accepts only arrays typed as TItem[]; any other array type raises
            // InvalidOperationException.
            if (array is TItem[])
            {
                EnsureCache().CopyTo((TItem[])array, index);
            }
            else
            {
                throw new InvalidOperationException("Target array must be of type " + typeof(TItem));
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            CollectionChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if a group already has a subscription, so the
        /// same group instance can't be subscribed twice.
        /// </summary>
        private void SubscribeToGroupsChanges(IEnumerable<TGroup> groups)
        {
            foreach (var group in groups)
            {
                var inner = InnerItemsMap(group) as INotifyCollectionChanged;
                if (inner != null)
                {
                    _innerSubscriptions.Add(group, inner.WeakSubscribe(OnInnerChanged));
                }
            }
        }

        /// <summary>
        /// Groups without an entry are skipped, which covers groups whose inner collection doesn't
        /// raise change events.
        /// </summary>
        private void UnsubscribeFromGroupsChanges(IEnumerable<TGroup> groups)
        {
            foreach (var group in groups)
            {
                IDisposable subscription;
                if (_innerSubscriptions.TryGetValue(group, out subscription))
                {
                    subscription.Dispose();
                    _innerSubscriptions.Remove(group);
                }
            }
        }

        private void UnsubscribeFromAllGroups()
        {
            foreach (var subscription in _innerSubscriptions.Values)
            {
                subscription.Dispose();
            }

            _innerSubscriptions.Clear();
        }

        private int GetFirstGroupItemIndex(int groupIndex)
        {
            // Sums the sizes of the groups before groupIndex, and -1 stays -1. For example, sizes
            // 3, 2, 4 with groupIndex 2 give 5, and groupIndex 0 gives 0 through DefaultIfEmpty.
            return groupIndex == -1 ? -1 : Groups.Take(groupIndex).Select((g, index) => GetFinalGroupItemsCount(g, index)).DefaultIfEmpty().Sum();
        }

        private int GetFirstGroupItemIndex(int groupIndex, IEnumerable<TGroup> ignoredGroups)
        {
            // Computes the same sum over Groups with ignoredGroups left out. Except also drops
            // repeated groups, and the index passed to GetFinalGroupItemsCount is the position in
            // the filtered sequence.
            return groupIndex == -1 ? -1 : Groups.Except(ignoredGroups).Take(groupIndex).Select((g, index) => GetFinalGroupItemsCount(g, index)).DefaultIfEmpty().Sum();
        }

        protected virtual int GetGlobalItemIndex(int groupIndex, int itemIndex)
        {
            // For example, groupIndex 2 after groups of sizes 3 and 2, with itemIndex 1, gives 6;
            // itemIndex -1 stays -1.
            return itemIndex == -1 ? -1 : GetFirstGroupItemIndex(groupIndex) + itemIndex;
        }

        /// <summary>
        /// Virtual hook for the size each group takes up in the flat index math; by default it is
        /// the inner collection's Count.
        /// </summary>
        protected virtual int GetFinalGroupItemsCount(TGroup group, int groupIndex)
        {
            return InnerItemsMap(group).Count;
        }

        /// <summary>
        /// Releases every per-group inner subscription and empties the dictionary.
        /// </summary>
        public void Dispose()
        {
            UnsubscribeFromAllGroups();
        }
    }
}
