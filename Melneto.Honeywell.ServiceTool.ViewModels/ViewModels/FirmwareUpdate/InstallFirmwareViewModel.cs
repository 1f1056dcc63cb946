/*
 * Confirmation screen that installs a chosen firmware file on the end device. Prepare stores the
 * file, the version string and the operation context. InstallCommand reflashes with the file,
 * records the version in the operation log's comma-separated AdditionalInfo, and moves to the
 * in-progress screen. A FirmwareUpdateException leads to the programming cable screen, a
 * ReflashEndsException is ignored, and any other error is shown as a message.
 */
using System;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.Reflash.EndDevice;
using MvvmCross;
using MvvmCross.Commands;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.FirmwareUpdate
{
    public class InstallFirmwareViewModel : OperationViewModel, MvvmCross.ViewModels.IMvxViewModel<InstallFirmwareViewModel.Parameter>
    {
        public class Parameter
        {
            public string FirmwareFile { get; set; }
            public string FirmwareVersion { get; set; }
            public OperationContextRequestBy2 Context { get; set; }
        }

        private IMvxAsyncCommand _installCommand;
        private string _firmwareVersion;
        private readonly IUserInteractionProvider _userInteraction;
        private string _firmwareFile;

        public IMvxAsyncCommand InstallCommand
        {
            get
            {
                // Built on first access and reused afterwards.
                _installCommand = _installCommand ?? new MvxAsyncCommand(
                                      async () =>
                                      {
                                          try
                                          {
                                              // Reflash runs before the log is touched, so if it
                                              // throws, the version is not recorded.
                                              await Mvx.IoCProvider.Resolve<EndDeviceReflashService>().Reflash(_firmwareFile);
                                              var operationLog = DomainStorage.ServiceReports.GetOperationLogByTypeId(OperationContext2.ReportId, OperationContext2.OperationTypeId);
                                              // An empty or null AdditionalInfo simply becomes the
                                              // version.
                                              if (string.IsNullOrEmpty(operationLog.AdditionalInfo))
                                              {
                                                  operationLog.AdditionalInfo = _firmwareVersion;
                                              }
                                              else
                                              {
                                                  // Entries are trimmed and compared with ordinal,
                                                  // case-sensitive equality. For example, with "1.2,
                                                  // 1.3", version "1.3" leaves the value unchanged,
                                                  // while "1.4" makes it "1.2, 1.3, 1.4".
                                                  var firmwareVersions = operationLog.AdditionalInfo.Split(',');
                                                  bool isExist = false;
                                                  foreach(var firmwareVersion in firmwareVersions)
                                                  {
                                                      if(firmwareVersion.Trim() == _firmwareVersion)
                                                      {
                                                          isExist = true;
                                                          break;
                                                      }
                                                  }
                                                  if(!isExist)
                                                      operationLog.AdditionalInfo += ", " + _firmwareVersion;
                                              }
                                              // The log is saved before navigating, so the
                                              // in-progress screen finds the updated record.
                                              DomainStorage.ServiceReports.InsertOrUpdateOperationLog(operationLog);
                                              await _navigationService.Navigate<ReflashInstallInProgressViewModel, OperationContextRequestBy2>(OperationContext2);
                                          }
                                          catch(FirmwareUpdateException)
                                          {
                                              // The same context is passed on, so the cable screen
                                              // can continue the same operation.
                                              await _navigationService.Navigate<ProgrammingCableInstallViewModel, OperationContextRequestBy2>(OperationContext2);
                                          }
                                          catch(Exceptions.ReflashEndsException)
                                          {
                                          }
                                          catch(Exception ex)
                                          {
                                              // Shows the raw exception message.
                                              await _userInteraction.MessageAsync(ex.Message);
                                          }
                                      });
                return _installCommand;
            }
        }

        public InstallFirmwareViewModel(IUserInteractionProvider userInteraction)
        {
            _userInteraction = userInteraction;

            Title = GetLocalizedString("Title");
        }

        public void Prepare(Parameter param)
        {
            _firmwareFile = param.FirmwareFile;
            _firmwareVersion = param.FirmwareVersion;
            OperationContext2 = param.Context;
        }
    }
}
