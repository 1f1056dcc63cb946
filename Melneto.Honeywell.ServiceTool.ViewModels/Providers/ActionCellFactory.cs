/*
 * Turns an action descriptor into the matching cell view model. GetActionCell switches on the
 * action's type string. For input and error-history actions, it first parses the action's JSON
 * Data into ActionInputParameterCellModel.InputData and looks up that parameter in the service
 * reports. It picks an enum-based cell when the parameter has a ParameterValueEnumId. GetResetCell
 * and GetCompareCell apply the same enum test for callers that want those variants directly, and
 * GetCheckboxCell simply wraps its arguments.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells;
using Newtonsoft.Json;
using Action = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Providers
{
    public static class ActionCellFactory
    {
        /// <summary>
        /// Type matching is exact and case-sensitive, so a value such as "text", or a null type,
        /// falls to the default branch and yields a plain BaseActionCellModel carrying that type.
        /// </summary>
        public static BaseActionCellModel GetActionCell(ActionParameterCellInitializer inputCellinitializer, bool editable = true)
        {
            BaseActionCellModel cell;

            switch (inputCellinitializer.ActionModel.Type)
            {
                case "Text":
                    cell = new ActionTextCellModel(inputCellinitializer.ActionModel, inputCellinitializer.CurrentSection, inputCellinitializer.DomainStorage);
                    break;
                case "Group":
                    cell = new ActionHeaderCellModel(inputCellinitializer.ActionModel);
                    break;
                case "Input":
                // Both input types share one path, and the enum decision happens inside
                // GetInputCell.
                case "Input_Parameter":
                    cell = GetInputCell(inputCellinitializer);
                    break;
                case "Error_History":
                    cell = GetErrorHistoryCell(inputCellinitializer);
                    break;
                case "Boiler_History":
                    cell = new BoilerHistoryCellModel(inputCellinitializer);
                    break;
                // This branch builds the plain reset cell directly; GetResetCell is the variant
                // that checks for an enum parameter.
                case "Reset_Parameter":
                    cell = new ActionResetParameterCellModel(inputCellinitializer);
                    break;
                case "Expandable":
                    cell = new ActionExpandableCellModel(inputCellinitializer.ActionModel);
                    break;
                // Unlike "Input", this type always produces the plain input cell, without any
                // parameter lookup.
                case "Input_Value_Parameter":
                    cell = new ActionInputParameterCellModel(inputCellinitializer);
                    break;
                case "Document":
                    cell = new ActionDocumentCellModel(inputCellinitializer.ActionModel, inputCellinitializer.CurrentSection, inputCellinitializer.DomainStorage);
                    break;
                case "Navigation":
                    cell = new ActionNavigationModel(inputCellinitializer.ActionModel, inputCellinitializer.CurrentSection, inputCellinitializer.DomainStorage);
                    break;

                default:
                    cell = new BaseActionCellModel(inputCellinitializer.ActionModel.Type, inputCellinitializer.ActionModel);
                    break;
            }

            // Editable is applied only after construction, so the requested value is not available
            // inside cell constructors; every branch, including the default, receives it.
            cell.Editable = editable;

            return cell;
        }

        /// <summary>
        /// If GetParameter returns null, the null-conditional access makes the condition false and
        /// the plain input cell is built; the enum cell needs an existing parameter with an enum
        /// id.
        /// </summary>
        private static BaseActionCellModel GetInputCell(ActionParameterCellInitializer inputCellinitializer)
        {
            var data = JsonConvert.DeserializeObject<ActionInputParameterCellModel.InputData>(inputCellinitializer.ActionModel.Data); 
            var parameter = inputCellinitializer.DomainStorage.ServiceReports.GetParameter(data.ParameterId);
            if (parameter?.ParameterValueEnumId != null)
            {
                return new ActionEnumInputParameterCellModel(inputCellinitializer);
            }

            return new ActionInputParameterCellModel(inputCellinitializer);
        }

        /// <summary>
        /// Uses the same enum test as GetInputCell to choose between the enum and plain
        /// error-history cells.
        /// </summary>
        private static BaseActionCellModel GetErrorHistoryCell(ActionParameterCellInitializer inputCellinitializer)
        {
            var data = JsonConvert.DeserializeObject<ActionInputParameterCellModel.InputData>(inputCellinitializer.ActionModel.Data);
            if (inputCellinitializer.DomainStorage.ServiceReports.GetParameter(data.ParameterId).ParameterValueEnumId != null)
            {
                return new ErrorHistoryEnumCellModel(inputCellinitializer);
            }

            return new ErrorHistoryCellModel(inputCellinitializer);
        }

        /// <summary>
        /// Picks the enum or plain reset cell by the same parameter test; because of the declared
        /// return type, both must derive from ActionResetParameterCellModel.
        /// </summary>
        public static ActionResetParameterCellModel GetResetCell(ActionParameterCellInitializer inputCellinitializer)
        {
            var data = JsonConvert.DeserializeObject<ActionInputParameterCellModel.InputData>(inputCellinitializer.ActionModel.Data);
            if (inputCellinitializer.DomainStorage.ServiceReports.GetParameter(data.ParameterId).ParameterValueEnumId != null)
            {
                return new ActionEnumResetParameterCellModel(inputCellinitializer);
            }

            return new ActionResetParameterCellModel(inputCellinitializer);
        }

        /// <summary>
        /// Both compare variants are returned as ActionResetParameterCellModel, so they derive from
        /// it; the enum test matches GetResetCell.
        /// </summary>
        public static ActionResetParameterCellModel GetCompareCell(ActionParameterCellInitializer inputCellinitializer)
        {
            var data = JsonConvert.DeserializeObject<ActionInputParameterCellModel.InputData>(inputCellinitializer.ActionModel.Data);
            if (inputCellinitializer.DomainStorage.ServiceReports.GetParameter(data.ParameterId).ParameterValueEnumId != null)
            {
                return new ActionEnumCompareParameterCellModel(inputCellinitializer);
            }

            return new ActionCompareParameterCellModel(inputCellinitializer);
        }

        /// <summary>
        /// Checkbox cells take a section log rather than an initializer, and no type or enum check
        /// is involved.
        /// </summary>
        public static ActionCheckboxReportCellModel GetCheckboxCell(Action action, SectionLog sectionLog, IServiceToolDomainStorage domainStorage)
        {
            return new ActionCheckboxReportCellModel(action, sectionLog, domainStorage);
        }
    }
}
