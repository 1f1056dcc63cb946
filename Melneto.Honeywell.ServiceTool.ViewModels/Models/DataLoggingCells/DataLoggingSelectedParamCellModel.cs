/*
 * A parameter input cell that formats a ComboxValue into Subtitle and is always built with the
 * Commissioning section type. ProcessComboxValue shows a not-available text for a null value and
 * hands parameters without a value enum to the base implementation. For enum parameters it
 * replaces the raw number with the localized name of the matching choice when one exists, and
 * otherwise shows the number with its unit.
 */
using System.Linq;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.DataLoggingCells
{
    public class DataLoggingSelectedParamCellModel : ActionInputParameterCellModel
    {
        public DataLoggingSelectedParamCellModel(Logic.Contracts.Domain.Entities.Products.Action action, IServiceToolDomainStorage domainStorage) :
            base(new ActionParameterCellInitializer(action, domainStorage, ParameterSectionType.Commissioning))
        {
        }

        public override void ProcessComboxValue(ComboxValue value)
        {
            // A null value leaves CurrentValue as it was and only changes the subtitle text.
            if (value == null)
            {
                Subtitle = LocalizedStrings.GetString("ParameterNotAvailable");
                return;
            }
            if (!Parameter.ParameterValueEnumId.HasValue)
            {
                base.ProcessComboxValue(value);
                return;
            }
            CurrentValue = value;
            // The unit key is "Unit_" followed by the enum member name, so a member X gives key
            // Unit_X; NoUnit gives an empty string.
            var unit = value.Unit == ComboxValueTypeUnit.NoUnit ? string.Empty : LocalizedStrings.GetString($"Unit_{value.Unit}");
            // SingleOrDefault yields null when no choice has this value and throws if several
            // share it; a null at any step of the chain ends in a null key.
            var localizedKey = Parameter.ParameterValueEnum?.ParameterValueEnumChoices?.SingleOrDefault(def => def.Value.Equals(value.Value))?.NameLocalizedStringKey;
            // With a matched choice name, the unit argument is empty, so only the localized name
            // fills the format.
            Subtitle = string.IsNullOrEmpty(localizedKey) ? 
                string.Format(LocalizedStrings.GetString("CurrentValue"), value.Value, unit) : 
                string.Format(LocalizedStrings.GetString("CurrentValue"), GetDatabaseLocalizedText(localizedKey), string.Empty);
        }
    }
}
