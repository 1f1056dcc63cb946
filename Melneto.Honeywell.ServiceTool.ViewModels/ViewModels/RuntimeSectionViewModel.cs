/*
 * Shows a boiler section's current and past runtime errors, supplied by IRuntimeErrorService, and
 * lets the user open error details, look up an error code typed by hand, reset current errors and
 * send a history-delete value through the combox client. Prepare stores the navigation context,
 * which Initialize needs to find the operation log and section. PrepareData then builds the action
 * buttons, reads the section's JSON settings, resolves the reset recipe and value, and subscribes
 * to service events. OnResume starts the service with the read and history recipes, and OnPause
 * cancels it. IsResetAvailable is recomputed whenever the service refreshes its cells or changes
 * its initialization state.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class RuntimeSectionViewModel : OperationViewModel, IMvxViewModel<OperationContextRequestBy2>
    {
        private bool _isResetAvailable;
        private SectionLog _sectionLogModel;
        private Section _sectionModel;
        private OperationLog _operationLogModel;
        private ComRecipe _resetRecipe;
        /// <summary>
        /// Stays null when the section has no ResetValue or it is not valid hex, and
        /// ResetErrorsCommand then does nothing; for example "1F" parses to 31.
        /// </summary>
        private long? _resetValue; 
        private readonly IComboxClient _comboxClient;
        private readonly IUserInteractionProvider _userInteractionProvider;
        private SectionData _sectionData;
        /// <summary>
        /// Set while a reset value is being sent, so a second tap of the command returns at once
        /// instead of sending again.
        /// </summary>
        private bool _resetErrorsInProgress;
        private MvxAsyncCommand _resetErrorsCommand;
        /// <summary>
        /// The boiler's first end device, set in PrepareData; the delete-history button is shown
        /// only when it has both a history reset recipe id and a value.
        /// </summary>
        private EndDevice _enddevice;

        public bool IsResetAvailable
        {
            get => _isResetAvailable;
            private set
            {
                if (_isResetAvailable == value)
                {
                    return;
                }

                _isResetAvailable = value;
                RaisePropertyChanged(() => IsResetAvailable);
            }
        }

        public IMvxAsyncCommand<BaseCellModel> SelectCommand { get; }

        public IRuntimeErrorService RuntimeErrorService { get; }

        public RuntimeSectionViewModel(IComboxClient comboxClient, IRuntimeErrorService runtimeErrorService,
            IUserInteractionProvider userInteractionProvider)
        {
            _comboxClient = comboxClient;
            RuntimeErrorService = runtimeErrorService;
            _userInteractionProvider = userInteractionProvider;

            SelectCommand = new MvxAsyncCommand<BaseCellModel>(OnSelect);
            Title = GetLocalizedString(nameof(RuntimeSectionViewModel.Title));
        }

        public void Prepare(OperationContextRequestBy2 parameter)
        {
            OperationContext2 = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // Prepare must have run first; -1 marks an id that was never set in the context.
            if (OperationContext2.ReportId == -1)
            {
                throw new ArgumentException(nameof(OperationContext2.ReportId));
            }

            if (OperationContext2.OperationTypeId == -1)
            {
                throw new ArgumentException(nameof(OperationContext2.OperationTypeId));
            }

            _operationLogModel =
                DomainStorage.ServiceReports.GetOperationLogByTypeId(OperationContext2.ReportId,
                    OperationContext2.OperationTypeId);
            _sectionLogModel = _operationLogModel.SectionLogs.FirstOrDefault();
            // Uses the section of the first section log if there is one, otherwise the first
            // section defined on the operation; either may leave the section null.
            _sectionModel = _sectionLogModel?.Section ?? _operationLogModel.Operation.Sections.FirstOrDefault();
            PrepareData(_sectionModel);
        }

        protected override void OnPause()
        {
            base.OnPause();
            RuntimeErrorService.Cancel();
        }

        /// <summary>
        /// Detail cells already carry the internal error code. History cells carry only the
        /// displayed code, which is looked up per boiler type, and a code that is not found opens
        /// nothing.
        /// </summary>
        private async Task OnSelect(BaseCellModel obj)
        {
            if (obj is RuntimeErrorDetailItemCellModel detailItemModel)
            {
                var p = new RuntimeErrorDetailViewModel.Parameter
                {
                    ErrorCode = detailItemModel.ErrorData.Code,
                    Context = OperationContext2
                };
                await _navigationService.Navigate<RuntimeErrorDetailViewModel, RuntimeErrorDetailViewModel.Parameter>(p);
            }
            else if (obj is RuntimeErrorHistoryItemCellModel historyItemModel)
            {
                var err = DomainStorage.ServiceReports.GetErrorCodeByDisplayCode(historyItemModel.ErrorData.DisplayedCode, OperationContext2.BoilerTypeId);
                if (err != null)
                {
                    var p = new RuntimeErrorDetailViewModel.Parameter
                    {
                        ErrorCode = err.Code,
                        Context = OperationContext2
                    };
                    await _navigationService.Navigate<RuntimeErrorDetailViewModel, RuntimeErrorDetailViewModel.Parameter>(p);
                }
                
            }
        }

        private void PrepareData(Section section)
        {
            // The dialog's validation callback accepts only display codes known for this boiler
            // type, and the code is looked up again after OK to get its internal code for
            // navigation.
            var enterErrorCodeButton = new ButtonCellModel(GetLocalizedString("EnterErrorCodeManually"), new MvxAsyncCommand(async () =>
            {
                var result = await Mvx.IoCProvider.Resolve<IUserInteractionProvider>().DialogInputAsync(new InputDialogInitializer
                {
                    Title = GetLocalizedString("EnterErrorCode"),
                    ValidationErrorMessage = GetLocalizedString("ManualCodeValidationFail"),
                    IsValueValidCallback = x => DomainStorage.ServiceReports.GetErrorCodeByDisplayCode(x, OperationContext2.BoilerTypeId) != null,
                    OkButtonTitle = LocalizedStrings.GetString("Ok"),
                    CancelButtonTitle = LocalizedStrings.GetString("Cancel")
                });

                if (result.Ok)
                {
                    var err = DomainStorage.ServiceReports.GetErrorCodeByDisplayCode(result.Text, OperationContext2.BoilerTypeId);
                    if (err != null)
                    {

                        var p = new RuntimeErrorDetailViewModel.Parameter
                        {
                            ErrorCode = err.Code,
                            Context = OperationContext2
                        };
                        await _navigationService.Navigate<RuntimeErrorDetailViewModel, RuntimeErrorDetailViewModel.Parameter>(p);
                    }
                }
                return;
            }));

            var deleteHistoryButton = new ButtonCellModel(GetLocalizedString("DeleteHistory"),
        new MvxAsyncCommand(async () =>
            {

                var confirmation = await Mvx.IoCProvider.Resolve<IUserInteractionProvider>().ConfirmAsync(GetLocalizedString("DeleteHistoryConfirm"),
                                 LocalizedStrings.GetString("Yes"),
                                 LocalizedStrings.GetString("No"));

                if (confirmation)
                {
                    // A missing recipe is only logged here; the parse and send below still follow.
                    var deleteRecipe = DomainStorage.ServiceReports.GetComRecipeById(_enddevice.HistoryResetRecipeId);

                    if (deleteRecipe == null)
                    {
                        Logger.Logger.Log_Action(this, "DeleteErrorSuccess?: deleteRecipe == null");
                    }

                    // The history reset value is stored as hex, so "FF" is sent as 255; if it does
                    // not parse as hex, nothing is sent.
                    if (long.TryParse(_enddevice.HistoryResetValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var val))
                    {
                        var result = await _comboxClient.SetValueByRecipe(deleteRecipe.ToComboxRecipe(), val);
                        Logger.Logger.Log_Action(this, "DeleteErrorSuccess?: " + result);
                    }
                }

                return;
            }))
        {
            Type = ButtonType.Red
        };

        // The actions section always holds the manual-entry button; the red delete-history button
        // is appended below only when the end device is configured for it.
        var actionsSection = new ObservableTitledCollection<BaseCellModel>(GetLocalizedString("ActionsTitle"), new BaseCellModel[]
            {
                enterErrorCodeButton
            }
        );

            _enddevice = DomainStorage.Boilers.GetBoilerEndDevices(OperationContext2.BoilerId).FirstOrDefault();

            if (_enddevice != null &&  !string.IsNullOrEmpty(_enddevice.HistoryResetRecipeId) && !(string.IsNullOrEmpty(_enddevice.HistoryResetValue)))
            {
                actionsSection.Items.Add(deleteHistoryButton);
            }

            // Section.Data is JSON in the SectionData shape below; with no section or no data,
            // _sectionData stays null, the reset recipe is looked up with a null id, and OnResume
            // does not start the service.
            _sectionData = section?.Data == null ? null :
                JsonConvert.DeserializeObject<SectionData>(section.Data);
            _resetRecipe = DomainStorage.ServiceReports.GetComRecipeById(_sectionData?.ResetRecipeId);
            if (long.TryParse(_sectionData?.ResetValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture,
                out var val))
            {
                _resetValue = val;
            }

            // These handlers keep IsResetAvailable current; of the property changes, only
            // InitializationInProgress is acted on.
            RuntimeErrorService.CellsRefreshed += (sender, args) => { RefreshIsResetAvailable(); };
            RuntimeErrorService.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(IRuntimeErrorService.InitializationInProgress))
                {
                    RefreshIsResetAvailable();
                }
            };

            // Cells are laid out as current errors, then actions, then history.
            SetCells(RuntimeErrorService.ActualErrorCells, actionsSection, RuntimeErrorService.HistoryCells);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Without section data there are no read or history recipes, so the service is not
            // started.
            if (_sectionData == null)
            {
                return;
            }

            // Pairs each history entry's error recipe with its duration recipe, both resolved by
            // id from storage.
            var list = _sectionData?.HistoryRecipes
                .Select(x => new HistoryErrorRecipePair
                {
                    ErrorRecipe = DomainStorage.ServiceReports.GetComRecipeById(x.ErrorRecipeId),
                    DurationRecipe = DomainStorage.ServiceReports.GetComRecipeById(x.DurationRecipeId)
                }).ToList();
            // Runs on every resume, matching the Cancel in OnPause, so the service reads only
            // while the screen is shown.
            RuntimeErrorService.Initialize(
                DomainStorage.ServiceReports.GetComRecipeById(_sectionData?.ReadRecipeId),
                list,
                OperationContext2);
        }

        /// <summary>
        /// Only current-error cells can allow a reset; any other cell type counts as not
        /// resettable.
        /// </summary>
        private bool CheckIfResetIsAvailable(BaseCellModel arg)
        {
            if (arg is RuntimeErrorActualItemCellModel model)
            {
                return model.ErrorData.IsResetAvailable;
            }

            return false;
        }



        /// <summary>
        /// Created on first access. It returns silently when there is no reset recipe or value, a
        /// send is already running, the combox is not connected, or the service is still
        /// initializing. Otherwise it asks for confirmation, sends the reset value and tells the
        /// user whether sending succeeded.
        /// </summary>
        public MvxAsyncCommand ResetErrorsCommand => _resetErrorsCommand ??= new MvxAsyncCommand(async () =>
        {
            if (_resetRecipe == null || _resetValue == null || _resetErrorsInProgress || !ConnectionStatusModel.IsConnected || RuntimeErrorService.InitializationInProgress)
            {
                return;
            }

            var userResult = await _userInteractionProvider.ConfirmAsync(GetLocalizedString("ResetErrorConfirmation"),
                Localization.LocalizedStrings.GetString("Yes"), Localization.LocalizedStrings.GetString("No"));

            if (!userResult)
            {
                return;
            }

            // Set only after the user confirms, so a cancelled dialog leaves the command free to
            // run again.
            _resetErrorsInProgress = true;

            var result = await _comboxClient.SetValueByRecipe(_resetRecipe.ToComboxRecipe(), (long)_resetValue);
            if (!result)
            {
                await _userInteractionProvider.MessageAsync(GetLocalizedString("ResetErrorSentFailed"));
            }
            else
            {
                await _userInteractionProvider.MessageAsync(GetLocalizedString("ResetErrorSent"));
            }
            
            _resetErrorsInProgress = false;
        });

        public string ResetErrorLabel => GetLocalizedString("ResetError");

        private void RefreshIsResetAvailable()
        {
            // The Any check matters because All on an empty list is true: no current errors gives
            // false. Two current errors where one does not allow reset also gives false, and while
            // the service is initializing the result is always false.
            IsResetAvailable = RuntimeErrorService.InitializationInProgress ? false : RuntimeErrorService.ActualErrorCells.Items.Any() && RuntimeErrorService.ActualErrorCells.Items.All(CheckIfResetIsAvailable);
        }

        /// <summary>
        /// Shape of the JSON in Section.Data; ResetValue holds a hex string, and the ids are looked
        /// up with GetComRecipeById.
        /// </summary>
        private class SectionData
        {
            public string ReadRecipeId { get; set; }

            public string ResetRecipeId { get; set; }

            public string ResetValue { get; set; }

            public HistoryRecipeData[] HistoryRecipes { get; set; }
        }

        /// <summary>
        /// One history slot: the recipe that reads the error and the recipe that reads its
        /// duration.
        /// </summary>
        private class HistoryRecipeData
        {
            public string ErrorRecipeId { get; set; }

            public string DurationRecipeId { get; set; }
        }
    }
}
