/*
 * Pairs a title and a subtitle with an item collection, and enumerates the items directly so an
 * instance can be used as a sequence.
 */
using System.Collections;
using System.Collections.Generic;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Collections
{
    public class TitledCollection<T> : IEnumerable<T>
    {
        public virtual string Title { get; set; }

        public virtual string Subtitle { get; set; }

        public ICollection<T> Items { get; }

        /// <summary>
        /// The params array becomes Items itself, so Items is fixed-size and adding or removing
        /// through it throws NotSupportedException.
        /// </summary>
        public TitledCollection(string title, params T[] items)
            : this(title, items, "")
        {
        }

        public TitledCollection(string title, ICollection<T> items, string subtitle = "")
        {
            Title = title;
            Subtitle = subtitle;
            Items = items;
        }

        /// <summary>
        /// Title and Subtitle stay null with this constructor.
        /// </summary>
        public TitledCollection(ICollection<T> items)
        {
            Items = items;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
