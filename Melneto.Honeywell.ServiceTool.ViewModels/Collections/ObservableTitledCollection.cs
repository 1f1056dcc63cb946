/*
 * Gives a titled collection an ObservableCollection for its items and a Title that raises
 * PropertyChanged. It also adds bulk removal helpers that remove items one at a time, so each
 * removal raises its own Remove notification.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Collections
{
    public class ObservableTitledCollection<T> : TitledCollection<T>, INotifyPropertyChanged
    {
        private string _title;

        /// <summary>
        /// Raises PropertyChanged only when the value differs by ordinal comparison. The base
        /// constructor's assignment also runs through here, before any handler can be attached.
        /// </summary>
        public override string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value))
                    return;

                _title = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Title)));
            }
        }

        /// <summary>
        /// The cast holds because every constructor hands an ObservableCollection to the base.
        /// </summary>
        public new ObservableCollection<T> Items => (ObservableCollection<T>)base.Items;

        public ObservableTitledCollection(string title, ObservableCollection<T> items)
            : base(title, items)
        {
        }

        /// <summary>
        /// The cast selects the IEnumerable overload, which copies the items into a new
        /// ObservableCollection.
        /// </summary>
        public ObservableTitledCollection(string title, params T[] items)
            : this(title, (IEnumerable<T>)items)
        {
        }

        public ObservableTitledCollection(string title, IEnumerable<T> items)
            : this(title, new ObservableCollection<T>(items))
        {
        }

        public ObservableTitledCollection(ObservableCollection<T> items)
            : base(items)
        {
        }

        public ObservableTitledCollection(params T[] items)
            : this((IEnumerable<T>)items)
        {
        }

        public ObservableTitledCollection(IEnumerable<T> items)
            : this(new ObservableCollection<T>(items))
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Iterates an array copy, since ObservableCollection throws when changed during
        /// enumeration. Removing item by item raises Remove events rather than the Reset that
        /// OnInnerChanged in ObservableFlatteningCollection rejects.
        /// </summary>
        public void RemoveAllItems()
        {
            if (Items.Any())
            {
                foreach (var item in Items.ToArray())
                {
                    Items.Remove(item);
                }
            }
        }

        public void RemoveAllFromIndex(int index)
        {
            // Count is fixed at the start, and the same index is removed on each pass as later
            // items shift down. For example, count 5 and index 2 remove three items, leaving two;
            // an index at or past Count removes nothing.
            for (int i = Items.Count, j = index; j < i; j++)
            {
                Items.RemoveAt(index);
            }
        }
    }
}
