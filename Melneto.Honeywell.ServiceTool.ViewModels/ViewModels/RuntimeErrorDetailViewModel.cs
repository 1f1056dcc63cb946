/*
 * Shows the details of one runtime error code as a single cell. Prepare stores the code and
 * operation context from the navigation parameter and must run before Initialize, which uses both.
 * Initialize looks up the code for the context's boiler type and fills a RuntimeErrorInfo from
 * database-localized strings. If the lookup fails, it builds an unknown-error entry that shows the
 * raw code instead. Close leaves through the navigation service.
 */
using System;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using MvvmCross.ViewModels;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class RuntimeErrorDetailViewModel : OperationViewModel, IMvxViewModel<RuntimeErrorDetailViewModel.Parameter>
    {
        #region Fields

        private readonly IDatabaseLocalizedStringService _databaseLocalizedStringService;
        private string _errorCode;

        #endregion

        public RuntimeErrorDetailViewModel(IDatabaseLocalizedStringService databaseLocalizedStringService)
        {
            _databaseLocalizedStringService = databaseLocalizedStringService;
            Title = LocalizedStrings.GetString("ErrorDetail");
        }

        #region Base

        public void Prepare(Parameter param)
        {
            _errorCode = param.ErrorCode;
            OperationContext2 = param.Context;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // The check runs after base initialization, and a missing code stops Initialize with
            // an ArgumentException.
            if (_errorCode == null)
            {
                throw new ArgumentException(nameof(_errorCode));
            }
            // The lookup needs both the code and the boiler type id, so the same code can resolve
            // differently per boiler type, and OperationContext2 must be set by Prepare.
            var errorCode = DomainStorage.ServiceReports.GetErrorCodeByCode(_errorCode, OperationContext2.BoilerTypeId);
            RuntimeErrorInfo errorInfo;
            if (errorCode != null)
            {
                errorInfo = new RuntimeErrorInfo
                {
                    Code = _errorCode,
                    DisplayedCode = errorCode.DisplayedCode,
                    Name = _databaseLocalizedStringService.GetLocalizedString(errorCode.ErrorNameLocalizedKey),
                    Description = _databaseLocalizedStringService.GetLocalizedString(errorCode.DescriptionLocalizedKey),
                    ManualId = errorCode.ManualId
                };
            }
            else
            {
                // The raw code doubles as the displayed code here, and ManualId is always null
                // because errorCode is null in this branch.
                errorInfo = new RuntimeErrorInfo
                {
                    Code = _errorCode,
                    DisplayedCode = _errorCode,
                    Name = LocalizedStrings.GetString("UnknownError"),
                    Description = string.Empty,
                    ManualId = errorCode?.ManualId
                };
            }

            // One group holds the single detail cell built from errorInfo.
            var observableTitledCollection = new ObservableTitledCollection<BaseCellModel>(
                new BaseCellModel[] { new RuntimeErrorDetailItemCellModel(errorInfo) });
            SetCells(new TitledCollection<BaseCellModel>[] { observableTitledCollection });
        }

        public override async Task Close()
        {
            await _navigationService.Close(this);
        }

        #endregion

        /// <summary>
        /// This is the navigation parameter read by Prepare, where ErrorCode is required and
        /// Context supplies the boiler type for the lookup.
        /// </summary>
        public class Parameter
        {
            public string ErrorCode { get; set; }
            public OperationContextRequestBy2 Context { get; set; }
        }
    }
}
