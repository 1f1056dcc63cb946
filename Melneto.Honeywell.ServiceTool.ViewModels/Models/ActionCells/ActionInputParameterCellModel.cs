/*
 * Backs one cell that shows a device parameter. It resolves the parameter and its password
 * requirements from the domain storage, then shows a live value once one is pushed in. Both
 * constructors fill Title, Parameter and the three password properties from the parameter's
 * ComRecipe PasswordId. The initializer overload also reads the action's JSON data and looks up
 * the matching entry of the given default set. ProcessComboxValue later replaces the "not
 * available" subtitle with the current value and unit, and UpdateDefault repeats the default
 * lookup for another set. Each setter here raises PropertyChanged only when the stored value
 * actually changes.
 */
using System.Linq;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.ViewModels.Helpers;
using System;
using Action = Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products.Action;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;

public class ActionInputParameterCellModel : BaseDomainActionCellModel
{
    private bool _isLoaderVisible;
    private string _subtitle;
    private string _unit;
    private Parameter _parameter;
    private Parameter _passwordParameter;
    private int _passwordLevel;
    private double _passwordValue;
    private ComboxValue _currentValue;
    /// <summary>
    /// Value carried in the action's own JSON data, kept apart from DefaultParameter, which comes
    /// from a default parameter set.
    /// </summary>
    private double? _defaultParameterValue;
    private DefaultParameter _defaultParameter;
    private bool? _isPermanent;

    public bool IsLoaderVisible
    {
        get => _isLoaderVisible;
        set
        {
            if (_isLoaderVisible == value)
            {
                return;
            }

            _isLoaderVisible = value;
            RaisePropertyChanged();
        }
    }

    public string Subtitle
    {
        get => _subtitle;
        set
        {
            if (string.Equals(_subtitle, value, StringComparison.Ordinal))
            {
                return;
            }

            _subtitle = value;
            RaisePropertyChanged();
        }
    }

    public string Unit
    {
        get => _unit;
        set
        {
            if (string.Equals(_unit, value, StringComparison.Ordinal))
            {
                return;
            }

            _unit = value;
            RaisePropertyChanged();
        }
    }

    public Parameter Parameter
    {
        get => _parameter;
        private set
        {
            if (Equals(_parameter, value))
            {
                return;
            }

            _parameter = value;
            RaisePropertyChanged();
        }
    }

    public Parameter PasswordParameter
    {
        get => _passwordParameter;
        private set
        {
            if (Equals(_passwordParameter, value))
            {
                return;
            }

            _passwordParameter = value;
            RaisePropertyChanged();
        }
    }

    public int PasswordLevel
    {
        get => _passwordLevel;
        private set
        {
            if (_passwordLevel == value)
            {
                return;
            }

            _passwordLevel = value;
            RaisePropertyChanged();
        }
    }

    public double PasswordValue
    {
        get => _passwordValue;
        private set
        {
            if (_passwordValue == value)
            {
                return;
            }

            _passwordValue = value;
            RaisePropertyChanged();
        }
    }
    
    public ComboxValue CurrentValue
    {
        get => _currentValue;
        set
        {
            if (Equals(_currentValue, value))
            {
                return;
            }

            _currentValue = value;
            RaisePropertyChanged();
        }
    }
    public double? DefaultParameterValue
    {
        get => _defaultParameterValue;
        set
        {
            if (Equals(_defaultParameterValue, value))
            {
                return;
            }

            _defaultParameterValue = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Entry of the current default set whose ParameterId equals Parameter.Id; assigned only
    /// through SetDefault.
    /// </summary>
    public DefaultParameter DefaultParameter
    {
        get => _defaultParameter;
        private set
        {
            if (Equals(_defaultParameter, value))
            {
                return;
            }

            _defaultParameter = value;
            RaisePropertyChanged();
        }
    }

    public bool? IsPermanent
    {
        get => _isPermanent;
        set
        {
            if (Equals(_isPermanent, value))
            {
                return;
            }

            _isPermanent = value;
            RaisePropertyChanged();
        }
    }

    public ActionInputParameterCellModel(ActionParameterCellInitializer initializer)
        : base(initializer.DomainStorage, initializer.ActionModel)
    {
        // When the data yields no InputData, Title, Parameter and the password properties keep
        // their defaults, but the subtitle and the default lookup below still run.
        var inputData = DeserializeData<InputData>(initializer.ActionModel.Data);
        if (inputData != null)
        {
            Title = GetDatabaseLocalizedText(inputData.LocalizedStringKey);
            DefaultParameterValue = inputData.Value;
            IsPermanent = inputData.IsPermanent;
            Parameter = DomainStorage.ServiceReports.GetParameter(inputData.ParameterId);
            // Stays null when the parameter or its ComRecipe is missing, so the three password
            // lookups are then asked about no id at all.
            int? passwordId = null;
            if (Parameter != null && Parameter.ComRecipe != null)
            {
                passwordId = Parameter.ComRecipe.PasswordId;
            }
            PasswordParameter = DomainStorage.Passwords.GetPasswordParameter(passwordId);
            PasswordLevel = DomainStorage.Passwords.GetPasswordLevel(passwordId);
            PasswordValue = DomainStorage.Passwords.GetPasswordValue(passwordId);
        }

        // Starts as "not available" until ProcessComboxValue receives a value.
        Subtitle = LocalizedStrings.GetString("ParameterNotAvailable");
        // Must come after Parameter is assigned, because SetDefault matches by Parameter.Id and
        // yields null when there is no parameter.
        SetDefault(initializer.DefaultSet);
    }

    /// <summary>
    /// Builds a cell straight from a Parameter, with no action and no default set. The parameter is
    /// fetched again from storage by its Id, and the password data follow from that fetched copy's
    /// ComRecipe.
    /// </summary>
    public ActionInputParameterCellModel(Parameter parameter, IServiceToolDomainStorage domainStorage)
        : base(domainStorage, null)
    {
        Title = GetDatabaseLocalizedText(parameter.NameLocalizedStringKey);
        Subtitle = LocalizedStrings.GetString("ParameterNotAvailable");
        Parameter = DomainStorage.ServiceReports.GetParameter(parameter.Id);
        int? passwordId = Parameter.ComRecipe.PasswordId;
        PasswordParameter = DomainStorage.Passwords.GetPasswordParameter(passwordId);
        PasswordLevel = DomainStorage.Passwords.GetPasswordLevel(passwordId);
        PasswordValue = DomainStorage.Passwords.GetPasswordValue(passwordId);
    }

    /// <summary>
    /// Null clears CurrentValue and restores the "not available" subtitle but leaves Unit at its
    /// previous text.
    /// </summary>
    public virtual void ProcessComboxValue(ComboxValue value)
    {
        if (value == null)
        {
            CurrentValue = value;
            Subtitle = LocalizedStrings.GetString("ParameterNotAvailable");
            return;
        }

        CurrentValue = value;
        // The unit text is looked up under "Unit_" plus the enum member name. Unknown gives an
        // empty unit.
        Unit = value.Unit is not ComboxValueTypeUnit.Unknown ? LocalizedStrings.GetString($"Unit_{value.Unit}") : string.Empty;
        // Unit is set first because the localized "CurrentValue" format takes the raw value and
        // this localized unit as its two arguments.
        Subtitle = string.Format(LocalizedStrings.GetString("CurrentValue"), value.Value, Unit);
    }

    private void SetDefault(DefaultParameterSet defaultSet)
    {
        // A null set, a null list or a missing Parameter gives null. SingleOrDefault throws if the
        // set holds two entries for the same ParameterId.
        DefaultParameter = Parameter == null ? null : defaultSet?.DefaultParameter?.SingleOrDefault(x => x.ParameterId == Parameter.Id);
    }

    public virtual void UpdateDefault(DefaultParameterSet defaultSet)
    {
        SetDefault(defaultSet);
    }
    
    /// <summary>
    /// Shape of the JSON in the action's Data. Every field may be absent, and the numeric and flag
    /// fields are nullable.
    /// </summary>
    public class InputData
    {
        public string LocalizedStringKey { get; set; }
        public int? ParameterId { get; set; }
        public int? Value { get; set; }
        public bool? IsPermanent { get; set; }
    }

}
