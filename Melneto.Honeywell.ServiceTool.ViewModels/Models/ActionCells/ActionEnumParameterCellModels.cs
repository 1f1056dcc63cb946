/*
 * Gives the input, reset and compare action cells a variant for parameters whose values are named
 * choices. Each subclass lets its base cell set its texts first. It then replaces the subtitle
 * with the name of the current value's choice and, for reset and compare cells, the default value
 * description with the name of the compared value's choice. EnumChoiceText.Format does the lookup.
 * When it gives null, ?? keeps the base text, so a value without a named choice still shows as the
 * base cell shows it.
 */
using System;
using System.Linq;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;

/// <summary>
/// The cells of parameters whose values are named choices (ParameterValueEnum): they show the name of the
/// choice where the other cells show the number
/// </summary>
internal static class EnumChoiceText
{
    /// <summary>
    /// The text <paramref name="format"/> with the localized name of the choice of <paramref name="value"/>
    /// (and no unit), or null when the value has no named choice
    /// </summary>
    internal static string Format(Parameter parameter, double? value, string format, Func<string, string> localize)
    {
        // Finds the choice by exact equality of doubles, so 2.0 matches a choice of value 2 but
        // 2.0001 matches none. With no enum, no choices or no match, the key is null.
        var key = parameter?.ParameterValueEnum?.ParameterValueEnumChoices?.FirstOrDefault(x => x.Value == value)?.NameLocalizedStringKey;

        // The choice name fills {0} and an empty string fills {1}, where the other cells put the
        // unit; a null value or an empty key gives null.
        return value.HasValue && !string.IsNullOrEmpty(key) ? string.Format(format, localize(key), string.Empty) : null;
    }
}

public class ActionEnumInputParameterCellModel : ActionInputParameterCellModel
{
    public ActionEnumInputParameterCellModel(ActionParameterCellInitializer initializer) : base(initializer)
    {
    }

    public override void ProcessComboxValue(ComboxValue value)
    {
        base.ProcessComboxValue(value);
        Subtitle = EnumChoiceText.Format(Parameter, value?.Value, LocalizedStrings.GetString("CurrentValue"), GetDatabaseLocalizedText) ?? Subtitle;
    }
}

public class ActionEnumResetParameterCellModel : ActionResetParameterCellModel
{
    public ActionEnumResetParameterCellModel(ActionParameterCellInitializer initializer) : base(initializer)
    {
    }

    public override void ProcessComboxValue(ComboxValue value)
    {
        base.ProcessComboxValue(value);
        Subtitle = EnumChoiceText.Format(Parameter, value?.Value, LocalizedStrings.GetString("CurrentValue"), GetDatabaseLocalizedText) ?? Subtitle;
    }

    protected override void SetValueDescription()
    {
        base.SetValueDescription();
        DefaultValueDescription = EnumChoiceText.Format(Parameter, ComparingValue, LocalizedStrings.GetString(_currentTypeLocalizationKey), GetDatabaseLocalizedText)
                                  ?? DefaultValueDescription;
    }
}

public class ActionEnumCompareParameterCellModel : ActionCompareParameterCellModel
{
    public ActionEnumCompareParameterCellModel(ActionParameterCellInitializer initializer) : base(initializer)
    {
    }

    public override void ProcessComboxValue(ComboxValue value)
    {
        base.ProcessComboxValue(value);
        Subtitle = EnumChoiceText.Format(Parameter, value?.Value, LocalizedStrings.GetString("CurrentValue"), GetDatabaseLocalizedText) ?? Subtitle;
    }

    protected override void SetValueDescription()
    {
        base.SetValueDescription();
        DefaultValueDescription = EnumChoiceText.Format(Parameter, ComparingValue, LocalizedStrings.GetString(_currentTypeLocalizationKey), GetDatabaseLocalizedText)
                                  ?? DefaultValueDescription;
    }
}
