/*
 * Extends the input-parameter cell with a comparison value and a reset command. Initialize picks
 * the comparison value by ParameterSectionType: for Default it takes the entry from the default
 * set, and for any other type the service-report parameter passed in. It then builds
 * DefaultValueDescription from the localization key in that type's Description attribute.
 * UpdateDefault repeats the lookup after the default set changes. Reset and select actions are
 * supplied from outside as commands that take a cell, and MyResetCommand wraps the reset command
 * so a view can bind it without an argument.
 */
using System;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Attributes;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using Melneto.Honeywell.ServiceTool.ViewModels.Messages;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Maintenance;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;

public class ActionResetParameterCellModel : ActionInputParameterCellModel
{
    private string _defaultValueDescription;
    private double? _comparingValue;
    protected IComboxRepiceParser _comboxRepiceParser;
    /// <summary>
    /// Key of a localized format string with two slots: the value and its unit.
    /// </summary>
    protected string _currentTypeLocalizationKey;
    private ServiceReportParameter _serviceReportParam;
    private bool _showImage = true;
    private IMvxCommand _myResetCommand;
    protected ParameterSectionType selectedType;

    public string DefaultValueDescription
    {
        get => _defaultValueDescription;
        protected set
        {
            if (string.Equals(_defaultValueDescription, value, StringComparison.Ordinal))
            {
                return;
            }

            _defaultValueDescription = value;
            RaisePropertyChanged();
        }
    }

    public double? ComparingValue
    {
        get => _comparingValue;
        protected set
        {
            if (Equals(_comparingValue, value))
            {
                return;
            }

            _comparingValue = value;
            RaisePropertyChanged();
        }
    }

    public bool ShowImage
    {
        get => _showImage;
        set
        {
            if (_showImage == value)
            {
                return;
            }

            _showImage = value;
            RaisePropertyChanged();
        }
    }

    private IMvxCommand<BaseCellModel> _resetCommand;

    public IMvxCommand<BaseCellModel> ResetCommand
    {
        get => _resetCommand;
        set
        {
            if (Equals(_resetCommand, value))
            {
                return;
            }

            _resetCommand = value;
            // Bindings on MyResetCommand are notified as well, because it forwards to this
            // command.
            RaisePropertyChanged(nameof(MyResetCommand));
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Passes this cell as the argument to whatever ResetCommand holds when it runs.
    /// </summary>
    public IMvxCommand MyResetCommand => _myResetCommand ??= new MvxCommand(() =>
    {
        ResetCommand.Execute(this);
    });

    private IMvxCommand<BaseCellModel> _selectCommand;

    public IMvxCommand<BaseCellModel> SelectCommand
    {
        get => _selectCommand;
        set
        {
            if (Equals(_selectCommand, value))
            {
                return;
            }

            _selectCommand = value;
            RaisePropertyChanged();
        }
    }

    public ActionResetParameterCellModel(ActionParameterCellInitializer initializer)
        : base(initializer)
    {
        Initialize(initializer);
    }

    public void Initialize(ActionParameterCellInitializer initializer)
    {
        _serviceReportParam = initializer.Parameter;
        // Stored before the early return, so UpdateDefault later works with the same type.
        selectedType = initializer.SelectedType;
        // Without a service-report parameter, only the Default type can yield a value. For other
        // types the method stops here and leaves the comparison value, parser and description
        // unset.
        if (_serviceReportParam == null && initializer.SelectedType != ParameterSectionType.Default)
        {
            return;
        }

        // For Default this reads DefaultParameter, which the base constructor already filled from
        // the initializer's default set.
        ComparingValue = GetValueBasedOnCellType(initializer.SelectedType);
        _comboxRepiceParser = initializer.ComboxRepiceParser;
        _currentTypeLocalizationKey = initializer.SelectedType.GetAttrValue<Description>().AttrDescription;
        SetValueDescription();
    }

    protected double? GetValueBasedOnCellType(ParameterSectionType selectedType)
    {
        // Example: with Default and a matching default entry of 5, the result is 5. Any other type
        // gives the service-report value, or null when there is none.
        return selectedType == ParameterSectionType.Default ? DefaultParameter?.Value : _serviceReportParam?.Value;
    }

    protected virtual void SetValueDescription()
    {
        // With no value, the format gets the localized "not available" text and an empty unit.
        if (!ComparingValue.HasValue)
        {
            DefaultValueDescription = string.Format(LocalizedStrings.GetString(_currentTypeLocalizationKey), LocalizedStrings.GetString("NotAvailable"), "");
            return;
        }
        // The unit is parsed from the parameter's recipe rather than from a live reading, so the
        // description can be built before any value arrives.
        var unitResult = _comboxRepiceParser.GetUnit(Parameter.ComRecipe.ToComboxRecipe());
        var parameterUnit = unitResult != ComboxValueTypeUnit.Unknown ? LocalizedStrings.GetString($"Unit_{unitResult}") : string.Empty;
        DefaultValueDescription = string.Format(LocalizedStrings.GetString(_currentTypeLocalizationKey), ComparingValue.Value, parameterUnit);
    }

    public override void UpdateDefault(DefaultParameterSet defaultSet)
    {
        base.UpdateDefault(defaultSet);

        // Uses the type stored at Initialize, after base.UpdateDefault has refreshed
        // DefaultParameter.
        ComparingValue = GetValueBasedOnCellType(selectedType);

        SetValueDescription();
    }
}
