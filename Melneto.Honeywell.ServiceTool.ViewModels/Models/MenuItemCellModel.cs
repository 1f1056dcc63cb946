/*
 * Menu entry with a title, a target view model type, a selection flag and an optional notification
 * count supplied by a callback.
 */
using System;
using System.ComponentModel;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models
{
    public class MenuItemCellModel : BaseCellModel, INotifyPropertyChanged
    {
        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        private readonly Func<int?> _notificationsCount;
        /// <summary>
        /// The count is recomputed on every read by invoking the callback, and it is null when none
        /// was given; bindings only re-read it after RefreshNotificationCount raises
        /// PropertyChanged.
        /// </summary>
        public int? NotificationsCount => _notificationsCount?.Invoke();

        public Type TargetViewModelType { get; }

        public MenuItemCellModel(string title, Type selectedViewModelType) : base(title)
        {
            // Title is assigned again after the base constructor has already received the same
            // value.
            Title = title;
            TargetViewModelType = selectedViewModelType;
        }

        public MenuItemCellModel(string title, Type typeViewModel, bool isSelected = false, Func<int?> notificationsCount = null) : base(title)
        {
            Title = title;
            TargetViewModelType = typeViewModel;
            IsSelected = isSelected;
            _notificationsCount = notificationsCount;
        }

        public void RefreshNotificationCount()
        {
            RaisePropertyChanged(() => NotificationsCount);
        }
    }
}
