/*
 * Adapts a grouped country-code list for an Android list view: SetItemsSource flattens the groups
 * of an AndroidFlatteningCollection into one list and builds section tables, which the
 * ISectionIndexer members use for fast scrolling. GetView shows each item's text and, on the first
 * row of each section, its upper-cased first letter as a header. SetItemsSource must have received
 * a flattening collection before rows are drawn, because GetItem reads the flat list it builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using Application = Android.App.Application;

namespace Droid.Helpers
{
    public class CountryCodeListAdapter : MvxAdapter, ISectionIndexer
    {
        private IMvxAndroidBindingContext _context;
        public CountryCodeListAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
            _context = bindingContext;
        }

        /// <summary>
        /// Flat list of all group items in order; null until SetItemsSource receives a flattening
        /// collection.
        /// </summary>
        private List<object> _itemsSource;

        /// <summary>
        /// Section titles cut to 10 characters and upper-cased, handed to Android by GetSections.
        /// </summary>
        private Java.Lang.Object[] _sectionHeaders;
        /// <summary>
        /// _sectionLookup[section] is the flat position of a section's first item and
        /// _reverseSectionLookup[position] is the section of each flat item; groups of 2 and 3
        /// items give [0, 2] and [0, 0, 1, 1, 1].
        /// </summary>
        private List<int>          _sectionLookup;
        private List<int>          _reverseSectionLookup;

        public override int Count => base.Count;

        /// <summary>
        /// Returns 0 before any items are set; otherwise an out-of-range section throws from the
        /// list indexer.
        /// </summary>
        public int GetPositionForSection(int section)
        {
            if (_sectionLookup == null)
            {
                return 0;
            }
            return _sectionLookup[section];
        }

        /// <summary>
        /// Returns 0 before any items are set; otherwise each flat position maps to the index of
        /// its group.
        /// </summary>
        public int GetSectionForPosition(int position)
        {
            if (_reverseSectionLookup == null)
            {
                return 0;
            }
            return _reverseSectionLookup[position];
        }

        public Java.Lang.Object[] GetSections()
        {
            return _sectionHeaders;
        }

        /// <summary>
        /// Inflates a new PhoneCodeItemTemplate row on every call and fills it from the item at
        /// this flat position.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = LayoutInflater.From(Application.Context).Inflate(Resource.Layout.PhoneCodeItemTemplate, null);

            TextView nameTextView = view.FindViewById<TextView>(Resource.Id.primitiveTextView);
            TextView headerTextView = view.FindViewById<TextView>(Resource.Id.headerTextView);

            var item = GetItem(position);

            // Items that are not PrimitiveTextCellModel are returned as an unfilled row.
            if (!(item is PrimitiveTextCellModel textCell))
            {
                return view;
            }

            var textValue = textCell.Data;
            nameTextView.Text = textValue.ToString();
            // Data must render to at least one character, since Substring(0, 1) throws on an empty
            // string.
            headerTextView.Text = textValue.ToString().Substring(0, 1).ToUpper();
            // The header letter is Visible only on a section's first row, so each letter appears
            // once per group; Invisible keeps the row layout aligned.
            headerTextView.Visibility = IsElementAtHeaderPosition(item, position)
                ? ViewStates.Visible
                : ViewStates.Invisible;

            return view;
        }

        /// <summary>
        /// Null items leave the current state untouched, while any collection that is not a
        /// flattening collection clears every section table and the base source.
        /// </summary>
        protected override void SetItemsSource(System.Collections.IEnumerable items)
        {
            if (items == null)
            {
                return;
            }
            var flattenedSource = items as AndroidFlatteningCollection<BaseCellModel>;
            if (flattenedSource == null)
            {
                _itemsSource          = null;
                _sectionHeaders       = null;
                _sectionLookup        = null;
                _reverseSectionLookup = null;
                base.SetItemsSource(null);
                return;
            }

            _itemsSource          = new List<object>();
            _sectionLookup        = new List<int>();
            _reverseSectionLookup = new List<int>();
            List<string> sectionTitles = new List<string>();

            var counter = 0;
            // For each group, records its start offset in the flat list, its title and one reverse
            // entry per item, then appends its items; counter is the group index.
            foreach (var group in flattenedSource.Groups)
            {
                _sectionLookup.Add(_itemsSource.Count);
                sectionTitles.Add(group.Title);
                for (int i = 0; i < group.Items.Count; i++)
                {
                    _reverseSectionLookup.Add(counter);
                }
                _itemsSource.AddRange(group.Items.Select(x => x));
                counter++;
            }

            // A 14-character title keeps only its first 10 characters here, before being
            // upper-cased in CreateJavaStringArray.
            _sectionHeaders = CreateJavaStringArray(sectionTitles.Select(x => x.Length > 10 ? x.Substring(0, 10) : x).ToList());

            // The base adapter gets the same flat list, so its positions match both lookup tables.
            base.SetItemsSource(_itemsSource);
        }

        private Java.Lang.Object[] CreateJavaStringArray(List<string> inputList)
        {
            if (inputList == null)
            {
                return null;
            }
            
            var outputList = new Java.Lang.Object[inputList.Count];
            for (int i = 0; i < inputList.Count; i++)
            {
                // Each title becomes a Java string upper-cased with Java's ToUpperCase, as the
                // section indexer returns Java objects.
                outputList[i] = new Java.Lang.String(inputList[i]).ToUpperCase();
            }
            return outputList;
        }

        private object GetItem(int position)
        {
            return _itemsSource.ElementAt(position);
        }

        /// <summary>
        /// Scans the section start positions; the data argument is not used in the test.
        /// </summary>
        private bool IsElementAtHeaderPosition(object data, int position)
        {
            return _sectionLookup.Any(s => s == position);
        }
    }
}
