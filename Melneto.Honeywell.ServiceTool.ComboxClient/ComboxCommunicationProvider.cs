/*
 * Talks to the Combox over HTTP. Every public call builds a URL from the configured host, runs the
 * exchange through Send and unwraps the decoded response. Request keeps the typed response
 * message, and Execute reduces a command to whether the device reported no fault. The file and
 * recipe-value calls use ComboxSimpleHttpClient directly. CheckOrEstablishConnection drives the
 * others in a fixed order: ping, licence upload, role configuration, end-device check recipe, and
 * a second ping if any step was attempted. The shared configuration supplies the host and
 * credentials and is updated once the licence has been sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Messages;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Requests;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses;
using Newtonsoft.Json;

namespace Melneto.Honeywell.ServiceTool.ComboxClient
{
    /// <summary>
    /// Sends the Combox commands and file transfers to the device at <see cref="ComboxClientConfiguration.HostUrl"/>
    /// and decodes its answers. A failed exchange is logged and comes back as null (false);
    /// a cancelled one as <see cref="TaskCanceledException"/>.
    /// </summary>
    internal class ComboxCommunicationProvider : IComboxCommunicationProvider
    {
        private const string FileContentType = "application/octet-stream";
        /// <summary>
        /// This is the shared settings object, not a copy: CheckOrEstablishConnection writes back
        /// to it through LicenceFileWasSend.
        /// </summary>
        private readonly ComboxClientConfiguration _configuration;

        public ComboxCommunicationProvider(ComboxClientConfiguration configuration)
        {
            _configuration = configuration;
        }

        public async Task<PingStatusData> CheckOrEstablishConnection(CancellationToken cancellationToken = default)
        {
            // A null ping (a failed exchange) or missing status flags ends the check with null, so
            // no setup step runs against a device that did not answer.
            PingStatusData pingStatus = await GetPingStatus(cancellationToken);
            if (pingStatus?.StatusFlags == null)
            {
                return null;
            }

            var changed = false;
            // The licence is uploaded when one is configured and the device either reports it
            // invalid or the configured file has changed. It is marked as sent only when the
            // upload returned true.
            if (_configuration.IsLicenceFileSet && (!pingStatus.StatusFlags.ValidLicenceFile || _configuration.LicenceFileWasChanged)
                && await UploadFile(FileTransferType.LicenceFile, _configuration.LicenceFile, cancellationToken))
            {
                _configuration.LicenceFileWasSend();
                changed = true;
            }

            // Example: with a role password set and UseDefaultRole false, the stored hash is sent;
            // with UseDefaultRole true, an empty hash is sent even if a password is set. The
            // selection result is not checked, so any attempt sets changed.
            if (!pingStatus.StatusFlags.ConfigurationSelected && (_configuration.IsRolePasswordSet || _configuration.UseDefaultRole))
            {
                await SelectDbConfiguration(_configuration.IsRolePasswordSet && !_configuration.UseDefaultRole ? _configuration.RolePasswordHash : new byte[0]);
                changed = true;
            }

            ComboxRecipe checkRecipe = _configuration.EndDeviceConnectionCheckRecipe;
            // The check recipe is registered from its JSON text and then read once, and the values
            // read are discarded. A failed registration skips the read and leaves changed as it
            // was.
            if (!pingStatus.StatusFlags.ComboxConnectedToEndDevice && checkRecipe != null
                && await RegisterRecipe(checkRecipe.RcpId, JsonConvert.DeserializeObject(checkRecipe.JsonData), cancellationToken))
            {
                await GetRecipeValue<ComboxValue>(checkRecipe, cancellationToken);
                changed = true;
            }

            // Pinging again after any step gives the caller the flags as they stand after the
            // setup. When nothing was attempted, the first ping is returned and the extra round
            // trip is saved.
            return changed ? await GetPingStatus(cancellationToken) : pingStatus;
        }

        public async Task<PingStatusData> GetPingStatus(CancellationToken cancellationToken = default)
        {
            return (await Request<PingStatusData>(Command.PingStatus, null, null, cancellationToken))?.Data;
        }

        public async Task<GetDbPasswordResponseData> GetDatabasePassword(CancellationToken cancellationToken = default)
        {
            return (await Request<GetDbPasswordResponseData>(Command.GetDbPassword, null, null, cancellationToken))?.Data;
        }

        public async Task<SelectDbConfigurationResponseData> SelectDbConfiguration(byte[] roleHash)
        {
            var requestData = new SelectDbConfigurationRequestData { Hash = roleHash };
            return (await Request<SelectDbConfigurationResponseData>(Command.SelectDbConfiguration, requestData, null, default))?.Data;
        }

        public Task<ComboxResponseDataMessage<OverTheAirUpdateStatusData>> OverTheAirUpdateStatus(OverTheAirUpdateStatusAction action)
        {
            return Request<OverTheAirUpdateStatusData>(Command.OverTheAirUpdateStatus, new OverTheAirUpdateStatusRequestData { Action = action }, null, default);
        }

        public async Task<int?> GetComboxFirmwareVersion()
        {
            // Null when the ping exchange fails.
            return (await GetPingStatus())?.Version;
        }

        public Task<bool> UploadFile(FileTransferType fileTransferType, byte[] data, CancellationToken cancellationToken = default)
        {
            return Send(async () =>
            {
                // The file goes as a single multipart part named after the transfer type and is
                // posted to that type's URL. A failure inside Send yields false.
                using var content = new MultipartFormDataContent { ComboxRequestContentFactory.CreateFileContent(data, fileTransferType.ToString(), FileContentType) };
                return await ComboxSimpleHttpClient.ProcessPostRequest(ComboxRequestUrlFactory.CreatePostUrl(_configuration.HostUrl, fileTransferType), content, cancellationToken);
            }, cancellationToken);
        }

        public Task<Stream> DownloadFileAsStream(FileTransferType fileTransferType, CancellationToken token = default)
        {
            // Reading a file is a POST of an empty form to the transfer type's URL; the body comes
            // back as a stream, or as null after a failed exchange.
            return Send(() => ComboxSimpleHttpClient.ProcessPostRequestWithResponse(
                ComboxRequestUrlFactory.CreatePostUrl(_configuration.HostUrl, fileTransferType), new MultipartFormDataContent(), token), token);
        }

        public Task<bool> RegisterRecipe(string recipeId, object recipeData, CancellationToken cancellationToken = default)
        {
            return Execute(Command.Registration, recipeData, recipeId, cancellationToken);
        }

        public Task<bool> UnregisterRecipe(string recipeId = "FFFFFFFF", CancellationToken cancellationToken = default)
        {
            return Execute(Command.Unregistration, null, recipeId, cancellationToken);
        }

        public Task<(IList<T> values, ErrorType? error)> GetRecipeValue<T>(ComboxRecipe recipe, CancellationToken cancellationToken = default) where T : ComboxValue
        {
            return Send(async () =>
            {
                // The request data is an empty but non-null object, so CommandUrl takes the
                // overload that carries data.
                var response = await ComboxSimpleHttpClient.ProcessGetDataRequest<ValuesResponseData>(
                    CommandUrl(Command.Get, new RecipeGetValueRequestData(), recipe.RcpId), cancellationToken);
                // A failed exchange gives (null, null), while an error reported by the device
                // arrives in the second part, so callers check both parts.
                return (response?.Data?.GetValues<T>(SniffitsValueConverter.GetDataType(recipe)), response?.CommandResult?.Error);
            }, cancellationToken);
        }

        public Task<bool> SetRecipeValue(string recipeId, int value, CancellationToken cancellationToken = default)
        {
            return Execute(Command.Set, new SetRecipeValueRequestData { Value = value }, recipeId, cancellationToken);
        }

        public Task<(LimitResponseData value, ErrorType? error)> GetRecipeValueLimit(ComboxRecipe recipe, CancellationToken token = default)
        {
            return Send(async () =>
            {
                // GetLimits has no request data, so its URL is built without any.
                var response = await ComboxSimpleHttpClient.ProcessGetDataRequest<LimitResponseData>(CommandUrl(Command.GetLimits, null, recipe.RcpId), token);
                if (response?.Data != null)
                {
                    // The data type comes from the recipe and is set on the limits before they are
                    // returned.
                    response.Data.DataType = SniffitsValueConverter.GetDataType(recipe);
                }

                return (response?.Data, response?.CommandResult?.Error);
            }, token);
        }

        public async Task<ControlLoggingResponseData> ControlLogging(ControlLoggingRequestData requestData, CancellationToken token = default)
        {
            return (await Request<ControlLoggingResponseData>(Command.ControlLogging, requestData, null, token))?.Data;
        }

        /// <summary>
        /// Chooses the URL overload by whether there is request data; a null value builds the URL
        /// from the host, the command and the optional recipe ID only.
        /// </summary>
        private string CommandUrl(Command command, object data, string recipeId)
        {
            return data == null
                ? ComboxRequestUrlFactory.CreateCommandUrl(_configuration.HostUrl, command, recipeId)
                : ComboxRequestUrlFactory.CreateCommandUrl(_configuration.HostUrl, command, data, recipeId);
        }

        private Task<ComboxResponseDataMessage<T>> Request<T>(Command command, object data, string recipeId, CancellationToken cancellationToken)
            where T : ResponseDataBase, new()
        {
            return Send(() => ComboxSimpleHttpClient.ProcessGetDataRequest<T>(CommandUrl(command, data, recipeId), cancellationToken), cancellationToken);
        }

        private async Task<bool> Execute(Command command, object data, string recipeId, CancellationToken cancellationToken)
        {
            ComboxResponseMessage response = await Send(() => ComboxSimpleHttpClient.ProcessGetRequest(CommandUrl(command, data, recipeId), cancellationToken), cancellationToken);
            // True only when the device answered and reported CommandFault false. A null response
            // or a missing CommandResult makes this null == false, which is false.
            return response?.CommandResult?.CommandFault == false;
        }

        /// <summary>
        /// Every exchange passes through here. OperationCanceledException and its subtypes are not
        /// caught and propagate as thrown. Any other exception raised after the token was cancelled
        /// is rethrown as TaskCanceledException, so callers see a single cancellation type.
        /// Everything else is logged and becomes default(T), that is null, false or a tuple of
        /// nulls.
        /// </summary>
        private async Task<T> Send<T>(Func<Task<T>> request, CancellationToken cancellationToken)
        {
            try
            {
                return await request();
            }
            catch (Exception exception) when (exception is not OperationCanceledException)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new TaskCanceledException(exception.Message, exception);
                }

                Logger.Logger.Log_Exception(exception);
                return default;
            }
        }
    }
}
