/*
 * Reads boiler error codes from the Combox client and turns them into RuntimeErrorInfo records for
 * display. Each read value is matched against the error-code table for the given boiler type; a
 * match supplies the displayed code, localized name and description, reset flag and manual id,
 * while no match yields an "UnknownError" record that shows the raw code. Current errors take
 * their duration from a timestamp, and history errors from a separate duration value in hours.
 * History reads can be done in one step, or split into RequestDatabaseHistoryErrorWithTime to
 * register both recipes and GetRequestedDatabaseHistoryErrorWithTime to read them.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Objects;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.Localization;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.Logic.Domain.Services
{
    public class RuntimeErrorCommunicationService : IRuntimeErrorCommunicationService
    {
        private readonly IServiceToolDomainStorage _domainStorage;

        private readonly IDatabaseLocalizedStringService _databaseLocalizedStringService;

        private readonly IComboxClient _comboxClient;

        public RuntimeErrorCommunicationService(IComboxClient comboxClient, IServiceToolDomainStorage domainStorage,
            IDatabaseLocalizedStringService databaseLocalizedStringService)
        {
            _comboxClient = comboxClient;
            _domainStorage = domainStorage;
            _databaseLocalizedStringService = databaseLocalizedStringService;
        }

        /// <summary>
        /// Reads every timestamped value for one recipe and returns one entry per positive value,
        /// or null when the client returns no list.
        /// </summary>
        public async Task<List<RuntimeErrorInfo>> GetDatabaseErrorsWithTime(ComRecipe comRecipe, int boilerTypeId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null comRecipe passes a null recipe through to the client; the second tuple
            // element is ignored.
            var (errorValues, _) = await _comboxClient.GetValuesByRecipe<ComboxTimestampValue>(comRecipe?.ToComboxRecipe(), cancellationToken);

            if (errorValues == null) return null;

            var errorList = new List<RuntimeErrorInfo>();
            foreach (var timestampedErrorValue in errorValues)
            {
                // Null items and values of zero or below are skipped and produce no entry.
                if (timestampedErrorValue == null || timestampedErrorValue.Value <= 0) continue;

                // Codes are matched as decimal strings within the boiler type, e.g. value 12 looks
                // up "12".
                ErrorCode errorCode = _domainStorage.ServiceReports.GetErrorCodeByCode(timestampedErrorValue.Value.ToString(), boilerTypeId);

                if (errorCode != null)
                {
                    errorList.Add(new RuntimeErrorInfo
                    {
                        Code = timestampedErrorValue.Value.ToString(),
                        DisplayedCode = errorCode.DisplayedCode,
                        Name = _databaseLocalizedStringService.GetLocalizedString(errorCode.ErrorNameLocalizedKey),
                        Description = _databaseLocalizedStringService.GetLocalizedString(errorCode.DescriptionLocalizedKey),
                        Duration = DateTime.UtcNow - timestampedErrorValue.Timestamp,
                        IsResetAvailable = errorCode.IsResetAvailable,
                        ManualId = errorCode.ManualId
                    });
                }
                else
                {
                    // Unmatched values show the raw number as both Code and DisplayedCode; e.g.
                    // value 12 gives Code "12", DisplayedCode "12", an empty description, and
                    // IsResetAvailable left at its default.
                    errorList.Add(new RuntimeErrorInfo
                    {
                        Code = timestampedErrorValue.Value.ToString(),
                        DisplayedCode = timestampedErrorValue.Value.ToString(),
                        Name = LocalizedStrings.GetString("UnknownError"),
                        Description = string.Empty,
                        Duration = DateTime.UtcNow - timestampedErrorValue.Timestamp,
                    });
                }
            }

            return errorList;
        }

        /// <summary>
        /// Resolves the pairs one after another, awaiting each before the next, and drops pairs
        /// that resolve to null, so the result can be shorter than the input.
        /// </summary>
        public async Task<List<RuntimeErrorInfo>> GetDatabaseHistoryErrorsWithTime(IList<HistoryErrorRecipePair> historyRecipes, int boilerTypeId, CancellationToken cancellationToken = default(CancellationToken))
        {
            var retVal = new List<RuntimeErrorInfo>();

            foreach (var historyRecipePair in historyRecipes)
            {
                var runtimeErrorInfo = await GetDatabaseHistoryErrorWithTime(historyRecipePair, boilerTypeId, cancellationToken);
                if (runtimeErrorInfo != null)
                {
                    retVal.Add(runtimeErrorInfo);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Reads one history slot made of two recipes: one gives the error code, the other gives
        /// how long it lasted.
        /// </summary>
        public async Task<RuntimeErrorInfo> GetDatabaseHistoryErrorWithTime(HistoryErrorRecipePair historyRecipe, int boilerTypeId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Both recipes are required; a pair missing either one is reported as null without
            // contacting the client.
            if (historyRecipe.ErrorRecipe == null || historyRecipe.DurationRecipe == null) return null;

            var (errorValue, _) = await _comboxClient.GetValueByRecipe<ComboxValue>(historyRecipe.ErrorRecipe?.ToComboxRecipe(), cancellationToken);
            var (durationValue, _) = await _comboxClient.GetValueByRecipe<ComboxValue>(historyRecipe.DurationRecipe?.ToComboxRecipe(), cancellationToken);

            // A missing value on either side or an error value of zero or below means there is no
            // entry for this slot.
            if (errorValue == null || durationValue == null || errorValue.Value <= 0) return null;

            var errorCode = _domainStorage.ServiceReports.GetErrorCodeByCode(errorValue.Value.ToString(), boilerTypeId);

            if(errorCode != null)
            {
                return new RuntimeErrorInfo
                {
                    Code = errorValue.Value.ToString(),
                    DisplayedCode = errorCode.DisplayedCode,
                    Name = _databaseLocalizedStringService.GetLocalizedString(errorCode.ErrorNameLocalizedKey),
                    Description = _databaseLocalizedStringService.GetLocalizedString(errorCode.DescriptionLocalizedKey),
                    Duration = TimeSpan.FromHours(durationValue.Value),
                    ErrorRecipe = historyRecipe.ErrorRecipe,
                    ManualId = errorCode.ManualId
                };
            }
            else
            {
                return new RuntimeErrorInfo
                {
                    Code = errorValue.Value.ToString(),
                    DisplayedCode = errorValue.Value.ToString(),
                    Name = LocalizedStrings.GetString("UnknownError"),
                    Description = string.Empty,
                    Duration = TimeSpan.FromHours(durationValue.Value),
                    ErrorRecipe = historyRecipe.ErrorRecipe,
                    ManualId = errorCode?.ManualId
                };
            }
        }

        /// <summary>
        /// First half of the split read: registers both recipes with the client and returns
        /// nothing; boilerTypeId is not used here.
        /// </summary>
        public async Task RequestDatabaseHistoryErrorWithTime(HistoryErrorRecipePair historyRecipe, int boilerTypeId, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (historyRecipe.ErrorRecipe == null || historyRecipe.DurationRecipe == null) return;

            await _comboxClient.RequestRecipeRegistration(historyRecipe.ErrorRecipe?.ToComboxRecipe(), cancellationToken);
            await _comboxClient.RequestRecipeRegistration(historyRecipe.DurationRecipe?.ToComboxRecipe(), cancellationToken);
        }

        /// <summary>
        /// Second half of the split read: takes the requested values through
        /// GetRequestedValueByRecipe and builds the same record as GetDatabaseHistoryErrorWithTime,
        /// with the same null rules.
        /// </summary>
        public async Task<RuntimeErrorInfo> GetRequestedDatabaseHistoryErrorWithTime(HistoryErrorRecipePair historyRecipe, int boilerTypeId, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (historyRecipe.ErrorRecipe == null || historyRecipe.DurationRecipe == null) return null;

            var (errorValue, _) = await _comboxClient.GetRequestedValueByRecipe<ComboxValue>(historyRecipe.ErrorRecipe?.ToComboxRecipe(), cancellationToken);
            var (durationValue, _) = await _comboxClient.GetRequestedValueByRecipe<ComboxValue>(historyRecipe.DurationRecipe?.ToComboxRecipe(), cancellationToken);

            if (errorValue == null || durationValue == null || errorValue.Value <= 0) return null;

            var errorCode = _domainStorage.ServiceReports.GetErrorCodeByCode(errorValue.Value.ToString(), boilerTypeId);

            if (errorCode != null)
            {
                return new RuntimeErrorInfo
                {
                    Code = errorValue.Value.ToString(),
                    DisplayedCode = errorCode.DisplayedCode,
                    Name = _databaseLocalizedStringService.GetLocalizedString(errorCode.ErrorNameLocalizedKey),
                    Description = _databaseLocalizedStringService.GetLocalizedString(errorCode.DescriptionLocalizedKey),
                    Duration = TimeSpan.FromHours(durationValue.Value),
                    ErrorRecipe = historyRecipe.ErrorRecipe,
                    ManualId = errorCode.ManualId
                };
            }
            else
            {
                return new RuntimeErrorInfo
                {
                    Code = errorValue.Value.ToString(),
                    DisplayedCode = errorValue.Value.ToString(),
                    Name = LocalizedStrings.GetString("UnknownError"),
                    Description = string.Empty,
                    Duration = TimeSpan.FromHours(durationValue.Value),
                    ErrorRecipe = historyRecipe.ErrorRecipe,
                    ManualId = errorCode?.ManualId
                };
            }
        }
    }
}
