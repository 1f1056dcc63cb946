/*
 * A list cell for one operation entry of a service report. It wraps a ServiceReportListDBO
 * together with the report id and the selection and multi-select flags. The title is the localized
 * operation name from IDatabaseLocalizedStringService, falling back to OperationName when the
 * lookup returns null, empty or whitespace. OperationType reads straight through
 * OperationLogModel, so the model's setter also raises OperationType's change notification.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.DBO;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using MvvmCross;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.OperationCells
{
    public class OperationBaseCellModel : BaseCellModel
    {
        private string subTitle;
        public string SubTitle
        {
            get => subTitle;
            set
            {
                if (string.Equals(subTitle, value, System.StringComparison.Ordinal)) return;

                subTitle = value;
                RaisePropertyChanged(() => SubTitle);
            }
        }

        private int reportId;
        public int ReportId
        {
            get { return reportId; }
            set
            {
                if (reportId == value) return;

                reportId = value;
                RaisePropertyChanged(() => ReportId);
            }
        }

        private ServiceReportListDBO _operationLogModel;
        public ServiceReportListDBO OperationLogModel
        {
            get { return _operationLogModel; }
            set
            {
                if (Equals(_operationLogModel, value)) return;

                _operationLogModel = value;
                // OperationType has no backing field, so bindings learn that it changed only
                // through this extra notification.
                RaisePropertyChanged(() => OperationType);
                RaisePropertyChanged(() => OperationLogModel);
            }
        }
        /// <summary>
        /// Reading this while OperationLogModel is null throws a NullReferenceException.
        /// </summary>
        public OperationType OperationType => OperationLogModel.OperationType;

        private bool selected;
        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected == value) return;

                selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }

        private bool multiSelectEnabled;
        public bool MultiSelectEnabled
        {
            get { return multiSelectEnabled; }
            set
            {
                if (multiSelectEnabled == value) return;

                multiSelectEnabled = value;
                RaisePropertyChanged(() => MultiSelectEnabled);
            }
        }

        /// <summary>
        /// The base receives the raw name first and Title is replaced below. operationLogModel must
        /// be non-null, since its members are read before any assignment.
        /// </summary>
        public OperationBaseCellModel(ServiceReportListDBO operationLogModel, int reportId) : base(operationLogModel.OperationName)
        {
            OperationLogModel = operationLogModel;
            ReportId = reportId;
            // If the lookup yields an empty or whitespace string, for example when a key has no
            // translation, Title stays equal to OperationName.
            string localizedName = Mvx.IoCProvider.Resolve<IDatabaseLocalizedStringService>().GetLocalizedString(operationLogModel.OperationLocalizationKey);
            Title = !string.IsNullOrWhiteSpace(localizedName)
                ? localizedName
                : operationLogModel.OperationName;
        }
    }
}
