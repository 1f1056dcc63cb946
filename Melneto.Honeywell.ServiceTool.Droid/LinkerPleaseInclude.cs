/*
 * Refers to widget events and properties, command and collection-change members, and MvvmCross
 * plugin and binding types, so the linker treats them as used and keeps them for reflection-based
 * data binding. No instance is needed. The bodies exist only to be compiled, so side effects such
 * as toggling a check box or incrementing progress have no bearing. When a binding starts using a
 * member that nothing else references, a matching line is needed here.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;

using Android.App;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using AndroidX.RecyclerView.Widget;

using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Json;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.Visibility.Platforms.Android;
using MvvmCross.ViewModels;

namespace Droid
{
    /// <summary>
    /// Keeps bindings and plugins from being removed by the linker.
    /// An instance of this class does not need to be created.
    /// </summary>
    public class LinkerPleaseInclude
    {
        public void Include(Button button)
        {
            // Reading and writing Text keeps both accessors, and subscribing keeps the Click
            // event.
            button.Click += (s, e) => button.Text = button.Text + "";
        }

        public void Include(CheckBox checkBox)
        {
            checkBox.CheckedChange += (sender, args) => checkBox.Checked = !checkBox.Checked;
        }

        public void Include(TextView text)
        {
            text.AfterTextChanged += (sender, args) => text.Text = text.Text + "";
            // Touches Hint as well as Text, so both can be bound.
            text.Hint = text.Hint + "";
        }

        public void Include(CompoundButton cb)
        {
            cb.CheckedChange += (sender, args) => cb.Checked = !cb.Checked;
        }

        public void Include(SeekBar sb)
        {
            sb.ProgressChanged += (sender, args) => sb.Progress = sb.Progress + 1;
        }

        public void Include(INotifyCollectionChanged changed)
        {
            // Reads every NotifyCollectionChangedEventArgs property, so all of their getters
            // survive linking.
            changed.CollectionChanged += (s, e) => { var test = "" + e.Action + e.NewItems + e.NewStartingIndex + e.OldItems + e.OldStartingIndex; };
        }

        public void Include(ICommand command)
        {
            // Keeps CanExecuteChanged, CanExecute and Execute, the three command members that
            // bindings call.
            command.CanExecuteChanged += (s, e) => { if (command.CanExecute(null)) command.Execute(null); };
        }

        /// <summary>
        /// Naming the plugin type as a parameter is the only reference needed here, so the bodies
        /// stay empty.
        /// </summary>
        public void Include(MvvmCross.Plugin.Json.Plugin p)
        {
        }

        public void Include(MvvmCross.Plugin.Messenger.Plugin p)
        {
        }

        public void Include(MvvmCross.Plugin.Visibility.Platforms.Android.Plugin p)
        {
        }

        public void Include(MvxNavigationService service, IMvxViewModelLoader loader)
        {
            service = new MvxNavigationService(loader, null, null);
        }

        public void Include(Activity act)
        {
            act.Title = act.Title + "";
        }

        public void Include(MvxPropertyInjector injector)
        {
            injector = new MvxPropertyInjector();
        }

        public void Include(INotifyPropertyChanged changed)
        {

            changed.PropertyChanged += (s, e) => { var test = e.PropertyName; };
        }

        /// <summary>
        /// Disposes both the passed-in context and a newly built one, which keeps the constructor
        /// and Dispose.
        /// </summary>
        public void Include(MvxTaskBasedBindingContext context)
        {
            context.Dispose();
            var context2 = new MvxTaskBasedBindingContext();
            context2.Dispose();
        }

        /// <summary>
        /// Keeps the item Click and LongClick events, the list's Click event and the ItemsSource
        /// setter used by RecyclerView bindings.
        /// </summary>
        public void Include(RecyclerView.ViewHolder vh, MvxRecyclerView list)
        {
            vh.ItemView.Click += (sender, args) => { };
            vh.ItemView.LongClick += (sender, args) => { };

            list.ItemsSource = null;
            list.Click += (sender, args) => { };
        }
    }
}
