/*
 * Cell models for rows that either open a page or show a drop-down list, as chosen by
 * DropDownListType. The base class keeps the click command in two fields: Disable clears the bound
 * command and Enable restores the one given at construction. The generic subclass adds an item
 * collection and always uses the DropDownList type.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.Types;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class DropDownListCellModel : BaseCellModel
    {
        private object _selectedItem;

        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (Equals(_selectedItem, value))
                    return;

                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));

                // A second PropertyChanged for SelectedItem is raised through the expression
                // overload, so listeners receive two notifications per change.
                RaisePropertyChanged(() => SelectedItem);
            }
        }

        /// <summary>
        /// Only the constructor taking onClick sets this field, so on instances built any other way
        /// Enable restores null.
        /// </summary>
        private IMvxAsyncCommand _onClickCommandBacking;
        private IMvxAsyncCommand _onClickCommand;
        public IMvxAsyncCommand OnClickCommand
        {
            get { return _onClickCommand; }
            private set
            {
                if (Equals(_onClickCommand, value))
                    return;

                _onClickCommand = value;
                RaisePropertyChanged(nameof(OnClickCommand));
            }
        }

        private DropDownListType _type;
        public DropDownListType Type
        {
            get { return _type; }
            private set
            {
                if (_type == value)
                    return;

                _type = value;
                RaisePropertyChanged(nameof(Type));
            }
        }

        public DropDownListCellModel(string title, DropDownListType type = DropDownListType.Page) : base(title)
        {
            Type = type;
        }

        public DropDownListCellModel(string title, IMvxAsyncCommand onClick, DropDownListType type = DropDownListType.Page) : base(title)
        {
            // Both fields get the same command, so the instance starts enabled and Enable can
            // restore it after a Disable.
            OnClickCommand = _onClickCommandBacking = onClick;
            Type = type;
        }

        public DropDownListCellModel(string title, object selectedItem, DropDownListType type = DropDownListType.Page) : base(title)
        {
            SelectedItem = selectedItem;
            Type = type;
        }

        public void Disable ()
        {
            OnClickCommand = null;
        }

        public void Enable ()
        {
            OnClickCommand = _onClickCommandBacking;
        }
    }

    public class DropDownListCellModel<T> : DropDownListCellModel
    {
        private ICollection<T> _items;

        public ICollection<T> Items
        {
            get { return _items; }
            private set
            {
                if (Equals(_items, value))
                    return;

                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        /// <summary>
        /// selectedItem is typed string even though Items holds T; it is stored unchanged in the
        /// base's object-typed SelectedItem.
        /// </summary>
        public DropDownListCellModel(string title, string selectedItem, ICollection<T> items) : base(title, selectedItem, DropDownListType.DropDownList)
        {
            Items = items;
        }

        /// <summary>
        /// This goes through the base (title, type) constructor, so SelectedItem stays null and no
        /// click command is set.
        /// </summary>
        public DropDownListCellModel(string title, ICollection<T> items) : base(title, DropDownListType.DropDownList)
        {
            Items = items;
        }
    }    
}
