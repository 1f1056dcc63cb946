/*
 * Builds the side menu, navigates when an item is clicked and tracks which item is selected. The
 * list lives in a static field, so every MainViewModel instance and the static
 * RefreshNotificationCount share one collection. It is built lazily on the first MenuItems read.
 * OnLanguageChanged rebuilds it so the titles pick up the new language, and PrepareMenuItems
 * carries the current selection over into the new list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross;
using MvvmCross.Commands;
using Melneto.Honeywell.ServiceTool.Localization;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class MainViewModel : DomainViewModelBase
    {
        /// <summary>
        /// Static, so one menu list is shared by all instances and remains after an instance is
        /// gone.
        /// </summary>
        private static IList<MenuItemCellModel> _menuItems;

        private MvxAsyncCommand<MenuItemCellModel> _menuItemClickCommand;

        public IList<MenuItemCellModel> MenuItems
        {
            get
            {
                // Built on first read. Later reads return the same list until a language change
                // rebuilds it.
                if (_menuItems == null)
                {
                    PrepareMenuItems();
                }

                return _menuItems;
            } //end get
        } //end property MenuItems

        public MvxAsyncCommand<MenuItemCellModel> MenuItemClickCommand
        {
            get
            {
                // Created on first access and wraps OnMenuItemClick, passing this view model as
                // the sender.
                _menuItemClickCommand = _menuItemClickCommand ?? new MvxAsyncCommand<MenuItemCellModel>(async item =>
                {
                    await OnMenuItemClick(this, item);
                });
                return _menuItemClickCommand;
            }
        } //end property MenuItemClickCommand


        public MainViewModel(IServiceToolDomainStorage domainStorage) : base(domainStorage)
        {
        }


        /// <summary>
        /// Declared async void because it overrides a void method. The menu is rebuilt first, then
        /// bindings are told to reread MenuItems.
        /// </summary>
        protected override async void OnLanguageChanged()
        {
            PrepareMenuItems();

            await RaisePropertyChanged(() => MenuItems);
        }

        public async Task OnMenuItemClick(object sender, MenuItemCellModel selectedItem)
        {
            // Single needs exactly one selected item and throws InvalidOperationException
            // otherwise. Clicking the item that is already selected does nothing.
            if (selectedItem == null || MenuItems.Single(x => x.IsSelected).TargetViewModelType == selectedItem.TargetViewModelType)
            {
                return;
            }

            // Navigation happens first. If Navigate throws, the selection is not updated.
            await _navigationService.Navigate(selectedItem.TargetViewModelType);
            ChangeSelectedMenuItem(selectedItem.TargetViewModelType);
        }

        public void ChangeSelectedMenuItem(Type menuItemType)
        {
            // A null type is ignored and the selection stays as it was.
            if (menuItemType == null)
            {
                return;
            }

            foreach (var item in MenuItems)
            {
                // Selects each item whose target type matches and clears all others. A type not in
                // the menu leaves no item selected.
                item.IsSelected = item.TargetViewModelType == menuItemType;
            } //end foreach
        } //end method ChangeSelectedMenuItem

        /// <summary>
        /// Static, so callers can refresh badges without an instance. It does nothing before the
        /// menu has been built.
        /// </summary>
        public static void RefreshNotificationCount()
        {
            if (_menuItems != null)
            {
                foreach (var item in _menuItems)
                {
                    item.RefreshNotificationCount();
                } //end foreach
            } //end if
        } //end method RefreshNotificationCount

        private static void PrepareMenuItems()
        {
            // Keeps the selected destination across rebuilds. It falls back to HomeViewModel on
            // the first build or when nothing is selected.
            var selectedItem = _menuItems?.FirstOrDefault(x => x.IsSelected)?.TargetViewModelType ?? typeof(HomeViewModel);

            // Four items are created. Only Reports gets a count provider, which reads the report
            // count from the container's domain storage.
            _menuItems = new ObservableCollection<MenuItemCellModel>()
            {
                new MenuItemCellModel(LocalizedStrings.GetString("MainViewModel.MenuHome"), typeof(HomeViewModel), selectedItem == typeof(HomeViewModel)),
                new MenuItemCellModel(LocalizedStrings.GetString("MainViewModel.MenuReports"), typeof(ReportsViewModel), selectedItem == typeof(ReportsViewModel),
                    () => Mvx.IoCProvider.Resolve<IServiceToolDomainStorage>().ServiceReports.GetReportsCount()),
                new MenuItemCellModel(LocalizedStrings.GetString("MainViewModel.MenuManuals"), typeof(ManualsViewModel), selectedItem == typeof(ManualsViewModel)),
                new MenuItemCellModel(LocalizedStrings.GetString("MainViewModel.MenuSettings"), typeof(SettingsViewModel), selectedItem == typeof(SettingsViewModel))
            };
        }
    }
}
