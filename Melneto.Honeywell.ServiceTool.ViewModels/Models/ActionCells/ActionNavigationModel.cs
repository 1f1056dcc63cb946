/*
 * Backs a navigation cell that either asks the host to move to another section or opens a manual
 * as a PDF. On creation it resolves its services from the MvvmCross IoC container and attaches to
 * this action's log in the section log, creating and saving a new log if none exists. It then
 * reads the title, description and targets from the action's JSON data. ShowNextSectionCommand
 * prefers NextSectionId over ManualFileId, and when both are zero or less the command does
 * nothing.
 */
using System;
using System.Globalization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Action = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using System.Linq;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;

public class ActionNavigationModel : BaseDomainActionCellModel
{
    private string _description;
    /// <summary>
    /// Zero or less means there is no section target. It is filled from the JSON, where a missing
    /// value becomes 0.
    /// </summary>
    private int _nextSectionId;
    /// <summary>
    /// Zero or less means there is no manual to open.
    /// </summary>
    private int _manualFileId;
    private IMvxAsyncCommand _showNextSectionCommand;
    private readonly ISettingsStorageService _settingsStorageService;
    private readonly IUserInteractionProvider _userInteractionProvider;
    private readonly IBlobStoreService _blobStoreService;
    private readonly IMvxMessenger _messenger;

    public string Description
    {
        get => _description;
        set
        {
            if (string.Equals(_description, value, StringComparison.Ordinal))
            {
                return;
            }

            _description = value;
            RaisePropertyChanged();
        }
    }

    public int NextSectionId
    {
        get => _nextSectionId;
        set
        {
            if (_nextSectionId == value)
            {
                return;
            }

            _nextSectionId = value;
            RaisePropertyChanged();
        }
    }

    public int ManualFileId
    {
        get => _manualFileId;
        set
        {
            if (_manualFileId == value)
            {
                return;
            }

            _manualFileId = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public IMvxAsyncCommand ShowNextSectionCommand => _showNextSectionCommand ??= new MvxAsyncCommand(async () =>
    {
        if (NextSectionId > 0)
        {
            // The message carries this cell, so a subscriber can read NextSectionId and perform
            // the switch.
            var sectionChangeMessage = new NavigationBackMessage<ActionNavigationModel>(this);

            _messenger.Publish(sectionChangeMessage);
        }
        else if (ManualFileId > 0)
        {
            // The loading dialog covers the lookup and the download. dialogClosed records whether
            // it was already closed, so the catch filter never closes it twice.
            var dialog = await _userInteractionProvider.LoadingDialogAsync();
            var dialogClosed = false;
            try
            {
                // CultureInfo throws for a name it does not know, and that exception closes the
                // dialog through the catch below.
                var currentCulture = new CultureInfo(_settingsStorageService.CurrentLanguage);
                var manual = DomainStorage.ManualsFiles.GetManualFile(ManualFileId);
                // A missing manual only dismisses the dialog; nothing is shown to the user.
                if (manual == null)
                {
                    dialog.Close();
                    return;
                }

                // The manual's path is a localized key, turned here by the localized-string
                // service into the blob key that is read next.
                var pathKey = Mvx.IoCProvider.Resolve<IDatabaseLocalizedString2DService>().GetLocalizedString(manual.PathLocalizedKey, DependentObjectTypes.None, 0);

                var resourceBytes = await _blobStoreService.ReadAllBytes(BlobStorageMode.ReadWrite, pathKey);

                // The dialog is closed before the PDF is shown. Setting the flag lets an exception
                // from ShowPDF propagate without a second Close.
                dialog.Close();
                dialogClosed = true;

                await _userInteractionProvider.ShowPDF(resourceBytes);
            }
            catch when (!dialogClosed)
            {
                dialog.Close();
                throw;
            }
        }
    });

    public ActionNavigationModel(Action actionModel, SectionLog sectionLogModel, IServiceToolDomainStorage domainStorage)
        : base(domainStorage, null)
    {
        _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
        _blobStoreService = Mvx.IoCProvider.Resolve<IBlobStoreService>();
        _userInteractionProvider = Mvx.IoCProvider.Resolve<IUserInteractionProvider>();
        _settingsStorageService = Mvx.IoCProvider.Resolve<ISettingsStorageService>();

        // Runs before the data is read, so ActionLogModel is set even when the data yields no
        // NavigationData.
        PrepareData(actionModel, sectionLogModel);

        var inputData = DeserializeData<NavigationData>(actionModel.Data);
        if (inputData != null)
        {
            Title = GetDatabaseLocalizedText(inputData.LocalizedTitleKey);
            Description = GetDatabaseLocalizedText(inputData.LocalizedDescriptionKey);
            NextSectionId = inputData.NextSectionId.GetValueOrDefault();
            ManualFileId = inputData.ManualFileId.GetValueOrDefault();
        }
    }

    private void PrepareData(Action actionModel, SectionLog sectionLogModel)
    {
        // Reuses this action's existing log in the section log, so building the cell again does
        // not add a second log for the same action.
        var existinglog = sectionLogModel?.ActionLogs?.FirstOrDefault(al => al.ActionId == actionModel.Id);
        if (existinglog is not null)
        {
            ActionLogModel = existinglog;

            return;
        }

        // A new log starts with IsSuccess null and is saved right away.
        ActionLogModel = new ActionLog
        {
            ActionId = actionModel.Id,
            IsSuccess = null,
            SectionLogId = sectionLogModel.Id
        };
        SaveActionLog();
    }

    private class NavigationData
    {
        public string LocalizedTitleKey { get; set; }
        public string LocalizedDescriptionKey { get; set; }
        public int? NextSectionId { get; set; }
        public int? ManualFileId { get; set; }
    }
}
