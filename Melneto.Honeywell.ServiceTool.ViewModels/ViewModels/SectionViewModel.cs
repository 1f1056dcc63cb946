/*
 * Builds the cell list for one service-report section from its actions, and marks the section's
 * log as visited or successful in storage. The constructor stores the section and its log, sets
 * the title and editability, then calls PrepareData. PrepareData fetches the section's actions,
 * sorts them, and groups their cells into titled collections. A header cell opens its own
 * collection. An expandable cell takes in its child actions. Other cells share one untitled
 * collection. Ids claimed as children are recorded so later actions with those ids are not added
 * again. A messenger subscription reloads text-cell images when the comment screen navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;

using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

using Melneto.Honeywell.ServiceTool.ViewModels.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;

using Action = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;


namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels
{
    public class SectionViewModel : OperationViewModel
    {
        /// <summary>
        /// MvvmCross messenger subscriptions are held weakly by default, so this token must stay
        /// referenced for OnMessageReceived to keep being called.
        /// </summary>
        readonly MvxSubscriptionToken _loadToken;
        ActionDialogDropDownCellModel dialogCellModel;

        public ActionDialogDropDownCellModel DialogCellModel
        {
            get => dialogCellModel;
            set
            {
                if (Equals(dialogCellModel, value))
                {
                    return;
                }

                dialogCellModel = value;
                RaisePropertyChanged();
            }
        }

        SectionLog sectionLogModel;

        public SectionLog SectionLogModel
        {
            get => sectionLogModel;
            internal set
            {
                if (Equals(sectionLogModel, value))
                {
                    return;
                }

                sectionLogModel = value;
                RaisePropertyChanged();
            }
        }

        Section sectionModel;

        public Section SectionModel
        {
            get => sectionModel;
            internal set
            {
                if (Equals(sectionModel, value))
                {
                    return;
                }

                sectionModel = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Fixed at construction and passed to every cell the factory builds, so it must be set
        /// before PrepareData runs.
        /// </summary>
        protected bool Editable { get; }

        /// <summary>
        /// Leaves the section, log, title and cells unset, prepares no data and creates no
        /// messenger subscription.
        /// </summary>
        public SectionViewModel()
        {
        }

        public SectionViewModel(
            Section section, 
            SectionLog sectionLog, 
            OperationContextRequestBy2 context,
            bool editableCells = true)
        {
            // The log must be assigned before PrepareData, because SetVisited at its end reads
            // SectionLogModel rather than the parameter.
            SectionLogModel = sectionLog;
            SectionModel = section;
            // A blank or missing key, or a null section, leaves Title null instead of looking up
            // localized text.
            Title = !string.IsNullOrWhiteSpace(section?.TitleLocalizedStringKey) ? GetDatabaseLocalizedText(section.TitleLocalizedStringKey) : null;
            OperationContext2 = context;
            // All three must hold: for example, editableCells true with section.Editable false
            // gives read-only cells.
            Editable = editableCells && !(section is null) && section.Editable;
            PrepareData(SectionModel, SectionLogModel);

            _loadToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<NavigationBackMessage<Comment>>(OnMessageReceived);
        }

        /// <summary>
        /// With a null section this returns before SetCells and SetVisited, so no cells are set and
        /// the log is not marked visited.
        /// </summary>
        public virtual void PrepareData(Section section, SectionLog sectionLogModel)
        {
            List<int> usedIdsInExpandableCell = new List<int>();

            if (section is null)
            {
                return;
            }

            // This projection is lazy and is enumerated again for every sort comparison below;
            // when an id appears more than once, the first entry's Order is used.
            var actionsIdsOrders = section.SectionActionMaps.Select(x => new { ActionId = x.ActionId, Order = x.Order });
            var actionsIds = actionsIdsOrders.Select(x => x.ActionId).ToArray();

            // Group actions come first, then Expandable ones, then the rest by map order. For
            // example, types Plain (order 1), Expandable (order 3) and Group (order 5) are visited
            // as Group, Expandable, Plain. Any child ids these cells claim are therefore recorded
            // before the remaining actions are reached.
            var actions = DomainStorage.ServiceReports.GetActions(actionsIds)
                .OrderByDescending(x => x.Type == "Group")
                .ThenByDescending(x => x.Type == "Expandable")
                .ThenBy(x => actionsIdsOrders.Where(y => y.ActionId == x.Id).Select(y => y.Order).First())
                .ToList();

            List<ObservableTitledCollection<BaseCellModel>> sectionsCells = new List<ObservableTitledCollection<BaseCellModel>>();
            // Created on first need, so its position among the header collections in sectionsCells
            // depends on when the first plain or expandable cell appears.
            ObservableTitledCollection<BaseCellModel> cells = null;

            foreach (var action in actions)
            {
                // Skips actions already placed inside a header or expandable cell, so they do not
                // appear twice.
                if (usedIdsInExpandableCell.Any(i => i == action.Id))
                {
                    continue;
                }

                var cell = ActionCellFactory.GetActionCell(
                    new ActionParameterCellInitializer(action, DomainStorage, ParameterSectionType.Commissioning, sectionLogModel), 
                    Editable);

                // The header cell itself is never added; only its Title and ActionIds are used.
                if (cell is IHeaderCellModel headerCell)
                {
                    SetHeaderCells(headerCell, actions, sectionLogModel, usedIdsInExpandableCell, sectionsCells);
                    continue;
                }

                if (cell is ActionExpandableCellModel expandableCell)
                {
                    if (cells is null)
                    {
                        cells = new ObservableTitledCollection<BaseCellModel>();
                        sectionsCells.Add(cells);
                    }

                    SetActionExpandableCellModel(expandableCell, actions, sectionLogModel, usedIdsInExpandableCell, cells);
                    continue;
                }

                if (cells is null)
                {
                    cells = new ObservableTitledCollection<BaseCellModel>();
                    sectionsCells.Add(cells);
                }

                cells.Items.Add(cell);
            }

            SetCells(sectionsCells);

            SetVisited();
        }

        /// <summary>
        /// Adds a collection only when the header lists at least one id. Ids missing from the
        /// loaded actions are ignored. Each child cell is built fresh with the same initializer
        /// settings as standalone cells, and its id is recorded as used.
        /// </summary>
        protected void SetHeaderCells(
            IHeaderCellModel headerCell, 
            List<Action> actions, 
            SectionLog sectionLogModel, 
            List<int> usedIdsInExpandableCell,
            List<ObservableTitledCollection<BaseCellModel>> sections)
        {
            if (headerCell.ActionIds.Any())
            {
                var headerCells = new ObservableTitledCollection<BaseCellModel>(Array.Empty<BaseCellModel>())
                {
                    Title = headerCell.Title
                };

                foreach (var id in headerCell.ActionIds)
                {
                    if (!actions.Any(a => a.Id == id))
                    {
                        continue;
                    }

                    var action = actions.FirstOrDefault(a => a.Id == id);
                    var cell = ActionCellFactory.GetActionCell(new ActionParameterCellInitializer(action, DomainStorage, ParameterSectionType.Commissioning, sectionLogModel), Editable);

                    headerCells.Items.Add(cell);
                    usedIdsInExpandableCell.Add(id);
                }

                sections.Add(headerCells);
            }
        }

        /// <summary>
        /// Unlike a header, the expandable cell is always added to the shared collection, even when
        /// it has no child ids. Child ids absent from the loaded actions are skipped.
        /// </summary>
        protected void SetActionExpandableCellModel(
            ActionExpandableCellModel expandableCell, 
            List<Action> actions, 
            SectionLog sectionLogModel, 
            List<int> usedIdsInExpandableCell,
            ObservableTitledCollection<BaseCellModel> cells)
        {
            if (expandableCell.ActionIds.Any())
            {
                foreach (var id in expandableCell.ActionIds)
                {
                    if (!actions.Any(a => a.Id == id))
                    {
                        continue;
                    }

                    var action = actions.FirstOrDefault(a => a.Id == id);
                    var cell = ActionCellFactory.GetActionCell(new ActionParameterCellInitializer(action, DomainStorage, ParameterSectionType.Commissioning, sectionLogModel), Editable);
                    expandableCell.AddItem(cell);

                    usedIdsInExpandableCell.Add(id);
                }
            }

            cells.Items.Add(expandableCell);
        }

        /// <summary>
        /// Writes the log to storage each time it is called, not only on the first visit.
        /// </summary>
        public void SetVisited()
        {
            if (!(SectionLogModel is null))
            {
                SectionLogModel.Visited = true;
                DomainStorage.ServiceReports.InsertOrUpdateSectionLog(SectionLogModel);
            }
        }

        public void SetSuccessfulState()
        {
            if (!(SectionLogModel is null))
            {
                // Null ActionLogs makes the comparison null == false, which is false, so
                // Successful is false. An empty list gives Any false, so Successful is true. One
                // log with IsSuccess false makes Successful false.
                SectionLogModel.Successful = SectionLogModel?.ActionLogs?.Any(a => a.IsSuccess == false) == false;
                DomainStorage.ServiceReports.InsertOrUpdateSectionLog(SectionLogModel);
            }
        }

        public async override Task Close()
        {
            await base.Close();
        }

        /// <summary>
        /// Whether the parameter of the cell already has the value it is compared with, so that it can leave the list
        /// </summary>
        protected static bool EqualCells(BaseCellModel cell)
            => cell is ActionResetParameterCellModel resetCell && resetCell.ComparingValue.HasValue && resetCell.CurrentValue?.Value == resetCell.ComparingValue;

        /// <summary>
        /// Only a back navigation sent by CommentAndPhotoViewModel triggers a reload. Text cells
        /// load their images one after another, in Cells order.
        /// </summary>
        async void OnMessageReceived(NavigationBackMessage<Comment> obj)
        {
            if (obj.Sender is Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance.CommentAndPhotoViewModel)
            {
                foreach (BaseCellModel cell in Cells)
                {
                    if (cell is ActionTextCellModel)
                    {
                        await ((cell as ActionTextCellModel)).LoadImages();
                    }
                }
            }
        }

        /// <summary>
        /// Equal types compare as 0. When the types differ, the result is 1 if x is Group and -1
        /// otherwise, so Group ranks above any other type.
        /// </summary>
        class ActionCellsComparer : IComparer<Action>
        {
            public int Compare(Action x, Action y)
            {
                if (x.Type == y.Type)
                {
                    return 0;
                }

                if (x.Type == "Group")
                {
                    return 1;
                }

                return -1;
            }
        }
    }
}
