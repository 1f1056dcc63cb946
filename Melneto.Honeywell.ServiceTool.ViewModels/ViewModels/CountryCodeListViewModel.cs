/*
 * Shows the country list as alphabetical sections and returns the tapped entry to the screen that
 * opened it. Prepare copies the navigation parameter's IsCountryCodeVisible flag. Initialize then
 * reads that flag to pick the title and to pass it into each CountryCodeViewModel, so MvvmCross's
 * Prepare-before-Initialize order matters. Initialize groups the domain's country codes by the
 * upper-cased first letter of their names and hands the sections to SetCells. SelectCodeCommand
 * routes a tapped cell to SelectedCode, which publishes the choice and closes the view.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using System.Linq;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class CountryCodeListViewModel : DomainViewModelBase, IMvxViewModel<CountryCodeListViewModel.Parameter>
    {
        private bool _isCountryCodeVisible;

        public bool IsCountryCodeVisible
        {
            get { return _isCountryCodeVisible; }
            set
            {
                if (_isCountryCodeVisible == value)
                    return;

                _isCountryCodeVisible = value;

                RaisePropertyChanged(() => IsCountryCodeVisible);
            }
        }

        private IMvxAsyncCommand<PrimitiveTextCellModel> _selectCodeCommand;

        public IMvxAsyncCommand<PrimitiveTextCellModel> SelectCodeCommand
        {
            get { return _selectCodeCommand ??= new MvxAsyncCommand<PrimitiveTextCellModel>(SelectedCode); }
        }

        private readonly IMvxMessenger _messenger;

        public CountryCodeListViewModel(IServiceToolDomainStorage domainStorage, IMvxMessenger messenger) : base(domainStorage)
        {
            _messenger = messenger;
        }

        /// <summary>
        /// Navigation parameter. A caller that passes a new Parameter without setting the flag gets
        /// codes shown, because the flag defaults to true.
        /// </summary>
        public class Parameter
        {
            public bool IsCountryCodeVisible { get; set; } = true;
        }

        public void Prepare(Parameter param)
        {
            IsCountryCodeVisible = param.IsCountryCodeVisible;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            
            Title = IsCountryCodeVisible ? GetLocalizedString("Title") : GetLocalizedString("CountryTitle");

            var countryCodes = DomainStorage.CountryCodes.GetCountryCodes();

            var countryCodeGroups = new Dictionary<string, List<BaseCellModel>>();

            foreach (var countryCode in countryCodes)
            {
                // Every Name must be non-empty here. Grouping ignores case through ToUpper, so
                // "albania" and "Austria" both land in section "A", in the order the domain
                // returned them.
                string firstLetter = countryCode.Name.Substring(0, 1).ToUpper();
                if (!countryCodeGroups.ContainsKey(firstLetter))
                {
                    countryCodeGroups.Add(firstLetter, new List<BaseCellModel>());
                }

                countryCodeGroups[firstLetter].Add(new PrimitiveTextCellModel(new CountryCodeViewModel(countryCode.Id, countryCode.Name, countryCode.Code, IsCountryCodeVisible)));
            }

            // Sorts the sections by their letter key so SetCells receives them alphabetically.
            // Entries inside a section are not re-sorted.
            countryCodeGroups = countryCodeGroups.OrderBy(x => x.Key).ToDictionary(x => x.Key, x => x.Value);

            var sortedTitledCollection = new List<TitledCollection<BaseCellModel>>();

            foreach (var group in countryCodeGroups)
            {
                sortedTitledCollection.Add(new TitledCollection<BaseCellModel>(group.Key, group.Value));
            }
            
            SetCells(sortedTitledCollection);
        }

        public async Task SelectedCode(PrimitiveTextCellModel code)
        {
            // The cast holds because every cell built in Initialize wraps a CountryCodeViewModel.
            // Publishing comes before Close so the listener gets the selection while this view is
            // still open.
            var message = new NavigationBackMessage<CountryCodeViewModel>(this, (CountryCodeViewModel) code.Data);
            _messenger.Publish(message, false);

            await _navigationService.Close(this);
        }
    }
}
