/*
 * Lets the user pick a stored boiler or describe a new one, filtering the stored list by brand,
 * type and free-text fields before moving on in the service workflow chosen by the navigation
 * parameter. Initialize builds the form cells and the result list. Brand and type choices come
 * back from their list pages as messenger messages, and text-field focus loss is throttled. Both
 * paths end in ProcessBoilerSelection, which rebuilds _boilersList. When nothing matches and
 * brand, type and nickname are filled, a plus cell is offered; tapping it saves the new boiler,
 * while tapping a stored one continues with its id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.DBO;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Extensions;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.Types;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    /// <summary>
    /// Prepare must supply a known SelectBoilerType before Initialize runs, as MvvmCross calls
    /// Prepare first in the lifecycle.
    /// </summary>
    public class SelectBoilerViewModel : BoilerNewViewModelBase, INotifyPropertyChanged, IMvxViewModel<SelectBoilerViewModel.Parameter>
    {
        /// <summary>
        /// Navigation parameter; Type decides which stored boilers are listed and is passed on to
        /// the next step.
        /// </summary>
        public class Parameter
        {
            public SelectBoilerType Type { get; set; }
        }

        /// <summary>
        /// Milliseconds of quiet after a field loses focus before the list is filtered again.
        /// </summary>
        private const int DelayBeforeSeachStartAfterEditingEnd = 250;
        public const string BoilerListPropertyName = "BoilerList";

        /// <summary>
        /// Blocks further selections once a cell has been handled; Initialize and OnResume clear
        /// it.
        /// </summary>
        private bool _doSelectItemExecuted = false;

        /// <summary>
        /// Collects the chosen type id from messages or auto-selection, then receives the field
        /// values in DoSave.
        /// </summary>
        private Boiler _boilerModel;
        /// <summary>
        /// The plus cell that offers to add the entered boiler; its Title is rebuilt in
        /// ProcessNewAddedBoiler and is empty when the form is incomplete.
        /// </summary>
        private BaseCellModel _boilerToAdd;
        private ObservableTitledCollection<BaseCellModel> _secondSection;

        private ObservableCollection<BaseCellModel> _boilersList;

        private DropDownListCellModel _boilerBrandName;
        private DropDownListCellModel _boilerType;

        private TextCellModel _boilerNickname;
        private TextCellModel _boilerSerialNumber;
        private TextCellModel _boilerCity;
        private MultiLineTextCellModel _boilerNote;
        private TextCellModel _boilerAddress;

        private SelectBoilerType _selectedType;
        private IDisposable _fieldsEditObservable;

        /// <summary>
        /// Holding the tokens keeps the messenger subscriptions alive, since MvvmCross subscribes
        /// weakly by default.
        /// </summary>
        private readonly MvxSubscriptionToken _boilerBrandToken;
        private readonly MvxSubscriptionToken _boilerTypeToken;

        /// <summary>
        /// True for every type except Evidence; the value is passed to GetBoilersList, so it
        /// decides which stored boilers are loaded.
        /// </summary>
        public bool ShowBoilersWithCommissioning => _selectedType != SelectBoilerType.Evidence;

        private readonly IServiceToolDomainStorage _domainStorage;
        private readonly ISettingsStorageService _settingsStorage;


        /// <summary>
        /// Both message types go to the same handler, which tells them apart by their runtime type.
        /// </summary>
        public SelectBoilerViewModel(IServiceToolDomainStorage domainStorage, IMvxMessenger messenger,
            ISettingsStorageService settingsStorage) : base(domainStorage)
        {
            _boilerBrandToken =
                messenger.Subscribe<NavigationBackMessage<BoilerBrandNameModel>>(OnMessageReceived);
            _boilerTypeToken =
                messenger.Subscribe<NavigationBackMessage<BoilerTypeModel>>(OnMessageReceived);
            _domainStorage = domainStorage;
            _settingsStorage = settingsStorage;
            Title = GetLocalizedString("Title");
        }

        public void Prepare(Parameter param)
        {
            _selectedType = param.Type;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Unknown here means Prepare set no usable type, and the view model refuses to build.
            if (_selectedType == SelectBoilerType.Unknown)
            {
                throw new ArgumentException("Attribute 'type' cannot be unknown");
            }

            _boilerModel = new Boiler();

            _boilerBrandName = new DropDownListCellModel(GetLocalizedString("BoilerBrand"),
                new MvxAsyncCommand(async () =>
                {
                    await _navigationService.Navigate<BoilerBrandNameListViewModel>();
                }),
                DropDownListType.Page
            );

            _boilerType = new DropDownListCellModel(GetLocalizedString("BoilerType"),
                new MvxAsyncCommand(async () =>
                {
                    // With no brand selected the type list gets BrandId -1.
                    await _navigationService.Navigate<BoilerTypeListViewModel,
                        BoilerTypeListViewModel.Parameter>(new BoilerTypeListViewModel.Parameter()
                    {
                        BrandId = (_boilerBrandName.SelectedItem as BoilerBrandNameModel)?.Id ?? -1
                    });
                }),
                DropDownListType.Page
            );
            _boilerNickname = GetTextCell("BoilerNickname", 50);
            _boilerNickname.IsAutoCorrectionEnabled = false;
            // The serial number cell is shown only in the full layout, but DoSave reads its value
            // in both layouts.
            _boilerSerialNumber = GetTextCell("BoilerSerialNumber", 50, true);
            _boilerCity = GetTextCell("BoilerCity", 250, true);
            _boilerNote = GetMultiLineTextCell("BoilerNote", 1500, true);
            _boilerAddress = GetTextCell("BoilerAddress", 250, true);

            ObservableTitledCollection<BaseCellModel> firstSection = new ObservableTitledCollection<BaseCellModel>();

            // The reduced layout shows brand, type, nickname and note; the full layout swaps the
            // note for serial number, city and address.
            if (HasReducedInformations())
            {
                firstSection = new ObservableTitledCollection<BaseCellModel>(GetLocalizedString("FirstSection"),
                    _boilerBrandName, _boilerType, _boilerNickname, _boilerNote);
            }
            else
            {
                firstSection = new ObservableTitledCollection<BaseCellModel>(GetLocalizedString("FirstSection"),
                    _boilerBrandName, _boilerType, _boilerNickname, _boilerSerialNumber, _boilerCity, _boilerAddress);
            }


            // With exactly one brand it is preselected and its type may be too; otherwise the type
            // picker stays disabled until a brand message enables it.
            var brands = DomainStorage.Boilers.GetBrandsWithTypes();
            if (brands.Count() == 1)
            {
                var brand = brands.First();
                _boilerBrandName.SelectedItem = new BoilerBrandNameModel(brand.Id, brand.Name);
                CheckSingleType();
            }
            else
            {
                _boilerType.Disable();
            }

            // Clicking the plus cell goes through DoSelectItem, which sees PlusType and saves.
            _boilerToAdd = new DetailCellModel(string.Empty, GetLocalizedString("AddToBoilerList"), false, string.Empty,
                DetailCellInputType.PlusType)
            {
                OnClickCommand = new MvxAsyncCommand(() => DoSelectItem(_boilerToAdd))
            };

            // Initial list is every stored boiler for the current flag, with no filter applied.
            _boilersList = LoadBoilers();

            _secondSection = new ObservableTitledCollection<BaseCellModel>(GetLocalizedString("SecondSection"),
                _boilersList);

            SetCells(firstSection, _secondSection);

            // Serial number is not watched, so editing it alone never filters the list again.
            var onEditingEndEvents = Observable.Merge(
                Observable.FromEventPattern(_boilerNickname, "LostFocus"),
                Observable.FromEventPattern(_boilerCity, "LostFocus"),
                Observable.FromEventPattern(_boilerNote, "LostFocus"),
                Observable.FromEventPattern(_boilerAddress, "LostFocus"));
            // Throttle waits until 250 ms pass with no further focus loss. For example, leaving
            // nickname and then city 100 ms later gives one refresh. The callback runs off the UI
            // thread, so filtering is marshalled to the main thread.
            _fieldsEditObservable =
                onEditingEndEvents
                    .Throttle(TimeSpan.FromMilliseconds(DelayBeforeSeachStartAfterEditingEnd))
                    .Subscribe((args) => { InvokeOnMainThread(ProcessBoilerSelection); });


            _doSelectItemExecuted = false;
        }


        /// <summary>
        /// Filters the list again from storage when the page comes back into view and allows a cell
        /// to be tapped again.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            ProcessBoilerSelection();
            _doSelectItemExecuted = false;
        }

        /// <summary>
        /// Called from a cell's BoilerDeleted handler; a null id or an id not in the list leaves
        /// the list unchanged, but the change is still announced.
        /// </summary>
        private void RemoveBoilerFromList(int? boilerId)
        {
            if (!boilerId.HasValue)
            {
                return;
            }
            var deletedRow = _boilersList.FirstOrDefault(b => b is DetailCellModel && ((DetailCellModel) b).Id == boilerId);
            if (_boilersList.Contains(deletedRow))
            {
                _boilersList.Remove(deletedRow);
            }

            RaisePropertyChanged(BoilerListPropertyName);
        }

        /// <summary>
        /// Runs only when filtering found no stored boiler. It shows the plus cell with a summary
        /// of the entered data, or removes it when brand, type or nickname is missing.
        /// </summary>
        private void ProcessNewAddedBoiler()
        {
            var subtitleText = string.Empty;

            // Initialize creates the cell already; this recreates it if it was lost.
            if (_boilerToAdd == null)
            {
                _boilerToAdd = new DetailCellModel(string.Empty, GetLocalizedString("AddToBoilerList"), false,
                    string.Empty, DetailCellInputType.PlusType)
                {
                    OnClickCommand = new MvxAsyncCommand(() => DoSelectItem(_boilerToAdd))
                };
            }

            if (_boilerBrandName.SelectedItem != null && _boilerType.SelectedItem != null &&
                !string.IsNullOrEmpty(_boilerNickname.Value))
            {
                // Example: brand A, type B, city X, address Y gives "A, B\nX, Y"; with only
                // address Y it gives "A, B\nY"; city and address are optional.
                subtitleText = $"{_boilerBrandName.SelectedItem}, {_boilerType.SelectedItem}";

                if (!string.IsNullOrEmpty(_boilerCity.Value))
                {
                    subtitleText = subtitleText + "\n" + _boilerCity.Value;
                    if (!string.IsNullOrEmpty(_boilerAddress.Value))
                    {
                        subtitleText = subtitleText + ", " + _boilerAddress.Value;
                    }
                }
                else if (!string.IsNullOrEmpty(_boilerAddress.Value))
                {
                    subtitleText = subtitleText + "\n" + _boilerAddress.Value;
                }
            }

            _boilerToAdd.Title = subtitleText;

            if (string.IsNullOrEmpty(_boilerToAdd.Title))
            {
                if (_secondSection.Items.Contains(_boilerToAdd))
                {
                    _boilersList.Remove(_boilerToAdd);
                }
                return;
            }

            // The plus cell goes to index 0 of the section, replacing any item already there.
            if (_secondSection.Items.Count == 0)
            {
                _secondSection.Items.Insert(0, _boilerToAdd);
            }
            else
            {
                _secondSection.Items[0] = _boilerToAdd;
            }

            RaisePropertyChanged(BoilerListPropertyName);
        }

        /// <summary>
        /// Builds a deferred query from storage and narrows it by each filled criterion. Text
        /// criteria use string.Contains, an ordinal, case-sensitive substring match, and skip
        /// boilers whose field is empty.
        /// </summary>
        private void ProcessBoilerSelection()
        {
            IEnumerable<BoilerListDBO> boilers = DomainStorage.Boilers.GetBoilersList(ShowBoilersWithCommissioning);

            if (_boilerBrandName.SelectedItem != null)
            {
                // A brand filter also drops boilers whose type id is 0.
                boilers = boilers.Where(b => b.BoilerTypeId != 0 && b.BoilerBrandId == ((BoilerBrandNameModel)_boilerBrandName.SelectedItem).Id);
            }

            if (_boilerType.SelectedItem != null)
            {
                boilers = boilers.Where(b => b.BoilerTypeId == ((BoilerTypeModel)_boilerType.SelectedItem).Id);
            }

            if (!string.IsNullOrEmpty(_boilerNickname.Value))
            {
                boilers = boilers
                    .Where(b => !string.IsNullOrEmpty(b.BoilerName) && b.BoilerName.Contains(_boilerNickname.Value));
            }

            if (!string.IsNullOrEmpty(_boilerCity.Value))
            {
                boilers = boilers.Where(b => !string.IsNullOrEmpty(b.City) && b.City.Contains(_boilerCity.Value));
            }

            if (!string.IsNullOrEmpty(_boilerNote.Value))
            {
                boilers = boilers.Where(b => !string.IsNullOrEmpty(b.Note) && b.Note.Contains(_boilerNote.Value));
            }

            if (!string.IsNullOrEmpty(_boilerAddress.Value))
            {
                boilers = boilers.Where(b => !string.IsNullOrEmpty(b.Address) && b.Address.Contains(_boilerAddress.Value));
            }

            // Removes items one at a time from a snapshot so the collection is not changed while
            // it is enumerated; each removal raises its own change notification.
            foreach (var boiler in _boilersList.ToList())
            {
                _boilersList.Remove(boiler);
            }

            // The query runs here, so the lambdas read the field values current at this moment.
            List<BoilerListDBO> result = boilers.ToList();

            if (result.Any())
            {
                var list = FillBoilersList(result);

                if(list != null && list.Any())
                {
                    foreach (var entry in list)
                    {
                        _boilersList.Add(entry);
                    }
                }

                // Matches exist, so the plus cell must not stay in the list.
                if (_boilersList.Contains(_boilerToAdd))
                {
                    _boilersList.Remove(_boilerToAdd);
                }
                RaisePropertyChanged(BoilerListPropertyName);
            }
            else
            {
                // No match: offer to add the entered boiler instead.
                ProcessNewAddedBoiler();
            }
        }

        /// <summary>
        /// Turns storage rows into MoreType detail cells carrying the boiler id, a title, a
        /// subtitle and the boiler name; null input gives an empty collection.
        /// </summary>
        private ObservableCollection<BaseCellModel> FillBoilersList(ICollection<BoilerListDBO> boilers)
        {
            ObservableCollection<BaseCellModel> cells = new ObservableCollection<BaseCellModel>();

            if (boilers == null)
            {
                return cells;
            }

            var dboTypes = DomainStorage.Boilers.GetTypes();

            foreach (var boiler in boilers)
            {
                // First throws unless every boiler's type id exists among GetTypes, so each listed
                // boiler needs a stored type.
                var boilerNameLocalizedKey = dboTypes
                    .Where(x => x.Id == boiler.BoilerTypeId)
                    .First()
                    .NameLocalizedKey;

                List<string> fullBoilerNameStringParts = new()
                {
                    boiler.BoilerBrandName,
                    string.IsNullOrEmpty(boilerNameLocalizedKey) ? boiler.BoilerTypeName : GetDatabaseLocalizedText(boilerNameLocalizedKey)
                };

                List<string> subtitleStringParts = new()
                {
                    boiler.City,
                    boiler.Address
                };

                // Empty parts are skipped before joining. Brand "A" with an empty localized key
                // and type name "B" gives "A B"; empty city and address "Y" give subtitle "Y"; an
                // empty result becomes null.
                string title = string.Join(" ", fullBoilerNameStringParts.Where(s => !string.IsNullOrEmpty(s)));
                string subtitle = string.Join(" ", subtitleStringParts.Where(s => !string.IsNullOrEmpty(s)));

                DetailCellModel cellModel = new DetailCellModel(boiler.BoilerId,
                    string.IsNullOrEmpty(title) ? null : title,
                    string.IsNullOrEmpty(subtitle) ? null : subtitle, true, boiler.BoilerName,
                    DetailCellInputType.MoreType)
                {
                    BoilerDeleted = (sender, args) =>
                    {
                        // Deleting a boiler from its cell removes that cell and refreshes the main
                        // notification count.
                        var id = (sender as DetailCellModel)?.Id;
                        RemoveBoilerFromList(id);
                        MainViewModel.RefreshNotificationCount();
                    }
                };

                // Assigned after construction so the command can capture the finished cellModel.
                cellModel.OnClickCommand = new MvxAsyncCommand(() => DoSelectItem(cellModel));
                cells.Add(cellModel);
            }

            return cells;
        }

        private ObservableCollection<BaseCellModel> LoadBoilers()
        {
            var boilers = DomainStorage.Boilers.GetBoilersList(ShowBoilersWithCommissioning).ToList();
            if (boilers.Count == 0)
            {
                return new ObservableCollection<BaseCellModel>();
            }

            return FillBoilersList(boilers);
        }

        /// <summary>
        /// Receives picks from the brand and type list pages and then filters again. Messages
        /// arriving before Initialize builds the cells are ignored.
        /// </summary>
        private void OnMessageReceived(object message)
        {
            if (message == null)
            {
                return;
            }

            if (message is NavigationBackMessage<BoilerBrandNameModel> && _boilerBrandName != null)
            {
                var data = ((NavigationBackMessage<BoilerBrandNameModel>) message).Data;
                _boilerBrandName.SelectedItem = data;
                // A chosen brand enables the type picker and clears a chosen type that belongs to
                // another brand.
                _boilerType.Enable();

                if (_boilerType.SelectedItem != null)
                {
                    var boilerType = DomainStorage.Boilers.GetBoilerTypeById(((BoilerTypeModel)_boilerType.SelectedItem).Id);
                    if (boilerType != null && boilerType.BoilerBrandId != data.Id)
                    {
                        _boilerType.SelectedItem = null;
                    }
                }
            }
            else if (message is NavigationBackMessage<BoilerTypeModel> && _boilerType != null)
            {
                var data = ((NavigationBackMessage<BoilerTypeModel>) message).Data;
                _boilerType.SelectedItem = data;
                // The type id is kept in the model so DoSave can look up the type's default
                // parameter set.
                _boilerModel.BoilerTypeId = data.Id;
            }

            ProcessBoilerSelection();
        }

        /// <summary>
        /// MoreType cells go straight to the next step with their boiler id; the PlusType cell
        /// saves first. The flag is set only after the awaited step finishes.
        /// </summary>
        private async Task DoSelectItem(object sender)
        {
            if (_doSelectItemExecuted)
            {
                return;
            }

            if (sender is DetailCellModel)
            {
                var model = (DetailCellModel) sender;

                if (model.InputType == DetailCellInputType.MoreType)
                {
                    await GoToNextStep(model.Id);
                    _doSelectItemExecuted = true;
                }
                else if (model.InputType == DetailCellInputType.PlusType)
                {
                    await DoSave();
                    _doSelectItemExecuted = true;
                }
            }
        }

        private async Task DoSave()
        {
            _boilerModel.Name = _boilerNickname.Value;
            _boilerModel.SerialNumber = _boilerSerialNumber.Value;

            // The default parameter set depends on the type id recorded earlier by a type message
            // or by CheckSingleType.
            _boilerModel.DefaultParameterSetId = DomainStorage.Boilers.GetDefaultParameterSetIdForType(_boilerModel.BoilerTypeId);

            _boilerModel.BoilerDetail = new BoilerDetail()
            {
                BoilerCity = _boilerCity.Value,
                BoilerAddress = _boilerAddress.Value,
                BoilerNote = _boilerNote.Value,
            };

            // The storage call returns the new boiler's id, which the next step uses.
            int savedBoilerId = DomainStorage.Boilers.SaveBoiler(_boilerModel);

            await GoToNextStep(savedBoilerId);
        }

        /// <summary>
        /// Reduced configurations add a service report for the boiler and jump to reports; full
        /// configurations continue to owner info with the boiler id and workflow type.
        /// </summary>
        private async Task GoToNextStep(int boilerId)
        {
            if (HasReducedInformations())
            {
                InsertServiceReport(boilerId, _selectedType);

                await RedirectToReports(_selectedType);
            }
            else
            {
                await _navigationService.Navigate<BoilerOwnerInfoViewModel, BoilerOwnerInfoViewModel.Parameter>(
                    new BoilerOwnerInfoViewModel.Parameter()
                    {
                        BoilerId = boilerId,
                        Type = _selectedType
                    });
            }
        }

        /// <summary>
        /// If the selected brand has exactly one type, that type is selected, with its localized
        /// name or its raw name when no key is stored.
        /// </summary>
        private void CheckSingleType()
        {
            if (_boilerBrandName.SelectedItem is BoilerBrandNameModel)
            {
                var types = DomainStorage.Boilers.GetTypes((_boilerBrandName.SelectedItem as BoilerBrandNameModel).Id);
                if (types.Count == 1)
                {
                    var type = new BoilerTypeModel(types.First().Id, string.IsNullOrEmpty(types.First().NameLocalizedKey) ? types.First().Name : GetDatabaseLocalizedText(types.First().NameLocalizedKey));
                    _boilerType.SelectedItem = type;
                    _boilerModel.BoilerTypeId = type.Id;
                }
            }
        }

        /// <summary>
        /// Reads the database configuration for the stored configuration id on every call; both the
        /// form layout and the next step depend on it.
        /// </summary>
        private bool HasReducedInformations()
        {
            var configurationId = _settingsStorage.DatabaseConfigurationId;
            var configurationProperties = _domainStorage.DatabaseConfigurationProperties.GetDatabaseConfigurationProperties(configurationId);

            return configurationProperties.HasReducedInformations;
        }
    }
}
