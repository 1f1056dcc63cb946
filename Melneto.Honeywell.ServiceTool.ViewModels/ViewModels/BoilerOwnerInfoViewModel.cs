/*
 * Edits the owner (client) details of one boiler before a service report is created for it.
 * Navigation passes the boiler id and report type through Prepare. Initialize loads the boiler and
 * copies any stored detail into the form cells, and shows the two corporate cells only when the
 * stored data has a business id or VAT number. Both country dropdowns open the same country list
 * page, and the chosen country comes back through a messenger subscription. Save writes the cells
 * into a new or existing detail record and stores it, then inserts the service report and
 * redirects to reports.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.Types;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;


namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{

    public class BoilerOwnerInfoViewModel : BoilerNewViewModelBase, IMvxViewModel<BoilerOwnerInfoViewModel.Parameter>
    {
        /// <summary>
        /// Navigation argument. The defaults -1 and Unknown mean unset, and Initialize throws if
        /// either is still unset.
        /// </summary>
        public class Parameter
        {
            public SelectBoilerType Type { get; set; } = SelectBoilerType.Unknown;
            public bool IsNew { get; set; } = false;
            public int BoilerId { get; set; } = -1;
        }


        /// <summary>
        /// Holds the messenger subscription for the country selection. An MvvmCross subscription
        /// ends once its token is disposed or collected, so this field keeps it active.
        /// </summary>
        private readonly MvxSubscriptionToken _countryCodeToken;

        private IMvxAsyncCommand _discardCommand;
        private IMvxAsyncCommand _saveCommand;

        // Cells
        private DropDownListCellModel _countryCodeDDL;
        private DropDownListCellModel _countryDDL;
        private TextCellModel _nameTextCell;
        private TextCellModel _phoneNumberTextCell;
        private TextCellModel _emailTextCell;
        private TextCellModel _cityTextCell;
        private TextCellModel _addressTextCell;
        private TextCellModel _postcodeTextCell;
        private ButtonCellModel _addCorporateInfoButtonCell;
        private TextCellModel _bussinessIdTextCell;
        private TextCellModel _vatNumberTextCell;

        private Logic.Contracts.Domain.Entities.Users.Boiler _boilerModel;
        private Collections.ObservableTitledCollection<BaseCellModel> _form;
        private Logic.Contracts.Domain.Entities.Users.BoilerDetail _boilerDetailModel;
        private int _boilerId = -1;
        /// <summary>
        /// Must match whether the business id and VAT cells are in the form. ShowCorporateInfo
        /// inserts without checking, so a wrong flag would add the cells twice.
        /// </summary>
        private bool _isCorporateInfoAdded = false; // When visible, get false when hidden
        private SelectBoilerType _selectedType;

        public BoilerOwnerInfoViewModel(IServiceToolDomainStorage domainStorage, IMvxMessenger messenger) : base(domainStorage)
        {
            Title = GetLocalizedString("Title"); // page title

            _nameTextCell = GetTextCell("Name");
            _addressTextCell = GetTextCell("Address");
            _cityTextCell = GetTextCell("City");
            // OnMessageReceived sends items with IsCodeVisible false to this dropdown. The list is
            // opened with IsCountryCodeVisible false for that case.
            _countryDDL = new DropDownListCellModel(GetLocalizedString("Country"), new MvxAsyncCommand(async () =>
            {
                await _navigationService.Navigate<CountryCodeListViewModel, CountryCodeListViewModel.Parameter>(new CountryCodeListViewModel.Parameter() { IsCountryCodeVisible = false });
            }), DropDownListType.Page);
            _postcodeTextCell = GetTextCell("PostCode", 16);
            // Opened with default parameters. A returned item with IsCodeVisible true is sent to
            // this dropdown.
            _countryCodeDDL = new DropDownListCellModel(GetLocalizedString("CountryCode"), new MvxAsyncCommand(async () =>
            {
                await _navigationService.Navigate<CountryCodeListViewModel, CountryCodeListViewModel.Parameter>(new CountryCodeListViewModel.Parameter());
            }), DropDownListType.Page);
            _phoneNumberTextCell = new TextCellModel(GetLocalizedString("PhoneNumber"), TextInputType.Number) { MaxLength = 16 };
            _emailTextCell = new TextCellModel(
                GetLocalizedString("Email"),
                TextInputType.Email)
            {
                ValidationRegex = @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", // RFC 5322                   
                IsError = false,
                ErrorMessage = Localization.LocalizedStrings.GetString("EmailValidationMessage")
            };

            // Revalidates when the field loses focus, so a bad address is flagged before Save
            // checks it again.
            _emailTextCell.LostFocus += (sender, e) => { _emailTextCell.IsValid(); }; // on lost focus check
            // Toggles the corporate cells and switches the button text between add and remove,
            // changing the flag together with the cells.
            _addCorporateInfoButtonCell = new ButtonCellModel(GetLocalizedString("AddCorporateInfo"), new MvxCommand((() =>
            {
                if (_isCorporateInfoAdded == true) // if added remove
                {
                    _isCorporateInfoAdded = false;
                    HideCorporateInfo();
                    _addCorporateInfoButtonCell.Title = GetLocalizedString("AddCorporateInfo");
                }
                else
                {
                    _isCorporateInfoAdded = true;
                    ShowCorporateInfo();
                    _addCorporateInfoButtonCell.Title = GetLocalizedString("RemoveCorporateInfo");
                }
            })));
            _bussinessIdTextCell = GetTextCell("BusinessId", 16);
            _vatNumberTextCell = GetTextCell("VatNumber", 16);

            // Starting order is eight input cells with the button last. ShowCorporateInfo relies
            // on the button staying the final item.
            _form = new Collections.ObservableTitledCollection<BaseCellModel>(
                GetLocalizedString("Subtitle"), // Form subtitle
                _nameTextCell,
                _addressTextCell,
                _cityTextCell,
                _countryDDL,
                _postcodeTextCell,
                _countryCodeDDL,
                _phoneNumberTextCell,
                _emailTextCell,
                _addCorporateInfoButtonCell
            );

            SetCells(_form);

            // One subscription serves both dropdowns, because both return the same message type.
            _countryCodeToken = messenger.Subscribe<Messages.NavigationBackMessage<CountryCodeViewModel>>(OnMessageReceived);
        }

        /// <summary>
        /// MvvmCross calls this before Initialize, so the id and type are already set when
        /// Initialize checks them.
        /// </summary>
        public void Prepare(Parameter param)
        {
            _selectedType = param.Type;
            _boilerId = param.BoilerId;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Throws when Prepare was not given a boiler id or a known type.
            if (_boilerId == -1 || _selectedType == SelectBoilerType.Unknown)
            {
                throw new ArgumentException("Attribute 'boilerId' cannot be unset");
            }
            _boilerModel = DomainStorage.Boilers.GetBoiler(_boilerId);
            // With no stored detail, the cells stay empty and the corporate cells stay hidden.
            if (_boilerModel.BoilerDetail != null) // if there is a set boilerdetail (from before)
            {
                _cityTextCell.Value = _boilerModel.BoilerDetail.BoilerCity;
                _addressTextCell.Value = _boilerModel.BoilerDetail.BoilerAddress;

                _nameTextCell.Value = _boilerModel.BoilerDetail.ClientName;
                _addressTextCell.Value = _boilerModel.BoilerDetail.ClientAddress;
                _cityTextCell.Value = _boilerModel.BoilerDetail.ClientCity;
                // Rebuilt as a CountryCodeViewModel with the last argument false (name shown).
                // This matches how OnMessageReceived routes returned items.
                if (_boilerModel.BoilerDetail.ClientAddressCountry != null)
                    _countryDDL.SelectedItem = new CountryCodeViewModel(_boilerModel.BoilerDetail.ClientAddressCountry.Id, _boilerModel.BoilerDetail.ClientAddressCountry.Name, _boilerModel.BoilerDetail.ClientAddressCountry.Code, false);//false bec it is not code visible but instead name visible 
                else
                    _countryDDL.SelectedItem = null;
                _postcodeTextCell.Value = _boilerModel.BoilerDetail.ClientPostCode;
                if (_boilerModel.BoilerDetail.ClientPhoneCountry != null)
                    _countryCodeDDL.SelectedItem = new CountryCodeViewModel(_boilerModel.BoilerDetail.ClientPhoneCountry.Id, _boilerModel.BoilerDetail.ClientPhoneCountry.Name, _boilerModel.BoilerDetail.ClientPhoneCountry.Code, true);//true bec it is the code thats visible
                else
                    _countryCodeDDL.SelectedItem = null;

                _phoneNumberTextCell.Value = _boilerModel.BoilerDetail.ClientPhoneNumber;
                _emailTextCell.Value = _boilerModel.BoilerDetail.ClientEmail;
                _bussinessIdTextCell.Value = _boilerModel.BoilerDetail.ClientBusinessId;
                _vatNumberTextCell.Value = _boilerModel.BoilerDetail.ClientVatNumber;
                // Corporate cells open when either field has text. For example, an empty business
                // id with a VAT number set still shows both cells. The flag check stops the cells
                // being inserted twice or removed when absent.
                if (string.IsNullOrEmpty(_boilerModel.BoilerDetail.ClientVatNumber) && string.IsNullOrEmpty(_boilerModel.BoilerDetail.ClientBusinessId)) // opend detail page has corporateinfo and since it is null do not have corporateinfo open
                {
                    if (_isCorporateInfoAdded == true)
                        HideCorporateInfo();
                    _isCorporateInfoAdded = false;
                    _addCorporateInfoButtonCell.Title = GetLocalizedString("AddCorporateInfo");
                }
                else
                {
                    if (_isCorporateInfoAdded == false)
                        ShowCorporateInfo();
                    _isCorporateInfoAdded = true;
                    _addCorporateInfoButtonCell.Title = GetLocalizedString("RemoveCorporateInfo");
                }

            }
        }

        /// <summary>
        /// Removes both corporate cells. The flag must be cleared alongside so that it agrees with
        /// the form.
        /// </summary>
        private void HideCorporateInfo()
        {
            _form.Items.Remove(_vatNumberTextCell);
            _form.Items.Remove(_bussinessIdTextCell);
        }
        private void ShowCorporateInfo() // hack not the most elegant, should be the same order in list and when inserting always compared to last item and insert above that item (not always default list item)
        {
            // Example: the starting form has 9 items. The business id goes in at index 8 and the
            // count becomes 10, then the VAT cell goes in at index 9. The order is then email,
            // business id, VAT, button.
            _form.Items.Insert(_form.Items.Count - 1, _bussinessIdTextCell);
            _form.Items.Insert(_form.Items.Count - 1, _vatNumberTextCell);
        }

        /// <summary>
        /// IsCodeVisible decides which dropdown receives the choice: true goes to the phone country
        /// code, false goes to the address country.
        /// </summary>
        private void OnMessageReceived(object message)
        {
            if (message == null)
                return;
            if (message is Messages.NavigationBackMessage<CountryCodeViewModel>)
            {
                var selectedCountryCode = ((Messages.NavigationBackMessage<CountryCodeViewModel>)message).Data; // selected item                                        

                if (selectedCountryCode.IsCodeVisible == true)
                    _countryCodeDDL.SelectedItem = selectedCountryCode;
                else
                    _countryDDL.SelectedItem = selectedCountryCode;
            }
        }


        public IMvxAsyncCommand DiscardCommand => _discardCommand ?? (_discardCommand = new MvxAsyncCommand(async () => await Discard()));
        public IMvxAsyncCommand SaveCommand => _saveCommand ?? (_saveCommand = new MvxAsyncCommand(async () => await Save()));

        private async Task Discard()
        {
            await _navigationService.Close(this);
        }
        /// <summary>
        /// Runs only from SaveCommand. The stored record is fetched again here rather than at load
        /// time.
        /// </summary>
        private async Task Save()
        {            
            // An empty email skips validation. A filled but invalid email makes Save do nothing:
            // no write and no navigation.
            if(string.IsNullOrEmpty(_emailTextCell.Value)||_emailTextCell.IsValid()) // if mail is filled it has to match regex, if not filled validation is not needed
            {
                // Insert only when save pressed
                _boilerDetailModel = DomainStorage.Boilers.GetBoilerDetailById(_boilerId);
                // When no detail record is stored yet, a new one is filled instead.
                if (_boilerDetailModel == null)
                    _boilerDetailModel = new Logic.Contracts.Domain.Entities.Users.BoilerDetail();
                _boilerDetailModel.ClientName = _nameTextCell.Value;
                // Overwritten only when a country is selected, so an empty dropdown keeps any
                // previously stored id.
                if (_countryDDL.SelectedItem != null)
                    _boilerDetailModel.ClientAddressCountryId = ((CountryCodeViewModel)_countryDDL.SelectedItem).Id;
                if (_countryCodeDDL.SelectedItem != null)
                    _boilerDetailModel.ClientPhoneCountryCodeId = ((CountryCodeViewModel)_countryCodeDDL.SelectedItem).Id;
                _boilerDetailModel.ClientPhoneNumber = _phoneNumberTextCell.Value;
                _boilerDetailModel.ClientEmail = _emailTextCell.Value;
                _boilerDetailModel.ClientCity = _cityTextCell.Value;
                _boilerDetailModel.ClientAddress = _addressTextCell.Value;
                _boilerDetailModel.ClientPostCode = _postcodeTextCell.Value;
                // Hidden corporate cells save null even if they still hold text, so removing
                // corporate info clears these fields in the saved record.
                _boilerDetailModel.ClientBusinessId = _isCorporateInfoAdded ? _bussinessIdTextCell.Value : null;
                _boilerDetailModel.ClientVatNumber = _isCorporateInfoAdded ? _vatNumberTextCell.Value : null;
                
                // The detail is stored before the service report is inserted and the redirect
                // starts.
                DomainStorage.Boilers.UpdateBoilerDetail(_boilerDetailModel.Id, _boilerDetailModel);
                InsertServiceReport(_boilerId, _selectedType);
                await RedirectToReports(_selectedType);
            }
        }
    }
}
