/*
 * Holds one set of lists of configuration, product, operation, parameter, localized string, error
 * code, homescreen button, manual and password entities, grouped by topic, with no behaviour of
 * its own. Each list is an auto-property with a public getter and setter and no initializer, so it
 * stays null until a caller assigns it. The class does not fill, order, deduplicate or cross-check
 * the lists; whatever code assigns them owns their contents.
 */
using System;
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.CustomerDatabase;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Database.Common
{
    public class InitData
    {
        #region Configuration Mapping properties

        /// <summary>
        /// Reading any list here before it is assigned gives null, not an empty list, so a consumer
        /// must assign or null-check each one it uses.
        /// </summary>
        public List<DatabaseConfigurationMapping> DatabaseConfigurationMappings { get; set; }
        public List<DatabaseConfigurationProperties> DatabaseConfigurationProperties { get; set; }
        public List<DatabaseConfigurationLanguages> DatabaseConfigurationLanguages { get; set; }

        #endregion

        #region BoilerType Properties

        public List<ComboxFirmware> ComboxFirmwares { get; set; }
        public List<BoilerBrand> BoilerBrands { get; set; }
        public List<BoilerType> BoilerTypes { get; set; }
        public List<EndDevice> EndDevices { get; set; }
        /// <summary>
        /// Map lists are kept apart from the entity lists they pair up, and nothing in this class
        /// checks that a mapped entry exists in its neighbouring list.
        /// </summary>
        public List<BoilerTypeEndDeviceMap> BoilerTypeEndDeviceMaps { get; set; }
        public List<EndDeviceFirmware> EndDeviceFirmwares { get; set; }
        public List<CountryCode> CountryCodes { get; set; }

        #endregion

        #region Operation Properties

        public List<Operation> Operations { get; set; }
        public List<BoilerTypeOperationMap> BoilerTypeOperationMaps { get; set; }
        public List<Section> Sections { get; set; }
        public List<CDAction> Actions { get; set; }
        public List<ComRecipe> ComRecipes { get; set; }

        #endregion

        #region Parameter Properties

        public List<CDParameterValueEnum> ParameterValueEnums { get; set; }
        public List<Parameter> Parameters { get; set; }
        public List<CDBoilerTypeParameterSetMap> BoilerTypeParameterSetMaps { get; set; }
        public List<CDDefaultParameter> DefaultParameters { get; set; }
        public List<ActionParameterMap> ActionParameterMaps { get; set; }

        #endregion

        #region Localized String Properties

        public List<LocalizedString> LocalizedStrings { get; set; }
        /// <summary>
        /// Ordinary and two-dimensional localized strings live in separate lists, each with its own
        /// element type.
        /// </summary>
        public List<CDLocalizedString2D> LocalizedStrings2D { get; set; }

        #endregion

        #region Error Codes Properties

        public List<ErrorCode> ErrorCodes { get; set; }
        public List<BoilerTypeErrorCodeMap> BoilerTypeErrorCodeMaps { get; set; }

        #endregion

        #region Homescreen Buttons Properties

        public List<HomescreenButton> HomescreenButtons { get; set; }
        public List<HomescreenButtonMapping> HomescreenButtonMappings { get; set; }

        #endregion

        #region Manual File Properties

        public List<ManualFile> ManualFiles { get; set; }
        public List<ManualOperationMapping> ManualOperationMappings { get; set; }

        #endregion

        #region ParameterBoilerTypeMap Properties

        public List<CDParameterBoilerTypeMap> ParameterBoilerTypeMaps { get; set; }

        #endregion

        #region Password Properties

        /// <summary>
        /// Like every list here, its setter can replace the whole list; code holding the old
        /// reference keeps the old list.
        /// </summary>
        public List<Password> Passwords { get; set; }

        #endregion
    }
}
