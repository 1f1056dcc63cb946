/*
 * Declares the asynchronous operations available against a Combox: connection and ping checks,
 * database password and role configuration, over-the-air update control, firmware version lookup,
 * file upload and download by transfer type, recipe registration with value and limit access, and
 * logging control. Recipe reads report failures through a nullable ErrorType returned beside the
 * result rather than inside it. Several members take no CancellationToken.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.ComboxClient.Converters;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Messages;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Requests;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.Metrics;
using System.IO;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using static System.Reflection.Metadata.BlobBuilder;

namespace Melneto.Honeywell.ServiceTool.ComboxClient
{
    internal interface IComboxCommunicationProvider
    {
        public Task<PingStatusData> CheckOrEstablishConnection(CancellationToken cancellationToken = default);

        public Task<PingStatusData> GetPingStatus(CancellationToken cancellationToken = default);

        public Task<GetDbPasswordResponseData> GetDatabasePassword(CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes the role as a raw hash byte array and accepts no cancellation token.
        /// </summary>
        public Task<SelectDbConfigurationResponseData> SelectDbConfiguration(byte[] roleHash);

        public Task<ComboxResponseDataMessage<OverTheAirUpdateStatusData>> OverTheAirUpdateStatus(OverTheAirUpdateStatusAction action);

        /// <summary>
        /// The result is nullable, so callers must handle a missing version.
        /// </summary>
        public Task<int?> GetComboxFirmwareVersion();

        public Task<bool> UploadFile(FileTransferType fileTransferType, byte[] data, CancellationToken cancellationToken = default);

        public Task<Stream> DownloadFileAsStream(FileTransferType fileTransferType, CancellationToken token = default);

        public Task<bool> RegisterRecipe(string recipeId, object recipeData, CancellationToken cancellationToken = default);

        /// <summary>
        /// Unregisters "FFFFFFFF" when no recipe id is given.
        /// </summary>
        public Task<bool> UnregisterRecipe(string recipeId = "FFFFFFFF", CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns the values and an ErrorType side by side, with T limited to ComboxValue
        /// subtypes; callers should check the error before using the values.
        /// </summary>
        public Task<(IList<T> values, ErrorType? error)> GetRecipeValue<T>(ComboxRecipe recipe, CancellationToken cancellationToken = default) where T : ComboxValue;

        public Task<bool> SetRecipeValue(string recipeId, int value, CancellationToken cancellationToken = default);

        /// <summary>
        /// Follows the same tuple pattern as GetRecipeValue, for a recipe's limits.
        /// </summary>
        public Task<(LimitResponseData value, ErrorType? error)> GetRecipeValueLimit(ComboxRecipe recipe, CancellationToken token = default);

        public Task<ControlLoggingResponseData> ControlLogging(ControlLoggingRequestData requestData, CancellationToken token = default);
    }
}
