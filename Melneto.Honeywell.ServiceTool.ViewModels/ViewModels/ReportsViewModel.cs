/*
 * Shows service reports as a sectioned list, with unfinished reports in one section and finished
 * ones, ordered by finish time, in another. Each report is read from domain storage and turned
 * into a report cell. Tapping a cell does one of three things: in multi-select mode it toggles the
 * cell's selection, for a finished report it opens the PDF (restoring the file first if needed),
 * and for an unfinished report it navigates to the report editor. Deletion removes cells from the
 * section collections that back the groups and removes the reports from storage, then retitles the
 * groups, drops empty ones and raises change notifications. OnResume first uses any pending
 * redirect id, then reloads.
 */
using MvvmCross.Commands;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Helpers;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
	public class ReportsViewModel : DomainViewModelBase, IMultiSelectViewModel
	{
		#region Fields

		/// <summary>
		/// These are the same instances wrapped by the groups built in LoadReport, so removing a
		/// cell here changes the shown group, and UpdateCells matches groups to them by reference.
		/// </summary>
		private ObservableCollection<BaseCellModel> _firstSectionList;
		private ObservableCollection<BaseCellModel> _secondSectionList;

		private IMvxAsyncCommand<BaseCellModel> _itemSelectedCommand;
		private IMvxAsyncCommand<ReportCellModel> _deleteItemCommand;
		private IMvxAsyncCommand _deleteSelectedCommand;

		private bool _multiSelectModeEnabled;

		private readonly IUserInteractionProvider _userInteractionProvider;
		private readonly IPDFReportService _pdfReportService;
		private readonly IScopedStorageService _scopedStorageService;

		#endregion

		#region Properties

		public IMvxAsyncCommand<BaseCellModel> ItemSelectedCommand => _itemSelectedCommand ?? (_itemSelectedCommand = new MvxAsyncCommand<BaseCellModel>(SelectedItem));
		/// <summary>
		/// Only ReportCellModel cells count, so header or other cell types never add to the number.
		/// </summary>
		public int NumberOfSelectItems => Cells.Where(x => x is ReportCellModel).Cast<ReportCellModel>()
															.Count(x => x.Selected == true);

		public bool MultiSelectModeEnabled
		{
			get { return _multiSelectModeEnabled; }
			set
			{
				if (_multiSelectModeEnabled != value)
				{
					_multiSelectModeEnabled = value;
					RaisePropertyChanged(() => MultiSelectModeEnabled);
					foreach (var cell in Cells.Where(x => x is ReportCellModel).Cast<ReportCellModel>())
					{
						// Turning the mode off clears every selection (false && x is false), while
						// turning it on keeps existing selections.
						cell.Selected = value && cell.Selected;
						cell.MultiSelectEnabled = value;
					}
				}
			}
		}

        public IMvxAsyncCommand DeleteSelectedCommand => _deleteSelectedCommand ?? (_deleteSelectedCommand = new MvxAsyncCommand(DeleteSelectedItems));

        public IMvxAsyncCommand<ReportCellModel> DeleteItemCommand => _deleteItemCommand ?? (_deleteItemCommand = new MvxAsyncCommand<ReportCellModel>(DeleteItem));

        public bool IsCellsEmpty => Cells == null || Cells.Count == 0;

        public bool AnyItems => Cells.Any(x => x is ReportCellModel);
        #endregion

        public ReportsViewModel(IServiceToolDomainStorage domainStorage, IUserInteractionProvider userInteractionProvider, IPDFReportService pdfReportService, IScopedStorageService scopedStorageService)
            : base(domainStorage)
        {
            Title = GetLocalizedString("Title");
            _userInteractionProvider = userInteractionProvider;
            _pdfReportService = pdfReportService;
            _scopedStorageService = scopedStorageService;

            LoadReport();
        }

		#region Base

		protected override void OnLanguageChanged()
		{
			Title = GetLocalizedString("Title");
		}

		#endregion

		#region Helpers

		private void LoadReport()
		{
			var serviceReports = DomainStorage.ServiceReports.GetReports();
			// Finished reports are sorted by FinishedAt ascending, and unfinished ones keep the
			// order returned by storage.
			var finishedReports = serviceReports.Where(x => x.Finished).OrderBy(x => x.FinishedAt).ToList();
			var notFinishedReports = serviceReports.Where(x => !x.Finished).ToList();

			// With no reports, SetCells gets no sections and the section fields keep whatever they
			// held before.
			if (!finishedReports.Any() && !notFinishedReports.Any())
			{
				SetCells();
				return;
			}

			var sections = new List<TitledCollection<BaseCellModel>>();

			// A fresh collection is made on every load, so when there are no unfinished reports it
			// stays empty and is not attached to any group.
			_firstSectionList = new ObservableCollection<BaseCellModel>();
            if (notFinishedReports.Any())
            {
                foreach (var serviceReport in notFinishedReports)
                {
                    var reportCell = new ReportCellModel(
						serviceReport.Boiler?.Name,
                        GetOperationsText(serviceReport.OperationLogs),
                        serviceReport.CreatedAt,
                        serviceReport.FinishedAt,
                        serviceReport.Finished,
                        serviceReport.Id,
                        MultiSelectModeEnabled,
						serviceReport.ReportName,
                        GetLocalizedString("JustCreatedTitle"));
                    _firstSectionList.Add(reportCell);
                }
                // The section title is formatted with the cell count, e.g. 3 unfinished reports
                // put 3 into the "FirstSection" format.
                sections.Add(new ObservableTitledCollection<BaseCellModel>(
                            string.Format(GetLocalizedString("FirstSection"), _firstSectionList.Count),
                            _firstSectionList));
            }

			_secondSectionList = new ObservableCollection<BaseCellModel>();
			if (finishedReports.Any())
            {
                foreach (var serviceReport in finishedReports)
                {
                    var reportCell = new ReportCellModel(
						serviceReport.Boiler?.Name,
                        GetOperationsText(serviceReport.OperationLogs),
                        serviceReport.CreatedAt,
                        serviceReport.FinishedAt,
                        serviceReport.Finished,
                        serviceReport.Id,
                        MultiSelectModeEnabled,
						serviceReport.ReportName,
                        GetLocalizedString("JustCreatedTitle"));
					_secondSectionList.Add(reportCell);
				}
				sections.Add(new ObservableTitledCollection<BaseCellModel>(
							string.Format(GetLocalizedString("SecondSection"), _secondSectionList.Count),
							_secondSectionList));
			}
			SetCells(sections);
        }

        /// <summary>
        /// A value of -1 means no redirect is pending.
        /// </summary>
        private int redirectId = -1;

        protected override async void OnResume()
        {
            base.OnResume();
            redirectId = RedirectHelper.GetServiceId();
            if (redirectId != -1)
            {
                // The id is copied and the field reset to -1 before the awaited navigation starts.
                var bufferId = redirectId;
                redirectId = -1;
                var navParam = new ServiceReportViewModel.Parameter
                {
                    ServiceId = bufferId
                };
                await _navigationService.Navigate<ServiceReportViewModel, ServiceReportViewModel.Parameter>(navParam);
            }
            // The list is rebuilt after any navigation completes, and also when there was no
            // redirect, so changes made elsewhere appear.
            LoadReport();
        }

		private async Task DeleteSelectedItems()
        {
            // Each selected cell is looked up in the first section, then in the second, and a cell
            // in neither is not removed from storage.
            foreach (var cell in Cells.Where(x => x is ReportCellModel).Cast<ReportCellModel>().Where(x => x.Selected))
            {
				if (_firstSectionList.Contains(cell))
				{
					_firstSectionList.Remove(cell);
					DomainStorage.ServiceReports.DeleteReport(cell.ReportId);
				}
				else if (_secondSectionList.Contains(cell))
				{
					_secondSectionList.Remove(cell);
					DomainStorage.ServiceReports.DeleteReport(cell.ReportId);
				}
			}
			// UpdateCells rewrites the titles with the new counts and drops emptied groups, and
			// RefreshNumbers then notifies the view and the main view model.
			UpdateCells();
			await RefreshNumbers();
        }

		private async Task DeleteItem(ReportCellModel report)
        {
			if (_firstSectionList.Contains(report))
			{
				_firstSectionList.Remove(report);
				DomainStorage.ServiceReports.DeleteReport(report.ReportId);
			}
			else if (_secondSectionList.Contains(report))
			{
				_secondSectionList.Remove(report);
				DomainStorage.ServiceReports.DeleteReport(report.ReportId);
			}
			UpdateCells();
			await RefreshNumbers();
		}

		private async Task SelectedItem(BaseCellModel cellModel)
		{
			if (!(cellModel is ReportCellModel reportCellModel)) return;
			if (!MultiSelectModeEnabled)
            {
				// Finished reports open as a PDF, while unfinished ones open in the report editor
				// with their id.
				if (reportCellModel.IsFinished)
                {					
					var reportName = reportCellModel.ReportName;
					// When no name is stored, the file name is rebuilt from the report id.
					if (string.IsNullOrEmpty(reportName))
                    {
                        reportName = await _pdfReportService.ReconstructPDFReportFileName(reportCellModel.ReportId);
					}

					// With scoped storage a document tree is needed, and if GetDocumentTree
					// returns null nothing is shown and no loading dialog opens.
					if (_scopedStorageService.UseScopedStorage())
                    {
                        var folderUri = await _scopedStorageService.GetDocumentTree();
                        if (folderUri != null)
                        {
							var dialog = await _userInteractionProvider.LoadingDialogAsync();

							// The PDF is regenerated from the report when the named file is not
							// available, before its URI is requested.
							if (!await _pdfReportService.IsPDFAvailable(reportName))
							{
								await _pdfReportService.RestorePDF(reportCellModel.ReportId, reportName);
							}
							var uri = await _pdfReportService.GetPDFReportUri(reportName);

                            dialog.Close();
							await _userInteractionProvider.ShowPDFFromUri(uri);
						}
                    }
                    else
                    {
						var dialog = await _userInteractionProvider.LoadingDialogAsync();

						var pdfPath = await _pdfReportService.GetPDFReportPath(reportName);
						// The permission service is resolved from the IoC container at call time,
						// and a denied permission closes the dialog and returns without showing
						// the PDF.
						var permission = await Mvx.IoCProvider.Resolve<IRuntimePermissionsService>().GetWriteExternalStorage();
						if (!permission)
						{
							dialog.Close();
							return;
						}
						if (!await _pdfReportService.IsPDFAvailable(reportName))
						{
							await _pdfReportService.RestorePDF(reportCellModel.ReportId, reportName);
						}						
						dialog.Close();
					
						await _userInteractionProvider.ShowPDF(pdfPath);
					}
				}
				else
                {
                    var navParam = new ServiceReportViewModel.Parameter
                    {
                        ServiceId = reportCellModel.ReportId
                    };
                    await _navigationService.Navigate<ServiceReportViewModel, ServiceReportViewModel.Parameter>(navParam);
				}	
            }
			else
            {
                // In multi-select mode a tap only toggles selection and raises NumberOfSelectItems
                // so the count shown updates.
                reportCellModel.Selected = !reportCellModel.Selected;
                await RaisePropertyChanged(() => NumberOfSelectItems);
			}		
		}

        /// <summary>
        /// A null or empty list gives "ChooseOperations", one entry gives that operation's
        /// localized name, and more entries fill the "OperationsCount" format with the count, e.g.
        /// 4 logs gives 4.
        /// </summary>
        private string GetOperationsText(List<OperationLog> operationLog)
        {
            var count = operationLog != null ? operationLog.Count : 0;
            switch (count)
            {
                case 0:
                    return GetLocalizedString("ChooseOperations");
                case 1:
                    var firstLog = operationLog.FirstOrDefault();
                    return firstLog == null ? string.Empty : GetLocalizedDialogItemName(firstLog.OperationId);
                default:
                    return String.Format(GetLocalizedString("OperationsCount"), count);
            }
        }

        /// <summary>
        /// An unknown operation id gives an empty string, and empty database-localized text falls
        /// back to the operation's Name.
        /// </summary>
        private string GetLocalizedDialogItemName(int operationId)
        {
            var operation = DomainStorage.ServiceReports.GetOperation(operationId);
            if (operation == null)
                return string.Empty;

            var localizedText = GetDatabaseLocalizedText(operation.LocalizedStringKey);
            return String.IsNullOrEmpty(localizedText) ? operation.Name : localizedText;
        }

		private void UpdateCells()
		{			
			// Groups are gathered first and removed after the loop, so Cells.Groups is not changed
			// while it is being enumerated.
			var groupsToRemove = new List<TitledCollection<BaseCellModel>>();
			foreach (var group in Cells.Groups)
			{
				// This is a reference comparison against the section collections, which identifies
				// which title format applies.
				if (group.Items == _firstSectionList)
                {
					group.Title = string.Format(GetLocalizedString("FirstSection"), _firstSectionList.Count);
				}
				else if (group.Items == _secondSectionList)
                {
					group.Title = string.Format(GetLocalizedString("SecondSection"), _secondSectionList.Count);
				}
				if (group.Items.Count == 0)
				{
					groupsToRemove.Add(group);
				}
			}
			foreach (var groupToRemove in groupsToRemove)
			{
				Cells.Groups.Remove(groupToRemove);
			}
		}

		private async Task RefreshNumbers()
		{
			await RaisePropertyChanged(() => Cells);
            await RaisePropertyChanged(() => IsCellsEmpty);
			// After the view notifications, MainViewModel recomputes its notification count.
			MainViewModel.RefreshNotificationCount();
		}

		#endregion
	}
}
