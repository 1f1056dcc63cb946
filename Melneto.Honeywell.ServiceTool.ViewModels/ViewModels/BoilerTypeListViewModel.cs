/*
 * Lists the boiler types to choose from, optionally limited to one brand, and returns the chosen
 * type to the previous page. Prepare builds the list from domain storage. Selecting an item
 * publishes it as a NavigationBackMessage and then closes this page.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class BoilerTypeListViewModel : DomainViewModelBase,
       IMvxViewModel<BoilerTypeListViewModel.Parameter>
    {
        /// <summary>
        /// BrandId -1 means no brand filter, so every type is listed.
        /// </summary>
        public class Parameter
        {
            public int BrandId { get; set; } = -1;
        }

        private readonly IMvxMessenger _messenger;

        private List<BoilerTypeModel> _itemsSource;
        private IMvxAsyncCommand<BoilerTypeModel> _selectCommand;

        public IMvxAsyncCommand<BoilerTypeModel> SelectCommand => _selectCommand ?? (_selectCommand =
            new MvxAsyncCommand<BoilerTypeModel>(item => SelectedItem(item)));

        public List<BoilerTypeModel> ItemsSource
        {
            get
            {
                return _itemsSource;
            }
            set
            {
                // Lists are compared by reference, so only assigning a different list raises a
                // change notification. Adding to the current list does not.
                if (object.Equals(_itemsSource, value))
                    return;
                _itemsSource = value;
                RaisePropertyChanged(nameof(ItemsSource));
            }
        }
        public BoilerTypeListViewModel(IServiceToolDomainStorage domainStorage, IMvxMessenger messenger) : base(domainStorage)
        {
            _messenger = messenger;
        }

        public async Task SelectedItem(BoilerTypeModel item)
        {
            NavigationBackMessage<BoilerTypeModel> message = new NavigationBackMessage<BoilerTypeModel>(this, item);
            // The choice is published before the page closes, so subscribers receive it before
            // this page is gone.
            _messenger.Publish(message, false);
            await _navigationService.Close(this);
        }

        public void Prepare(Parameter param)
        {
            ItemsSource = new List<BoilerTypeModel>();
            foreach (BoilerType boilerType in param.BrandId == -1 ? DomainStorage.Boilers.GetTypes() : DomainStorage.Boilers.GetTypes(param.BrandId))
            {
                // Uses the localized text when the type has a localized key, and otherwise the raw
                // Name. For example, an empty key shows Name unchanged.
                ItemsSource.Add(new BoilerTypeModel(boilerType.Id, string.IsNullOrEmpty(boilerType.NameLocalizedKey) ? boilerType.Name : GetDatabaseLocalizedText(boilerType.NameLocalizedKey)));
            }
        }
    }
}
