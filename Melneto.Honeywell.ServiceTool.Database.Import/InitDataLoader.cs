/*
 * Validates and deserializes initial setup JSON into an InitData object in two stages. First the
 * text is checked against a JSON schema read from an embedded assembly resource, and all schema
 * errors are reported together in one exception. Then the text is deserialized with
 * Newtonsoft.Json, and the object is checked for duplicate ids or keys and for references between
 * collections that name ids not present. Each failure surfaces as InitDataValidationException, so
 * a caller gets either a checked InitData or that exception.
 */
using Melneto.Honeywell.ServiceTool.Common;
using Melneto.Honeywell.ServiceTool.Database.Common;
using Melneto.Honeywell.ServiceTool.Database.Import.Exceptions;
using Melneto.Honeywell.ServiceTool.Database.Import.Extensions;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.CustomerDatabase;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Newtonsoft.Json;
using NJsonSchema;
using NJsonSchema.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Database.Import
{
    public static class InitDataLoader
    {
        /// <summary>
        /// Manifest resource name of the embedded schema, resolved against this class's own
        /// assembly.
        /// </summary>
        private const string JsonSchemaFilePath = "Melneto.Honeywell.ServiceTool.Database.Import.Assets.IntialSetupSchema.json";

        public static async Task<InitData> LoadValidateInitData(string jsonData)
        {
            // The schema is read and parsed again on every call; nothing is cached between calls.
            var initDataSchema = await JsonSchema.FromJsonAsync(
                AssemblyFileAccess.ReadFileAllText(typeof(InitDataLoader).GetTypeInfo().Assembly, JsonSchemaFilePath));

            // Validation runs on the raw text, so structural problems are caught before it is
            // mapped to InitData.
            var errors = initDataSchema.Validate(jsonData);

            if (errors.Any())
            {
                // Each error becomes one "path : kind" line under the header, so two errors give
                // three lines in the message.
                throw new InitDataValidationException(
                    $"JSON Schema data validation failed. Errors:\n" +
                    $"{string.Join("\n", errors.Select(x => $"{x.Path} : {x.Kind}"))}");
            }

            try
            {
                // A JsonException here is rethrown as InitDataValidationException carrying only
                // its message.
                var initData = JsonConvert.DeserializeObject<InitData>(jsonData);
                ValidateInitDataObject(initData);
                return initData;
            }
            catch (JsonException ex)
            {
                throw new InitDataValidationException(ex.Message);
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure. Each id set is built
        /// after the uniqueness check on its source list, and operationsIds and sectionIds are
        /// reused by later checks, so any reordering must keep each set declared before its first
        /// use.
        /// </summary>
        private static void ValidateInitDataObject(InitData initData)
        {
            // Localized strings validation
            if (initData.LocalizedStrings
                .Select(x => x.Key + x.Language)
                .Distinct()
                .Count() != initData.LocalizedStrings.Count)
            {
                // Key and Language are compared as one concatenated string, so two records with
                // equal Key and Language make the distinct count smaller than the list count.
                throw new InitDataValidationException("LocalizedStrings contains multiple records for same Key and Language.");
            }

            // ProductBaseEntity ids uniqueness validation
            if (!initData.BoilerBrands.IsUnique(x => x.Id))
            {
                throw new InitDataValidationException("BoilerBrands contains non-unique ids.");
            }

            if (!initData.BoilerTypes.IsUnique(x => x.Id))
            {
                throw new InitDataValidationException("BoilerTypes contains non-unique ids.");
            }

            // Check that BoilerTypes contains only existing BoilerBrandIds
            var boiledBrandsIds = new HashSet<int>(initData.BoilerBrands.Select(x => x.Id));
            // For example, brands with ids 1 and 2 and a type whose BoilerBrandId is 3 fail here;
            // an empty BoilerTypes list passes.
            if (initData.BoilerTypes.Any(x => !boiledBrandsIds.Contains(x.BoilerBrandId)))
            {
                throw new InitDataValidationException("BoilerTypes contains non-exists BoilderBrandId.");
            }

            if (!initData.CountryCodes.IsUnique(x => x.Id))
            {
                throw new InitDataValidationException("CountryCodes contains non-unique ids.");
            }

            if (!initData.Operations.IsUnique(x => x.Id))
            {
                throw new InitDataValidationException("Operations contains non-unique ids.");
            }

            if (!initData.BoilerTypeOperationMaps.IsUnique(x => x.Id))
            {
                throw new InitDataValidationException("BoilerTypeOperationMaps contains non-unique ids.");
            }

            // Check that BoilerTypeOperationMaps contains only existing OperationIds
            var operationsIds = new HashSet<int>(initData.Operations.Select(x => x.Id));
            // Each map must name an existing operation here and an existing boiler type in the
            // next check.
            if (initData.BoilerTypeOperationMaps.Any(x => !operationsIds.Contains(x.OperationId)))
            {
                throw new InitDataValidationException("BoilerTypeOperationMaps contains non-exists OperationId.");
            }

            // Check that BoilerTypeOperationMaps contains only existing BoilerTypeIds
            var boilerTypesIds = new HashSet<int>(initData.BoilerTypes.Select(x => x.Id));
            if (initData.BoilerTypeOperationMaps.Any(x => !boilerTypesIds.Contains(x.BoilerTypeId)))
            {
                throw new InitDataValidationException("BoilerTypeOperationMaps contains non-exists BoilerTypeId.");
            }

            if (!initData.Sections.IsUnique(x => x.Id))
            {
                throw new InitDataValidationException("Sections contains non-unique ids.");
            }

            // Check that Sections contains only existing OperationIds
            if (initData.Sections.Any(x => !operationsIds.Contains(x.OperationId)))
            {
                throw new InitDataValidationException("Sections contains non-exists OperationId.");
            }

            // Check that Section contains only existing ParentSectionIds
            var sectionIds = new HashSet<int>(initData.Sections.Select(x => x.Id));
            // Sections with no ParentSectionId are skipped; any other parent id must be the Id of
            // some section in the same list.
            if (initData.Sections.Where(x => x.ParentSectionId.HasValue).Any(x => !sectionIds.Contains(x.ParentSectionId.Value)))
            {
                throw new InitDataValidationException("Sections contains non-exists ParentSectionId.");
            }

            if (!initData.Actions.IsUnique(x => x.Id))
            {
                throw new InitDataValidationException("Actions contains non-unique ids.");
            }

            // Check that Action contains only existing SectionIds
            if (initData.Actions.SelectMany(x => x.SectionIds).Any(x => !sectionIds.Contains(x)))
            {
                // Reached when any SectionId, taken from all actions' lists flattened together, is
                // not a known section id; an action with an empty SectionIds list adds nothing to
                // check.
                throw new InitDataValidationException("Actions contains non-exists SectionId.");
            }

            // ComRecipes are checked for uniqueness by Key rather than Id.
            if (!initData.ComRecipes.IsUnique(x => x.Key))
            {
                throw new InitDataValidationException("ComRecipes contains non-unique keys.");
            }

            if (!initData.ActionParameterMaps.IsUnique(x => x.Id))
            {
                throw new InitDataValidationException("ActionParameterMaps contains non-unique ids.");
            }

            // Check that ActionParameterMaps contains only existing ActionIds
            var actionIds = new HashSet<int>(initData.Actions.Select(x => x.Id));
            // Each map's ActionId must match one of the ids collected from Actions.
            if (initData.ActionParameterMaps.Any(x => !actionIds.Contains(x.ActionId)))
            {
                throw new InitDataValidationException("ActionParameterMaps contains non-exists ActionId.");
            }
        }
    }
}
