/*
 * Client-side façade over a communication provider for a device link: it reads and writes scaled
 * recipe values, reads firmware versions and database role settings, drives data logging and
 * watches the connection in the background. Recipe-based reads and writes first register their
 * recipe under a shared semaphore with 50 slots, which GetComboxStatus also uses.
 * UnregisterRecipes and StartDataLogging request InitialCount slots in one call and release the
 * same count when they finish. The constructor starts a one-second background loop that updates
 * ConnectionStatus and, on a new connection, checks the stored role password hash. If that check
 * fails, the loop raises UnauthorizedComboxDetected. Almost every public call turns a
 * TaskCanceledException into a null, false or empty result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.ComboxClient.Extensions;
using Melneto.Honeywell.ServiceTool.ComboxClient.FirmwareUpdaters;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Requests;
using Melneto.Honeywell.ServiceTool.ComboxClient.Model.Responses;
using Melneto.Honeywell.ServiceTool.Logger;
using Newtonsoft.Json;
using PropertyChanged;

#pragma warning disable 1591

namespace Melneto.Honeywell.ServiceTool.ComboxClient
{
    [AddINotifyPropertyChangedInterface]
    public class ComboxClient : IComboxClient
    {
        /// <summary>
        /// Raised by the periodic connection check when a connection newly appears and
        /// CheckComboxPassword rejects the configured role password hash.
        /// </summary>
        public event EventHandler UnauthorizedComboxDetected;

        private void OnUnauthorizedComboxDetected()
        {
            UnauthorizedComboxDetected?.Invoke(this, EventArgs.Empty);
        }

        public IComboxConnectionStatus ConnectionStatus
        {
            get { return _comboxConnectionStatus; }
        }

        public IComboxClientConfiguration Configuration
        {
            get { return _configuration; }
        }

        /// <summary>
        /// Read by the periodic connection check; while true, a newly detected connection is not
        /// checked for authorization.
        /// </summary>
        [SuppressPropertyChangedWarnings]
        public bool ComboxReflashRunning { get; set; }

        /// <summary>
        /// Set to Running from inside the background loop and to Stopped by
        /// StopPeriodicalConnectionCheck, so StartPeriodicalConnectionCheck can use it as a restart
        /// guard.
        /// </summary>
        [SuppressPropertyChangedWarnings]
        public ComboxPeriodicalConnectionCheckStatus PeriodicalConnectionCheckStatus { get; private set; }

        /// <summary>
        /// Pause between two passes of the background connection check loop.
        /// </summary>
        private static readonly TimeSpan ConnectionCheckInterval = TimeSpan.FromSeconds(1);
        private readonly IComboxCommunicationProvider _comboxCommunicationProvider;
        /// <summary>
        /// Shared by recipe registration and status polling, with 50 slots; bulk operations request
        /// InitialCount slots at once.
        /// </summary>
        private readonly WaitableSemaphoreSlim _recipeRegistrationSemaphore = new WaitableSemaphoreSlim(50);
        /// <summary>
        /// Token source of the running background check; it is replaced on each restart, and the
        /// previous one is cancelled first.
        /// </summary>
        private CancellationTokenSource _periodicalConnectionCheckCancellationToken;
        private readonly ComboxClientConfiguration _configuration;
        private readonly ComboxConnectionStatus _comboxConnectionStatus;
        /// <summary>
        /// First status read from GetPingStatus, cached once and handed out by
        /// GetInitialComboxStatus.
        /// </summary>
        private ComboxStatus _initialComboxStatus;

        public ComboxClient()
        {
            _configuration = new ComboxClientConfiguration();
            _comboxConnectionStatus = new ComboxConnectionStatus();
            _comboxCommunicationProvider = new ComboxCommunicationProvider(_configuration);
            // The background check starts as soon as the client is built, so ConnectionStatus
            // begins updating without any further call.
            StartPeriodicalConnectionCheck();
        }

        public void Dispose()
        {
            // Stops the background connection loop before the semaphore it uses is disposed.
            _periodicalConnectionCheckCancellationToken?.Cancel();
            _recipeRegistrationSemaphore?.Dispose();
        }

        /// <summary>
        /// Returns only the first value of the list; a failed or cancelled read gives a null value,
        /// with the error when the provider returned one.
        /// </summary>
        public async Task<(T, ErrorType?)> GetValueByRecipe<T>(ComboxRecipe comRecipe, CancellationToken cancellationToken = default(CancellationToken)) where T : ComboxValue
        {
            (IEnumerable<T> value, ErrorType? error) = await GetValuesByRecipe<T>(comRecipe, cancellationToken);
            return (value?.FirstOrDefault(), error);
        }

        /// <summary>
        /// Same as GetRequestedValuesByRecipe, with an extra catch for cancellation around it; a
        /// cancel gives (null, null) rather than an exception.
        /// </summary>
        public async Task<(IList<T> result, ErrorType? error)> GetValuesByRecipe<T>(ComboxRecipe comRecipe, CancellationToken cancellationToken = default(CancellationToken)) where T : ComboxValue
        {
            try
            {
                return await GetRequestedValuesByRecipe<T>(comRecipe, cancellationToken);
            }
            catch (TaskCanceledException)
            {
                return (null, null);
            }
        }

        /// <summary>
        /// Registers the recipe and ignores the result, so a caller cannot tell a failed
        /// registration from a successful one.
        /// </summary>
        public async Task RequestRecipeRegistration(ComboxRecipe comRecipe, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                await RegisterRecipe(comRecipe, cancellationToken);
            }
            catch (TaskCanceledException)
            {
            }
        }

        public async Task<(T, ErrorType?)> GetRequestedValueByRecipe<T>(ComboxRecipe comRecipe, CancellationToken cancellationToken = default(CancellationToken)) where T : ComboxValue
        {
            (IEnumerable<T> value, ErrorType? error) = await GetRequestedValuesByRecipe<T>(comRecipe, cancellationToken);
            return (value?.FirstOrDefault(), error);
        }

        /// <summary>
        /// Registers the recipe, reads its raw limit, then its raw values. The values go through
        /// SniffitsValueConverter with the recipe, and each value gets the converted Max and Min of
        /// the limit as Maximum and Minimum. A failed registration gives (null, null). A missing
        /// limit gives (null, limit error) without reading values.
        /// </summary>
        public async Task<(IList<T>, ErrorType?)> GetRequestedValuesByRecipe<T>(ComboxRecipe comRecipe, CancellationToken cancellationToken = default(CancellationToken)) where T : ComboxValue
        {
            try
            {
                if (!await RegisterRecipe(comRecipe, cancellationToken))
                {
                    return (null, null);
                }

                (LimitResponseData Limit, ErrorType? Error) recipeValueLimit = await _comboxCommunicationProvider.GetRecipeValueLimit(comRecipe, cancellationToken);
                // The limit is read before the values because every returned value needs the
                // converted Max and Min from it.
                if (recipeValueLimit.Limit == null)
                {
                    return (null, recipeValueLimit.Error);
                }

                (IList<T> Value, ErrorType? Error) recipeValue = await _comboxCommunicationProvider.GetRecipeValue<T>(comRecipe, cancellationToken);

                if (recipeValue.Value != null)
                {
                    // Converts the list through the converter before the per-item loop sets the
                    // bounds.
                    SniffitsValueConverter.ConvertFromRawToRealValue(recipeValue.Value, comRecipe);
                    foreach (T value in recipeValue.Value)
                    {
                        value.Maximum = SniffitsValueConverter.ConvertFromRawToRealValue(recipeValueLimit.Limit.Max, comRecipe);
                        value.Minimum = SniffitsValueConverter.ConvertFromRawToRealValue(recipeValueLimit.Limit.Min, comRecipe);
                    }
                }
                return (recipeValue.Value, recipeValue.Error);
            }
            catch (TaskCanceledException)
            {
                return (null, null);
            }
        }

        /// <summary>
        /// Registers the recipe before writing; a failed registration or a cancel returns false and
        /// nothing is sent.
        /// </summary>
        public async Task<bool> SetValueByRecipe(ComboxRecipe comRecipe, double value, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                if (!await RegisterRecipe(comRecipe, cancellationToken))
                {
                    return false;
                }

                // The real value is turned back into the device's integer format for this recipe
                // before it is sent.
                int comboxFormat = SniffitsValueConverter.ConvertFromRealValueToRaw(value, comRecipe);

                return await _comboxCommunicationProvider.SetRecipeValue(comRecipe.RcpId, comboxFormat, cancellationToken);
            }
            catch (TaskCanceledException)
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike SetValueByRecipe, this skips registration, so the recipe must already be
        /// registered with the device.
        /// </summary>
        public async Task<bool> SetRequestedValueByRecipe(ComboxRecipe comRecipe, double value, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                int comboxFormat = SniffitsValueConverter.ConvertFromRealValueToRaw(value, comRecipe);

                return await _comboxCommunicationProvider.SetRecipeValue(comRecipe.RcpId, comboxFormat, cancellationToken);
            }
            catch (TaskCanceledException)
            {
                return false;
            }
        }

        /// <summary>
        /// Holds InitialCount semaphore slots while it sends "FFFFFFFF" to UnregisterRecipe. Any
        /// exception, not just cancellation, results in false.
        /// </summary>
        public async Task<bool> UnregisterRecipes(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                await _recipeRegistrationSemaphore.WaitCountAsync(_recipeRegistrationSemaphore.InitialCount);
                return await _comboxCommunicationProvider.UnregisterRecipe("FFFFFFFF", cancellationToken);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Gives back the same number of slots that WaitCountAsync requested.
                _recipeRegistrationSemaphore.Release(_recipeRegistrationSemaphore.InitialCount);
            }
        }

        /// <summary>
        /// Parses the recipe's JsonData with Newtonsoft and sends the resulting object with the
        /// RcpId. While it does so, it holds one semaphore slot.
        /// </summary>
        private async Task<bool> RegisterRecipe(ComboxRecipe comRecipe, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The flag makes sure the finally block releases a slot only when WaitAsync actually
            // got one; a cancelled wait must not release.
            bool acquired = false;
            try
            {
                await _recipeRegistrationSemaphore.WaitAsync(cancellationToken);
                acquired = true;
                object jsonData = JsonConvert.DeserializeObject(comRecipe.JsonData);
                return await _comboxCommunicationProvider.RegisterRecipe(comRecipe.RcpId, jsonData, cancellationToken);
            }
            catch (TaskCanceledException)
            {
                return false;
            }
            finally
            {
                if (acquired)
                {
                    _recipeRegistrationSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// A null version from the provider becomes null here; any other integer goes to
        /// FirmwareVersion.Parse.
        /// </summary>
        public async Task<FirmwareVersion?> GetComboxFirmwareVersion(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                int? result = await _comboxCommunicationProvider.GetComboxFirmwareVersion();
                return result == null
                    ? null
                    : (FirmwareVersion?)FirmwareVersion.Parse(result.Value);
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the recipe's first value and takes bits 8 to 15 of it as the major version and
        /// bits 0 to 7 as the minor version. Registration failure, no value, or cancellation gives
        /// null.
        /// </summary>
        public async Task<FirmwareVersion?> GetEndDeviceFirmwareVersion(ComboxRecipe comRecipe, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                if (!await RegisterRecipe(comRecipe, cancellationToken))
                {
                    return null;
                }
                var (values, error) = await _comboxCommunicationProvider.GetRecipeValue<ComboxValue>(comRecipe, cancellationToken);
                var samplingParameter = values?.FirstOrDefault();

                if (samplingParameter == null)
                {
                    return null;
                }

                SniffitsValueConverter.ConvertFromRawToRealValue(samplingParameter, comRecipe);
                // The cast drops any fractional part of the converted value. For example, 515.0
                // becomes 515, which is 0x0203, so Major 2 and Minor 3.
                int intValFirmwareVersion = (int)samplingParameter.Value;
                return new FirmwareVersion { Major = (intValFirmwareVersion >> 8) & 0xFF, Minor = intValFirmwareVersion & 0xFF };
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when the provider fails or the call is cancelled. It returns a result with
        /// Error set when the device requires a role password but none is configured and the
        /// default role is not chosen. Otherwise, DatabaseConfiguration holds the selected config
        /// number, or null when no role is required or the device answers with the default role.
        /// </summary>
        public async Task<DatabaseConfigurationResult> GetDatabaseConfiguration(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                GetDbPasswordResponseData getDbPasswordResponse = await _comboxCommunicationProvider.GetDatabasePassword(cancellationToken);
                if (getDbPasswordResponse == null)
                {
                    return null;
                }

                // This check has to come before SelectDbConfiguration, so no empty hash is sent in
                // place of a required password that was never set.
                if (getDbPasswordResponse.Role == DatabaseRoleStatus.Required && !Configuration.IsRolePasswordSet && !Configuration.UseDefaultRole)
                {
                    return new DatabaseConfigurationResult { Error = DatabaseConfigurationError.NoDatabasePasswordSet };
                }

                int? configuration = null;
                if (getDbPasswordResponse.Role == DatabaseRoleStatus.Required)
                {
                    // An empty array is sent when the default role is chosen or no hash is stored.
                    // With UseDefaultRole false and no hash, the check above has already returned.
                    byte[] passwordHash = _configuration.RolePasswordHash != null && !_configuration.UseDefaultRole ? _configuration.RolePasswordHash : new byte[0];
                    SelectDbConfigurationResponseData selectDbConfigurationResponse = await _comboxCommunicationProvider.SelectDbConfiguration(passwordHash);
                    if (selectDbConfigurationResponse == null)
                    {
                        return null;
                    }

                    // A default-role answer carries no meaningful Config, so it maps to null
                    // rather than a number.
                    configuration = selectDbConfigurationResponse.Default == DefaultConfigurationRoleStatus.DefaultRole
                        ? null
                        : (int?)selectDbConfigurationResponse.Config;
                }

                return new DatabaseConfigurationResult { DatabaseConfiguration = configuration };
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the Hash field of the device's database password response, or null if the call
        /// fails or is cancelled.
        /// </summary>
        public async Task<string> GetDatabasePassword(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                GetDbPasswordResponseData getDbPasswordResponse = await _comboxCommunicationProvider.GetDatabasePassword(cancellationToken);
                return getDbPasswordResponse?.Hash;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks a locally entered password against the stored role hash without contacting the
        /// device.
        /// </summary>
        public bool CheckDatabasePassword(string password)
        {
            // With no stored hash, only a null or empty password matches; any non-empty password
            // fails.
            if (Configuration.RolePasswordHash == null)
            {
                return string.IsNullOrEmpty(password);
            }

            if (string.IsNullOrEmpty(password))
            {
                return false;
            }

            using (SHA256 mySHA256 = SHA256.Create())
            {
                // Both sides go through GetHashString, so the SHA-256 of the UTF-8 password is
                // compared with the stored bytes in the same string form.
                string passwordHash = mySHA256.ComputeHash(Encoding.UTF8.GetBytes(password)).GetHashString();
                string checkedPasswordHash = Configuration.RolePasswordHash.GetHashString();
                return passwordHash == checkedPasswordHash;
            }
        }

        /// <summary>
        /// Holds one semaphore slot so a status read does not run at the same time as recipe
        /// registration. The first successful GetPingStatus is cached as the initial status. After
        /// that, every call uses CheckOrEstablishConnection, and a response without StatusFlags
        /// gives null.
        /// </summary>
        public async Task<ComboxStatus> GetComboxStatus(CancellationToken cancellationToken = default(CancellationToken))
        {
            bool acquired = false;
            try
            {
                await _recipeRegistrationSemaphore.WaitAsync(cancellationToken);
                acquired = true;

                // If the first ping returns null, the cache stays null and the next call tries
                // again.
                if (_initialComboxStatus == null)
                {
                    _initialComboxStatus = CreateComboxStatusFromPingStatus(await _comboxCommunicationProvider.GetPingStatus(cancellationToken));
                }

                PingStatusData pingStatus = await _comboxCommunicationProvider.CheckOrEstablishConnection(cancellationToken);

                if (pingStatus?.StatusFlags == null)
                {
                    return null;
                }

                return CreateComboxStatusFromPingStatus(pingStatus);
            }
            catch (TaskCanceledException)
            {
                return null;
            }
            finally
            {
                if (acquired)
                {
                    _recipeRegistrationSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Starts a status read only while no initial status is cached; the result can still be
        /// null if that read fails.
        /// </summary>
        public async Task<ComboxStatus> GetInitialComboxStatus(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (_initialComboxStatus == null)
            {
                // Enforce connection check
                await GetComboxStatus(cancellationToken);
            }

            return _initialComboxStatus;
        }

        public IComboxFirmwareUpdater CreateComboxFirmwareUpdater()
        {
            return new ComboxFirmwareUpdater(_comboxCommunicationProvider);
        }

        public IEndDeviceFirmwareUpdater CreateEndDeviceFirmwareUpdater()
        {
            return new EndDeviceFirmwareUpdater(_comboxCommunicationProvider);
        }

        /// <summary>
        /// Requests InitialCount semaphore slots and sends "FFFFFFFF" to UnregisterRecipe. It then
        /// registers every logged recipe in order and sends a Start request. While the status is
        /// Fast or Slow, it polls ReadStatus every 500 ms. If any step fails it returns null;
        /// otherwise it returns the last status.
        /// </summary>
        public async Task<ControlLoggingStatus?> StartDataLogging(IEnumerable<ComboxRecipe> loggedRecipes, DataLoggingParameters dataLoggingParameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                await _recipeRegistrationSemaphore.WaitCountAsync(_recipeRegistrationSemaphore.InitialCount);

                if (!await _comboxCommunicationProvider.UnregisterRecipe("FFFFFFFF", cancellationToken))
                {
                    return null;
                }

                // An empty sequence registers nothing and goes straight to the Start request. The
                // first failed registration stops the loop with null before logging starts.
                foreach (ComboxRecipe comRecipe in loggedRecipes)
                {
                    object jsonData = JsonConvert.DeserializeObject(comRecipe.JsonData);
                    if (!await _comboxCommunicationProvider.RegisterRecipe(comRecipe.RcpId, jsonData, cancellationToken))
                    {
                        return null;
                    }
                }

                ControlLoggingResponseData controlLoggingResponse = await _comboxCommunicationProvider.ControlLogging(
                    ControlLoggingRequestData.CreateFromDataLoggingParameters(dataLoggingParameters, ControlLoggingAction.Start),
                    cancellationToken);

                // Fast and Slow are treated as transitional states. The loop ends on any other
                // status, on a null response, or on cancellation; a cancelled delay throws and the
                // method returns null.
                while (!cancellationToken.IsCancellationRequested && controlLoggingResponse != null &&
                       (controlLoggingResponse.Status == ControlLoggingStatus.Fast || controlLoggingResponse.Status == ControlLoggingStatus.Slow))
                {
                    await Task.Delay(500, cancellationToken);
                    controlLoggingResponse = await _comboxCommunicationProvider.ControlLogging(
                        ControlLoggingRequestData.CreateFromDataLoggingParameters(dataLoggingParameters, ControlLoggingAction.ReadStatus),
                        cancellationToken);
                }

                return controlLoggingResponse?.Status;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
            finally
            {
                // Runs even when a step returns early, so the slots requested above are always
                // given back.
                _recipeRegistrationSemaphore.Release(_recipeRegistrationSemaphore.InitialCount);
            }
        }

        public async Task<ControlLoggingStatus?> StopDataLogging(DataLoggingParameters dataLoggingParameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                ControlLoggingResponseData controlLoggingResponse =
                    await _comboxCommunicationProvider.ControlLogging(
                        ControlLoggingRequestData.CreateFromDataLoggingParameters(dataLoggingParameters, ControlLoggingAction.Stop),
                        cancellationToken);

                return controlLoggingResponse?.Status;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// Pausing is sent as the BeginStop action; the device's reported status is returned
        /// unchanged.
        /// </summary>
        public async Task<ControlLoggingStatus?> PauseDataLogging(DataLoggingParameters dataLoggingParameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                ControlLoggingResponseData controlLoggingResponse =
                    await _comboxCommunicationProvider.ControlLogging(
                        ControlLoggingRequestData.CreateFromDataLoggingParameters(dataLoggingParameters, ControlLoggingAction.BeginStop),
                        cancellationToken);

                return controlLoggingResponse?.Status;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// Sends a ReadStatus request and builds a summary from it. UsedMemory is 100 minus the
        /// free Space the device reports. The received logging parameters are attached only when
        /// the response carries all six fields.
        /// </summary>
        public async Task<DataLoggingStatus> GetDataLoggingStatus(DataLoggingParameters dataLoggingParameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                ControlLoggingResponseData controlLoggingResponse =
                    await _comboxCommunicationProvider.ControlLogging(
                        ControlLoggingRequestData.CreateFromDataLoggingParameters(dataLoggingParameters, ControlLoggingAction.ReadStatus),
                        cancellationToken);

                if (controlLoggingResponse == null)
                {
                    return null;
                }

                // For example, a Space of 30 gives UsedMemory 70.
                var result = new DataLoggingStatus { UsedMemory = 100 - controlLoggingResponse.Space, CurrentStatus = controlLoggingResponse.Status.ToDataLoggingOperationStatus() };

                // A partial set of fields leaves DataLoggingParameters unset instead of filling in
                // zeros.
                if (controlLoggingResponse.ApplicationVersion != null && controlLoggingResponse.BoilerBrand != null && controlLoggingResponse.BoilerType != null &&
                    controlLoggingResponse.DatabaseConfiguration != null && controlLoggingResponse.DatabaseVersion != null && controlLoggingResponse.Timestamp != null)
                {
                    result.DataLoggingParameters = new RecievedDataLoggingParameters
                    {
                        ApplicationVersion = controlLoggingResponse.ApplicationVersion.Value,
                        BoilerBrandId = controlLoggingResponse.BoilerBrand.Value,
                        BoilerTypeId = controlLoggingResponse.BoilerType.Value,
                        DatabaseConfiguration = controlLoggingResponse.DatabaseConfiguration.Value,
                        DatabaseVersion = controlLoggingResponse.DatabaseVersion.Value,
                        TimeStamp = controlLoggingResponse.Timestamp.Value
                    };
                }

                return result;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }

        public async Task<Stream> ReadDataLoggingLogAsStream(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Downloads the logging file in CSV form; a cancel gives null instead of a stream.
                return await _comboxCommunicationProvider.DownloadFileAsStream(FileTransferType.LoggingFileCSV, cancellationToken);
            }
            catch (TaskCanceledException)
            {
                return null;
            }
        }

        /// <summary>
        /// Does nothing if the loop is already marked Running. Otherwise it cancels any earlier
        /// token source and starts a new background loop. Each second, if a licence file is set,
        /// the loop reads the status and updates ConnectionStatus.ConnectionType.
        /// </summary>
        public void StartPeriodicalConnectionCheck()
        {
            if (PeriodicalConnectionCheckStatus == ComboxPeriodicalConnectionCheckStatus.Running)
            {
                return;
            }

            // Only a token source that has not been cancelled yet is cancelled here; it ends the
            // previous loop before the new one starts.
            if (_periodicalConnectionCheckCancellationToken?.IsCancellationRequested == false)
            {
                _periodicalConnectionCheckCancellationToken.Cancel();
            }

            var cancellationToken = new CancellationTokenSource();
            _periodicalConnectionCheckCancellationToken = cancellationToken;
            // Logs when this loop's token is cancelled, whether by a restart, Stop or Dispose.
            cancellationToken.Token.Register(() => Logger.Logger.Log_Action(this, "PeriodicalConnectionCheck - Token was canceled"));

            Task.Run(
                async () =>
                    {
                        Logger.Logger.Log_Action(this, "PeriodicalConnectionCheck - Started");
                        PeriodicalConnectionCheckStatus = ComboxPeriodicalConnectionCheckStatus.Running;

                        // The loop ends at this check or when the delay below throws on
                        // cancellation.
                        while (!cancellationToken.IsCancellationRequested)
                        {
                            if (_configuration.IsLicenceFileSet)
                            {
                                try
                                {
                                    ComboxStatus status = await GetComboxStatus(cancellationToken.Token);
                                    if (status != null)
                                    {
                                        // The previous type is kept so the authorization check
                                        // runs only on a change from Unknown to a known type, not
                                        // on every pass.
                                        ComboxConnectionType currentComboxConnectionType = _comboxConnectionStatus.ConnectionType;
                                        _comboxConnectionStatus.ConnectionType =
                                            status.IsEndDeviceConnected ? ComboxConnectionType.EndDevice : ComboxConnectionType.Combox;

                                        // Skipped while a reflash runs. After the reflash, the
                                        // type must go back to Unknown before the next connection
                                        // is checked again.
                                        if (!ComboxReflashRunning && _comboxConnectionStatus.ConnectionType != ComboxConnectionType.Unknown &&
                                            currentComboxConnectionType == ComboxConnectionType.Unknown)
                                        {
                                            // Sends the configured stored hash itself as the
                                            // password to check, so the device is tested against
                                            // this client's configuration.
                                            _comboxConnectionStatus.IsComboxAuthorized = await CheckComboxPassword(_configuration.RolePasswordHash);
                                            if (!_comboxConnectionStatus.IsComboxAuthorized)
                                            {
                                                OnUnauthorizedComboxDetected();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A null status after cancellation is ignored, so stopping
                                        // the loop does not mark the connection as Unknown.
                                        if (!cancellationToken.IsCancellationRequested)
                                            _comboxConnectionStatus.ConnectionType = ComboxConnectionType.Unknown;
                                    }
                                }
                                catch (TaskCanceledException)
                                {
                                }
                                catch (Exception e)
                                {
                                    Logger.Logger.Log_Action(this, "PeriodicalConnectionCheck exception: " + e.Message);
                                    // Any other failure is logged and treated as a lost
                                    // connection, so the next successful read runs the
                                    // authorization check again.
                                    _comboxConnectionStatus.ConnectionType = ComboxConnectionType.Unknown;
                                }
                            }
                            else
                            {
                                Logger.Logger.Log_Action(this, "PeriodicalConnectionCheck - Licence file is null");
                            }
                            // Waits on the token source currently stored in the field, which is
                            // not always the one captured by this loop.
                            await Task.Delay(ConnectionCheckInterval, _periodicalConnectionCheckCancellationToken.Token);
                        }
                    },
                cancellationToken.Token);
        }

        public void StopPeriodicalConnectionCheck()
        {
            // The status is set to Stopped before the cancel, so a later
            // StartPeriodicalConnectionCheck can start a new loop.
            PeriodicalConnectionCheckStatus = ComboxPeriodicalConnectionCheckStatus.Stopped;
            _periodicalConnectionCheckCancellationToken?.Cancel();
        }

        /// <summary>
        /// Maps the four status flags onto a ComboxStatus. It returns null only when the ping
        /// itself is null and reads StatusFlags without checking for null.
        /// </summary>
        private ComboxStatus CreateComboxStatusFromPingStatus(PingStatusData pingStatus)
        {
            if (pingStatus == null)
            {
                return null;
            }
            return new ComboxStatus
            {
                IsEndDeviceConnected = pingStatus.StatusFlags.ComboxConnectedToEndDevice,
                IsEndDeviceFirmwareUpdateInProgress = pingStatus.StatusFlags.IsPerformingEdOta,
                IsComboxFirmwareUpdateInProgress = pingStatus.StatusFlags.IsPerformingSelfOta,
                IsDataLoggingInProgress = pingStatus.StatusFlags.LoggingIsRunning
            };
        }

        /// <summary>
        /// A null or empty password fails at once. Otherwise its SHA-256 over UTF-8 bytes is
        /// checked against the device by the byte-array overload.
        /// </summary>
        public async Task<bool> CheckComboxPassword(string rolePassword)
        {
            if (string.IsNullOrEmpty(rolePassword))
            {
                return false;
            }

            using (SHA256 mySHA256 = SHA256.Create())
            {
                byte[] passwordHash = mySHA256.ComputeHash(Encoding.UTF8.GetBytes(rolePassword));
                return await CheckComboxPassword(passwordHash);
            }
        }

        /// <summary>
        /// With no stored hash in the configuration there is nothing to check, and the result is
        /// true. With a stored hash, an empty or null candidate is false. A non-empty candidate
        /// passes only if the device selects a non-default role whose Config equals
        /// InitialConfigurationValue.
        /// </summary>
        public async Task<bool> CheckComboxPassword(byte[] rolePassword)
        {
            if (_configuration.RolePasswordHash?.Length > 0)
            {
                if (rolePassword?.Length > 0)
                {
                    SelectDbConfigurationResponseData selectDbConfigurationResponse = await _comboxCommunicationProvider.SelectDbConfiguration(rolePassword);
                    if (selectDbConfigurationResponse == null || selectDbConfigurationResponse.Default == DefaultConfigurationRoleStatus.DefaultRole ||
                        _configuration.InitialConfigurationValue != selectDbConfigurationResponse.Config)
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }

            return true;
        }
    }
}
#pragma warning restore 1591
