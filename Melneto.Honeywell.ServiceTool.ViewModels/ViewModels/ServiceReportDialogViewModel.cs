/*
 * Builds the list of service operations a user can choose for one service report, then logs the
 * chosen operation and opens the matching screen. ServiceReportDialogViewModel gets its report
 * either through the two-argument constructor or through Prepare with a service id. Initialize
 * must run before ItemSelectedCommand fires, because ItemSelected reads the stored report.
 * Initialize loads the operations for the boiler type, labels each one with its database
 * translation or else its name, and hides one operation type depending on whether the report is a
 * commission. Each entry is a ServiceReportDialogItemViewModel holding an operation's id, label
 * and type.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.DBO;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.MBR;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;

/// <summary>
/// One selectable operation in the dialog. Each setter returns early when the value is unchanged,
/// so bound views get a notification only on a real change.
/// </summary>
public class ServiceReportDialogItemViewModel : ViewModelBase
{
    private int _id;
    private string _name;
    private OperationType _type;

    public ServiceReportDialogItemViewModel(int id, string name, OperationType type)
    {
        this.Id = id;
        this.Name = name;
        this.Type = type;
    }

    public int Id
    {
        get => this._id;
        set
        {
            if (this._id == value)
            {
                return;
            }

            this._id = value;
            this.RaisePropertyChanged(() => this.Id);
        }
    }

    public string Name
    {
        get => this._name;
        set
        {
            // The comparison is ordinal, so a change that only alters letter case still counts as
            // a change and is notified.
            if (string.Equals(this._name, value, StringComparison.Ordinal))
            {
                return;
            }

            this._name = value;
            this.RaisePropertyChanged(() => this.Name);
        }
    }

    public OperationType Type
    {
        get => this._type;
        set
        {
            if (this._type == value)
            {
                return;
            }

            this._type = value;
            this.RaisePropertyChanged(() => this.Type);
        }
    }
}

public class ServiceReportDialogViewModel : DomainViewModelBase, IMvxViewModel<ServiceReportDialogViewModel.Parameter>
{
    private List<ServiceReportDialogItemViewModel> _items;
    private MvxAsyncCommand<ServiceReportDialogItemViewModel> _itemSelectedCommand;

    /// <summary>
    /// Set by Initialize and read by ItemSelected for the report id and the boiler ids; it is null
    /// until Initialize runs.
    /// </summary>
    private ServiceReportOverviewDBO _serviceReport;

    public List<ServiceReportDialogItemViewModel> Items
    {
        get => this._items;
        set
        {
            // List<T> does not override Equals, so this is a reference check: a new list with the
            // same entries still raises the notification.
            if (Equals(this._items, value))
            {
                return;
            }

            this._items = value;
            this.RaisePropertyChanged(() => this.Items);
        }
    }

    public ICommand ItemSelectedCommand
    {
        get
        {
            // The command is created on first access and reused afterwards.
            this._itemSelectedCommand = this._itemSelectedCommand ?? new MvxAsyncCommand<ServiceReportDialogItemViewModel>(ItemSelected);
            return this._itemSelectedCommand;
        }
    }

    /// <summary>
    /// Used when the dialog is opened through navigation with a Parameter; Prepare then loads the
    /// report.
    /// </summary>
    public ServiceReportDialogViewModel(IServiceToolDomainStorage domainStorage)
        : base(domainStorage)
    {
    }

    public ServiceReportDialogViewModel(ServiceReportOverviewDBO serviceReportModel, IServiceToolDomainStorage domainStorage)
        : base(domainStorage)
    {
        this.Initialize(serviceReportModel);
    }

    public void Prepare(ServiceReportDialogViewModel.Parameter param)
    {
        // Only ServiceId is used to look up the report overview.
        var model = this.DomainStorage.ServiceReports.GetServiceReportOveview(param.ServiceId);
        this.Initialize(model);
    }

    public void Initialize(ServiceReportOverviewDBO serviceReportModel)
    {
        this._serviceReport = serviceReportModel;
        this.Title = GetLocalizedString("Title");

        // A zero id counts as a missing boiler. By then _serviceReport and Title are already set,
        // but Items keeps its earlier value.
        if (this._serviceReport.BoilerId == 0 || this._serviceReport.BoilerTypeId == 0)
        {
            throw new ArgumentException("Attribute 'boiler' cannot be null");
        }

        var availableOperations = this.DomainStorage.ServiceReports.GetAvailableOperations(this._serviceReport.BoilerTypeId);
        // If the storage returns null, the null-conditional chain leaves Items null. The final
        // order comes from the OrderBy on Name after projection; both orderings use the same
        // label, with the name as fallback.
        var availableOperationsModels = availableOperations?.OrderBy(x =>
        {
            string translatedLabel = this.GetDatabaseLocalizedText(x.LocalizedStringKey);
            return !string.IsNullOrEmpty(translatedLabel) ? translatedLabel : x.Name;
        }).ToList();

        // A commission report hides RepairCircuit, and any other report hides Commission. For
        // example, operations Commission, RepairCircuit and MBR give Commission and MBR on a
        // commission report, and RepairCircuit and MBR otherwise.
        if (this._serviceReport.IsComminsion)
        {
            this.Items = availableOperationsModels?.Where(x => x.OperationType != OperationType.RepairCircuit)
                .Select(x => new ServiceReportDialogItemViewModel(x.Id, this.GetLocalizedDialogItemName(x), x.OperationType)).OrderBy(x => x.Name).ToList();
            return;
        }

        this.Items = availableOperationsModels?.Where(x => x.OperationType != OperationType.Commission)
            .Select(x => new ServiceReportDialogItemViewModel(x.Id, this.GetLocalizedDialogItemName(x), x.OperationType)).OrderBy(x => x.Name).ToList();
    }

    private async Task ItemSelected(ServiceReportDialogItemViewModel selectedOperation)
    {
        if (selectedOperation == null)
        {
            return;
        }

        // Update operation log
        var operationLogs = this.DomainStorage.ServiceReports.GetServiceReportList(this._serviceReport.ServiceReportId);
        // All returns true on an empty log list. So the first pick on a fresh report is logged,
        // and picking the same operation again adds no duplicate row.
        var operationNotLoggedYet = operationLogs.All(ol => ol.OperationId != selectedOperation.Id);
        if (operationNotLoggedYet)
        {
            this.DomainStorage.ServiceReports.InsertOperationLog(this._serviceReport.ServiceReportId, selectedOperation.Id);
        }

        // The loading dialog covers the recipe unregistration. If UnregisterRecipes throws, Close
        // is not reached.
        var dialog = await Mvx.IoCProvider.Resolve<IUserInteractionProvider>().LoadingDialogAsync();
        await Mvx.IoCProvider.Resolve<IComboxClient>().UnregisterRecipes();
        dialog.Close();

        var operationContext = new OperationContextRequestBy2()
        {
            BoilerId = this._serviceReport.BoilerId,
            BoilerTypeId = this._serviceReport.BoilerTypeId,
            ReportId = this._serviceReport.ServiceReportId,
            OperationTypeId = selectedOperation.Id
        };

        // Operation types without their own case, such as Commission or RepairCircuit, fall
        // through to NavigationSectionViewModel with the same context.
        switch (selectedOperation.Type)
        {
            case OperationType.FirmwareUpdate:
                await this._navigationService.Navigate<ConnectToBoilerInfoViewModel, OperationContextRequestBy2>(operationContext);
                break;
            case OperationType.ManualRepair:
                await this._navigationService.Navigate<ManualRepairSectionViewModel, OperationContextRequestBy2>(operationContext);
                break;
            case OperationType.RuntimeValueReset:
                await this._navigationService.Navigate<RuntimeSectionViewModel, OperationContextRequestBy2>(operationContext);
                break;
            case OperationType.MBR:
                await this._navigationService.Navigate<MBRConnectInfoViewModel, OperationContextRequestBy2>(operationContext);
                break;
            default:
                await this._navigationService.Navigate<NavigationSectionViewModel, OperationContextRequestBy2>(operationContext);
                break;
        }
    }

    /// <summary>
    /// Uses the same translation-or-name rule as the sort key in Initialize, so the shown labels
    /// match the ordering.
    /// </summary>
    private string GetLocalizedDialogItemName(Operation operationItem)
    {
        string translatedLabel = this.GetDatabaseLocalizedText(operationItem.LocalizedStringKey);

        if (!string.IsNullOrEmpty(translatedLabel))
        {
            return translatedLabel;
        }

        return operationItem.Name;
    }

    /// <summary>
    /// Navigation payload for this dialog; Prepare reads only ServiceId.
    /// </summary>
    public class Parameter
    {
        public int BoilerId { get; set; }

        public int ServiceId { get; set; }
    }
}
