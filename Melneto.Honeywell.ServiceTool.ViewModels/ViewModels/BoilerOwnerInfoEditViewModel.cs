/*
 * Lets the user edit one boiler's own details and its owner's contact and optional corporate
 * details, then save them back to domain storage. The constructor builds every cell once and lays
 * out the sections, using a shorter boiler-only layout when the database configuration asks for
 * reduced information. Prepare must run before Initialize: Prepare stores the boiler id, and
 * Initialize loads the boiler and fills the cells. The two country pickers open a country list and
 * get their answer back through the messenger, which OnMessageReceived routes to the right picker.
 * Save copies every cell into the loaded boiler, updates storage and closes the view, while
 * Discard only closes it.
 */
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.Types;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    /// <summary>
    /// Edit screen for one boiler, opened with a Parameter carrying the boiler id; all state lives
    /// in the cell models, and the boiler entity is read only in Initialize and Save.
    /// </summary>
    public class BoilerOwnerInfoEditViewModel : DomainViewModelBase, IMvxViewModel<BoilerOwnerInfoEditViewModel.Parameter>
    {
        /// <summary>
        /// The default BoilerId of -1 marks an id that was never set, and Initialize throws
        /// ArgumentException when it still holds -1.
        /// </summary>
        public class Parameter
        {
            /// <summary>
            /// Boiler.ID.
            /// </summary>
            public int BoilerId { get; set; } = -1;
        }

        /// <summary>
        /// Each command is built on first access and then cached in its backing field, so every
        /// binding sees the same instance.
        /// </summary>
        public IMvxAsyncCommand DiscardCommand => _discardCommand ?? (_discardCommand = new MvxAsyncCommand(async () => await Discard()));
        public IMvxAsyncCommand SaveCommand => _saveCommand ?? (_saveCommand = new MvxAsyncCommand(async () => await Save()));

        private IMvxAsyncCommand _discardCommand;
        private IMvxAsyncCommand _saveCommand;

        /// <summary>
        /// These cells are built once in the constructor and shared by the section layout,
        /// Initialize (which fills them) and Save (which reads them back).
        /// </summary>
        private readonly DropDownListCellModel _boilerBrandNameDDL;
        private readonly DropDownListCellModel _boilerTypeDDL;
        private readonly TextCellModel _boilerNickname;
        private readonly TextCellModel _boilerSerialNumber;
        private readonly TextCellModel _boilerCity;
        private readonly MultiLineTextCellModel _boilerNote;
        private readonly TextCellModel _boilerAddress;
        private readonly TextCellModel _clientNameTextCell;
        private readonly TextCellModel _clientAddressTextCell;
        private readonly TextCellModel _clientCityTextCell;
        private readonly DropDownListCellModel _clientAddressCountryDDL;
        private readonly TextCellModel _clientPostcodeTextCell;
        private readonly DropDownListCellModel _clientPhoneCountryCodeDDL;
        private readonly TextCellModel _clientPhoneNumberTextCell;
        private readonly TextCellModel _clientEmailTextCell;
        private readonly ButtonCellModel _addCorporateInfoButtonCell;
        private readonly TextCellModel _clientBussinessIdTextCell;
        private readonly TextCellModel _clientVatNumberTextCell;

        private int _boilerId;
        /// <summary>
        /// Loaded by Initialize and changed in place by Save before it is passed to UpdateBoiler,
        /// so Save depends on a successful Initialize.
        /// </summary>
        private Logic.Contracts.Domain.Entities.Users.Boiler _boilerModel;
        /// <summary>
        /// True while the business id and VAT cells are part of the client section; both the toggle
        /// button and Initialize set it.
        /// </summary>
        private bool _isCorporateInfoAdded;
        /// <summary>
        /// Assigned after the toggle command is created, but that command only reads it when it
        /// runs, and by then the field is set.
        /// </summary>
        private readonly ObservableTitledCollection<BaseCellModel> _clientSection;
        /// <summary>
        /// Kept in a field because the MvvmCross messenger keeps a subscription alive only as long
        /// as its token is referenced.
        /// </summary>
        private readonly MvxSubscriptionToken _countryCodeToken;
        private readonly ISettingsStorageService _settingsStorage;

        public BoilerOwnerInfoEditViewModel(
            IServiceToolDomainStorage domainStorage,
            IMvxMessenger messenger,
            ISettingsStorageService settingsStorage)
            : base(domainStorage)
        {
            _settingsStorage = settingsStorage;

            Title = GetLocalizedString("Title");
            _boilerBrandNameDDL = new DropDownListCellModel(GetLocalizedString("BoilerBrand"), DropDownListType.Page);
            _boilerTypeDDL = new DropDownListCellModel(GetLocalizedString("BoilerType"), DropDownListType.Page);
            _boilerNickname = GetTextCell("BoilerNickname", 50);
            _boilerSerialNumber = GetTextCell("BoilerSerialNumber", 50, true);
            _boilerCity = GetTextCell("BoilerCity", 250, true);
            _boilerNote = GetMultiLineTextCell("BoilerNote", 1500, true);
            _boilerAddress = GetTextCell("BoilerAddress", 250, true);
            _clientNameTextCell = GetTextCell("Name");
            _clientAddressTextCell = GetTextCell("Address");
            _clientCityTextCell = GetTextCell("City");
            // The address picker opens the country list with the code hidden, and the phone picker
            // opens it with default parameters; OnMessageReceived tells the two answers apart by
            // IsCodeVisible.
            _clientAddressCountryDDL = new DropDownListCellModel(GetLocalizedString("Country"),
                 new MvxAsyncCommand(async () => await _navigationService.Navigate<CountryCodeListViewModel, CountryCodeListViewModel.Parameter>(new CountryCodeListViewModel.Parameter { IsCountryCodeVisible = false })),
                 DropDownListType.Page);
            _clientPostcodeTextCell = GetTextCell("PostCode", 16);
            _clientPhoneCountryCodeDDL = new DropDownListCellModel(GetLocalizedString("CountryCode"),
                new MvxAsyncCommand(async () => await _navigationService.Navigate<CountryCodeListViewModel, CountryCodeListViewModel.Parameter>(new CountryCodeListViewModel.Parameter())),
                DropDownListType.Page);
            // Phone number input uses the numeric keyboard and is limited to 16 characters.
            _clientPhoneNumberTextCell = new TextCellModel(GetLocalizedString("PhoneNumber"), TextInputType.Number)
            {
                MaxLength = 16
            };
            // The email is checked against this pattern, and the cell starts out without an error
            // shown.
            _clientEmailTextCell = new TextCellModel(LocalizedStrings.GetString("Email"), TextInputType.Email)
            {
                ValidationRegex = @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                IsError = false,
                ErrorMessage = LocalizedStrings.GetString("EmailValidationMessage")
            };

            // Validation runs when focus leaves the email field; the return value is not used
            // here.
            _clientEmailTextCell.LostFocus += (sender, e) =>
            {
                _clientEmailTextCell.IsValid();
            };

            // Any edit to the email clears the error and resets the hint to the title, so an old
            // error does not stay visible while typing.
            _clientEmailTextCell.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(_clientEmailTextCell.Value))
                {
                    _clientEmailTextCell.IsError = false;
                    _clientEmailTextCell.HintText = _clientEmailTextCell.Title;
                }
            };

            _clientBussinessIdTextCell = GetTextCell("BusinessId", 16);
            _clientVatNumberTextCell = GetTextCell("VatNumber", 16);
            // The button toggles the corporate cells. Removing them also clears their values, so
            // Save then writes null for both.
            _addCorporateInfoButtonCell = new ButtonCellModel(GetLocalizedString("AddCorporateInfo"), new MvxCommand(() =>
            {
                if (_isCorporateInfoAdded)
                {
                    _isCorporateInfoAdded = false;
                    _clientVatNumberTextCell.Value = null;
                    _clientBussinessIdTextCell.Value = null;
                    _clientSection.Items.Remove(_clientVatNumberTextCell);
                    _clientSection.Items.Remove(_clientBussinessIdTextCell);
                    _addCorporateInfoButtonCell.Title = GetLocalizedString("AddCorporateInfo");
                }
                else
                {
                    // Each insert goes at Count - 1, just before the button, which is always last.
                    // With 9 items the button sits at index 8; the business id goes in at 8, which
                    // pushes the button to 9; the VAT cell goes in at 9, which gives the order
                    // business id, VAT, button.
                    _isCorporateInfoAdded = true;
                    _clientSection.Items.Insert(_clientSection.Items.Count - 1, _clientBussinessIdTextCell);
                    _clientSection.Items.Insert(_clientSection.Items.Count - 1, _clientVatNumberTextCell);
                    _addCorporateInfoButtonCell.Title = GetLocalizedString("RemoveCorporateInfo");
                }
            }));


            // The corporate cells start outside this list, and the button must stay last because
            // the inserts depend on that position.
            _clientSection = new ObservableTitledCollection<BaseCellModel>(
                              GetLocalizedString("SecondSection"),
                              new List<BaseCellModel> {
                          _clientNameTextCell,
                          _clientAddressTextCell,
                          _clientCityTextCell,
                          _clientAddressCountryDDL,
                          _clientPostcodeTextCell,
                          _clientPhoneCountryCodeDDL,
                          _clientPhoneNumberTextCell,
                          _clientEmailTextCell,
                           _addCorporateInfoButtonCell}.ToArray());
            // In reduced mode the first section shows brand, type, nickname and note, and the
            // client section is not shown. In full mode serial number, city and address replace
            // the note, and the client section follows. Cells left out of the layout are still
            // filled by Initialize and written by Save, so their stored values pass through
            // unchanged.
            if (HasReducedInformations())
            {
                var firstSection = new ObservableTitledCollection<BaseCellModel>(GetLocalizedString("FirstSection"),
                    new List<BaseCellModel> {
                          _boilerBrandNameDDL,
                          _boilerTypeDDL,
                          _boilerNickname,
                          _boilerNote}.ToArray());

                SetCells(firstSection);
            }
            else
            {
                var firstSection = new ObservableTitledCollection<BaseCellModel>(GetLocalizedString("FirstSection"),
                        new List<BaseCellModel> {
                          _boilerBrandNameDDL,
                          _boilerTypeDDL,
                          _boilerNickname,
                          _boilerSerialNumber,
                          _boilerCity,
                          _boilerAddress}.ToArray());

                SetCells(firstSection, _clientSection);
            }


            // Picks up the country chosen on the country list once that view navigates back.
            _countryCodeToken = messenger.Subscribe<NavigationBackMessage<CountryCodeViewModel>>(OnMessageReceived);
        }

        /// <summary>
        /// Runs before Initialize during navigation and only stores the id; loading waits for
        /// Initialize.
        /// </summary>
        public void Prepare(Parameter param)
        {
            _boilerId = param.BoilerId;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // -1 means no boiler id was passed in.
            if (_boilerId == -1)
            {
                throw new ArgumentException();
            }

            _boilerModel = DomainStorage.Boilers.GetBoiler(_boilerId);

            // An id with no matching boiler stops initialization here.
            if (_boilerModel == null)
            {
                throw new NullReferenceException();
            }

            // Brand and type are shown as plain strings, and Save does not write them back. The
            // type uses localized database text when it has a localization key, and its raw name
            // otherwise.
            _boilerBrandNameDDL.SelectedItem = _boilerModel.BoilerType?.BoilerBrand?.Name;
            _boilerTypeDDL.SelectedItem = string.IsNullOrEmpty(_boilerModel.BoilerType?.NameLocalizedKey) ? _boilerModel.BoilerType?.Name : GetDatabaseLocalizedText(_boilerModel.BoilerType?.NameLocalizedKey);
            _boilerNickname.Value = _boilerModel.Name;
            _boilerSerialNumber.Value = _boilerModel.SerialNumber;


            // With no detail record, the detail cells keep their empty defaults, the corporate
            // cells stay out of the section, and the flag stays false.
            if (_boilerModel.BoilerDetail != null)
            {   // Boiler data
                _boilerCity.Value = _boilerModel.BoilerDetail.BoilerCity;
                _boilerAddress.Value = _boilerModel.BoilerDetail.BoilerAddress;
                _boilerNote.Value = _boilerModel.BoilerDetail.BoilerNote;

                // Client data
                _clientNameTextCell.Value = _boilerModel.BoilerDetail.ClientName;
                _clientAddressTextCell.Value = _boilerModel.BoilerDetail.ClientAddress;
                _clientCityTextCell.Value = _boilerModel.BoilerDetail.ClientCity;
                var countryCode = _boilerModel.BoilerDetail.ClientAddressCountry;
                // Stored countries are wrapped with IsCodeVisible set to match their picker, the
                // same way the country list reports them.
                if (countryCode != null)
                {
                    _clientAddressCountryDDL.SelectedItem = new CountryCodeViewModel(countryCode.Id, countryCode.Name, countryCode.Code, isCodeVisible: false);
                }
                else
                {
                    _clientAddressCountryDDL.SelectedItem = null;
                }
                _clientPostcodeTextCell.Value = _boilerModel.BoilerDetail.ClientPostCode;

                var phoneCountryCodeEntity = _boilerModel.BoilerDetail.ClientPhoneCountry;
                if (phoneCountryCodeEntity != null)
                {
                    _clientPhoneCountryCodeDDL.SelectedItem = new CountryCodeViewModel(phoneCountryCodeEntity.Id, phoneCountryCodeEntity.Name, phoneCountryCodeEntity.Code, isCodeVisible: true);
                }
                else
                {
                    _clientPhoneCountryCodeDDL.SelectedItem = null;
                }
                _clientPhoneNumberTextCell.Value = _boilerModel.BoilerDetail.ClientPhoneNumber;
                _clientEmailTextCell.Value = _boilerModel.BoilerDetail.ClientEmail;
                _clientBussinessIdTextCell.Value = _boilerModel.BoilerDetail.ClientBusinessId;
                _clientVatNumberTextCell.Value = _boilerModel.BoilerDetail.ClientVatNumber;

                // When both corporate values are empty, the corporate cells are removed if
                // present. Otherwise they are inserted before the button, following the same Count
                // - 1 rule as the toggle.
                if (string.IsNullOrEmpty(_boilerModel.BoilerDetail.ClientVatNumber) && string.IsNullOrEmpty(_boilerModel.BoilerDetail.ClientBusinessId))
                {
                    _isCorporateInfoAdded = false;
                    if (_clientSection.Items.Contains(_clientVatNumberTextCell))
                        _clientSection.Items.Remove(_clientVatNumberTextCell);
                    if (_clientSection.Items.Contains(_clientBussinessIdTextCell))
                        _clientSection.Items.Remove(_clientBussinessIdTextCell);
                    _addCorporateInfoButtonCell.Title = GetLocalizedString("AddCorporateInfo");
                }
                else
                {
                    _isCorporateInfoAdded = true;
                    _clientSection.Items.Insert(_clientSection.Items.Count - 1, _clientBussinessIdTextCell);
                    _clientSection.Items.Insert(_clientSection.Items.Count - 1, _clientVatNumberTextCell);
                    _addCorporateInfoButtonCell.Title = GetLocalizedString("RemoveCorporateInfo");
                }
            }
        }

        /// <summary>
        /// Listen to message sent after VC is closed or navigation action.
        /// </summary>
        /// <param name="message"></param>
        private void OnMessageReceived(object message)
        {
            // A null message is ignored.
            if (message == null) return;


            // A visible code means the phone picker asked for this answer, and a hidden code means
            // the address picker did, following the parameters passed in the constructor.
            if (message is NavigationBackMessage<CountryCodeViewModel> && _clientPhoneCountryCodeDDL != null)
            {
                var response = ((NavigationBackMessage<CountryCodeViewModel>)message).Data;

                if (response.IsCodeVisible)
                {
                    _clientPhoneCountryCodeDDL.SelectedItem = response;
                }
                else
                {
                    _clientAddressCountryDDL.SelectedItem = response;
                }
            }
        }

        private async Task Discard()
        {
            await _navigationService.Close(this);
        }

        #region Button Commands Definition

        private async Task Save()
        {
            // Saving goes ahead only when the email is empty or valid; otherwise nothing is
            // written and the view stays open.
            if (string.IsNullOrEmpty(_clientEmailTextCell.Value) ||
                _clientEmailTextCell.IsValid())
            {
                // A boiler without a detail record gets a new one, so the assignments below always
                // have a target.
                if (_boilerModel.BoilerDetail == null)
                {
                    _boilerModel.BoilerDetail = new Logic.Contracts.Domain.Entities.Users.BoilerDetail();
                }

                _boilerModel.Name = _boilerNickname.Value;
                _boilerModel.SerialNumber = _boilerSerialNumber.Value;
                _boilerModel.BoilerDetail.BoilerCity = _boilerCity.Value;
                _boilerModel.BoilerDetail.BoilerAddress = _boilerAddress.Value;
                _boilerModel.BoilerDetail.BoilerNote = _boilerNote.Value;

                _boilerModel.BoilerDetail.ClientName = _clientNameTextCell.Value;
                _boilerModel.BoilerDetail.ClientAddress = _clientAddressTextCell.Value;
                _boilerModel.BoilerDetail.ClientCity = _clientCityTextCell.Value;
                _boilerModel.BoilerDetail.ClientPostCode = _clientPostcodeTextCell.Value;
                // Country ids are written only when a selection exists, so an empty picker leaves
                // the stored id as it was.
                if (_clientAddressCountryDDL.SelectedItem != null)
                {
                    _boilerModel.BoilerDetail.ClientAddressCountryId = ((CountryCodeViewModel)_clientAddressCountryDDL.SelectedItem).Id;
                }
                if (_clientPhoneCountryCodeDDL.SelectedItem != null)
                {
                    _boilerModel.BoilerDetail.ClientPhoneCountryCodeId = ((CountryCodeViewModel)_clientPhoneCountryCodeDDL.SelectedItem).Id;
                }
                _boilerModel.BoilerDetail.ClientPhoneNumber = _clientPhoneNumberTextCell.Value;
                _boilerModel.BoilerDetail.ClientEmail = _clientEmailTextCell.Value;
                _boilerModel.BoilerDetail.ClientBusinessId = _clientBussinessIdTextCell.Value;
                _boilerModel.BoilerDetail.ClientVatNumber = _clientVatNumberTextCell.Value;

                // Storage is updated before the view closes, so the previous screen sees the saved
                // values.
                DomainStorage.Boilers.UpdateBoiler(_boilerId, _boilerModel);

                await _navigationService.Close(this);
            }
        }
        #endregion
        
        /// <summary>
        /// Looks up the database configuration named by the id in settings and returns its
        /// reduced-information flag; the constructor calls this to choose the layout.
        /// </summary>
        private bool HasReducedInformations()
        {
            var dbConfigurationId = _settingsStorage.DatabaseConfigurationId;

            var dbConfigurationProperties = DomainStorage.DatabaseConfigurationProperties.GetDatabaseConfigurationProperties(dbConfigurationId);

            return dbConfigurationProperties.HasReducedInformations;
        }
    }
}
