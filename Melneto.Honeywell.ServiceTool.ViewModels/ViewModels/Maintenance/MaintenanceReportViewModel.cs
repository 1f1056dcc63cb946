/*
 * Builds the maintenance checklist from the section's actions. Each action whose cell is a header
 * becomes a titled group holding a checkbox cell for each listed action id that is also among the
 * section's actions. The groups go to SetCells, and SetVisited is called afterwards.
 */
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using SectionDomainModel = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Section;
using MelnetoActionModel = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;
using SectionLogDomainModel = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users.SectionLog;
using OperationLogDomainModel = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users.OperationLog;
using BoilerDomainModel = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users.Boiler;
using ServiceReportDomainModel = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users.ServiceReport;

namespace Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance
{
    public class MaintenanceReportViewModel : SectionViewModel, INotifyPropertyChanged
    {
        public MaintenanceReportViewModel(SectionDomainModel section, SectionLogDomainModel sectionLog, OperationContextRequestBy2 context) : base(section, sectionLog, context, true)
        {
            Title = LocalizedStrings.GetString("Maintenance");
        }

        public override void PrepareData(SectionDomainModel section, SectionLogDomainModel sectionLogModel)
        {
            var result = new List<ObservableTitledCollection<BaseCellModel>>();
            // Ids already placed in a group; such an action is skipped later, which only takes
            // effect when its header comes earlier in the actions list.
            var visitedActions = new List<int>();

            if (section == null)
                return;

            var actionIds = section.SectionActionMaps.Select(x => x.ActionId);
            var actions = DomainStorage.ServiceReports.GetActions(actionIds);

            foreach (var action in actions)
            {
                if (visitedActions.Any(i => i == action.Id))
                {
                    continue;
                }

                //Action Cell Factory für Header etc...
                var currentCell = ActionCellFactory.GetActionCell(new ActionParameterCellInitializer(action, DomainStorage,
                    ParameterSectionType.Commissioning, sectionLogModel, null, null), true);

                // Only header cells produce output; other actions appear only as checkboxes under
                // a header that lists them.
                if (currentCell is ActionHeaderCellModel headerCell)
                {
                    // A header with no ids produces no group.
                    if (headerCell.ActionIds.Any())
                    {
                        //Collection erstellen
                        var currentCollection = new ObservableTitledCollection<BaseCellModel>() { Title = headerCell.Title };
                        foreach (var actionId in headerCell.ActionIds)
                        {
                            // Ids that are not among the section's actions are skipped; a header
                            // listing 3, 4 and 7 in a section holding 3 and 7 gives a group of two
                            // checkboxes.
                            if (actions.Any(a => a.Id == actionId))
                            {
                                //Anlegen des Cell
                                var newCell = ActionCellFactory.GetCheckboxCell(actions.FirstOrDefault(a => a.Id == actionId), sectionLogModel, DomainStorage);
                                currentCollection.Items.Add(newCell);

                                visitedActions.Add(actionId);
                            }
                        }

                        // A header whose ids all miss still adds an empty group.
                        result.Add(currentCollection);
                    }
                }
            }
            // Groups are passed in the order their headers appear in the actions list.
            SetCells(result);
            SetVisited();
        }
    }
}
