using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts
{
    /// <summary>
    /// Extends IDisposable, so whoever creates the client has to dispose it when done.
    /// </summary>
    public interface IComboxClient : IDisposable
    {
        /// <summary>
        /// The plain EventHandler passes no details to subscribers. Authorization state has to be
        /// read from ConnectionStatus, which exposes IsComboxAuthorized.
        /// </summary>
        event EventHandler UnauthorizedComboxDetected;

        IComboxConnectionStatus ConnectionStatus { get; }

        /// <summary>
        /// The setter is public, so any caller can change this flag. The interface does not say who
        /// sets it back.
        /// </summary>
        bool ComboxReflashRunning { get; set; }

        IComboxClientConfiguration Configuration { get; }

        #region Operational interface

        /// <summary>
        /// Requests the value for the specified recipe and awaits reception of the first value
        /// </summary>
        /// <typeparam name="T">The desired deserialization type</typeparam>
        /// <param name="comRecipe">The recipe that should be requested</param>
        /// <returns>Value on null if it was unsuccessfull</returns>
        Task<(T, ErrorType?)> GetValueByRecipe<T>(ComboxRecipe comRecipe, CancellationToken cancellationToken = default(CancellationToken))
                where T : ComboxValue;

        /// <summary>
        /// Requests the values for the specified recipe
        /// </summary>
        /// <typeparam name="T">The desired deserialization type</typeparam>
        /// <param name="comRecipe">The recipe that should be requested</param>
        /// <returns>Task</returns>
        Task<(IList<T> result, ErrorType? error)> GetValuesByRecipe<T>(ComboxRecipe comRecipe, CancellationToken cancellationToken = default(CancellationToken))
                where T : ComboxValue;

        /// <summary>
        /// Requests the value for the specified recipe and awaits reception of the first value
        /// </summary>
        /// <typeparam name="T">The desired deserialization type</typeparam>
        /// <param name="comRecipe">The recipe that should be requested</param>
        /// <returns>Value on null if it was unsuccessfull</returns>
        Task<(T, ErrorType?)> GetRequestedValueByRecipe<T>(ComboxRecipe comRecipe, CancellationToken cancellationToken = default(CancellationToken))
                where T : ComboxValue;

        /// <summary>
        /// Send recipe to combox for registration
        /// </summary>
        /// <param name="comRecipe">The recipe that should be registered</param>
        /// <returns>The Task</returns>
        Task RequestRecipeRegistration(ComboxRecipe comRecipe, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Requests the values for the specified recipe.
        /// </summary>
        /// <typeparam name="T">The desired deserialization type</typeparam>
        /// <param name="comRecipe">The recipe that should be requested</param>
        /// <returns>Value on null if it was unsuccessfull</returns>
        Task<(IList<T>, ErrorType?)> GetRequestedValuesByRecipe<T>(ComboxRecipe comRecipe, CancellationToken cancellationToken = default(CancellationToken))
                where T : ComboxValue;

        /// <summary>
        /// Sets the value for the specified recipe
        /// </summary>
        /// <param name="comRecipe">The setpoint recipe</param>
        /// <param name="value">The value that should be set</param>
        /// <returns>True if successfull, false if not</returns>
        Task<bool> SetValueByRecipe(ComboxRecipe comRecipe, double value, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Sets the value for the specified recipe on a request basis.
        /// The end device should only set the value if it is requested once.
        /// </summary>
        /// <param name="comRecipe">The setpoint recipe</param>
        /// <param name="value">The value that should be set</param>
        /// <returns>True if successfull, false if not</returns>
        Task<bool> SetRequestedValueByRecipe(ComboxRecipe comRecipe, double value, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Sends a command to the end device for deregistering all active recipes
        /// The End device should then fires off a NTF
        /// </summary>
        /// <returns>True if successfull, false if not</returns>
        Task<bool> UnregisterRecipes(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Gets the firmware version of the combox
        /// </summary>
        /// <returns>The firmware version or null if it was not able to detect</returns>
        Task<FirmwareVersion?> GetComboxFirmwareVersion(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Gets the firmware version of the target end device
        /// </summary>
        /// <returns>The firmware version or null if it was not able to detect</returns>
        Task<FirmwareVersion?> GetEndDeviceFirmwareVersion(ComboxRecipe comRecipe, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Gets the database configuration of the combox
        /// </summary>
        /// <returns>The database configuration result</returns>
        Task<DatabaseConfigurationResult> GetDatabaseConfiguration(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Gets the database password of the combox
        /// </summary>
        /// <returns>The database password</returns>
        Task<string> GetDatabasePassword(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Checks if the Password is correct
        /// </summary>
        /// <returns>True if correct, false if not</returns>
        bool CheckDatabasePassword(string password);

        /// <summary>
        /// Gets status of combox
        /// </summary>
        /// <returns>The current combox status</returns>
        Task<ComboxStatus> GetComboxStatus(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Gets the status of the combox and the end device. Will request a ping to the end device, if the end device did not respond and the installer role is selected.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>The initial combox status</returns>
        Task<ComboxStatus> GetInitialComboxStatus(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns an IComboxFirmwareUpdater whose steps are separate awaitable calls. This
        /// interface does not enforce the order of those steps.
        /// </summary>
        IComboxFirmwareUpdater CreateComboxFirmwareUpdater();

        IEndDeviceFirmwareUpdater CreateEndDeviceFirmwareUpdater();

        /// <summary>
        /// A null result means no status was obtained. ToDataLoggingOperationStatus needs a
        /// non-null value, and it throws InvalidOperationException for anything other than Off, On,
        /// Busy or Paused.
        /// </summary>
        Task<ControlLoggingStatus?> StartDataLogging(IEnumerable<ComboxRecipe> loggedRecipes, DataLoggingParameters dataLoggingParameters, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Stop, pause and status queries all take DataLoggingParameters. GetDataLoggingStatus
        /// reports the combox side as RecievedDataLoggingParameters, which can be compared with
        /// what was sent here.
        /// </summary>
        Task<ControlLoggingStatus?> StopDataLogging(DataLoggingParameters dataLoggingParameters, CancellationToken cancellationToken = default(CancellationToken));

        Task<ControlLoggingStatus?> PauseDataLogging(DataLoggingParameters dataLoggingParameters, CancellationToken cancellationToken = default(CancellationToken));

        Task<DataLoggingStatus> GetDataLoggingStatus(DataLoggingParameters dataLoggingParameters, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Stream is IDisposable, so whoever ends up holding the returned stream must dispose it.
        /// </summary>
        Task<Stream> ReadDataLoggingLogAsStream(CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Login in installer role for Combox and checks if the password matches
        /// </summary>
        /// <param name="rolePassword"> password </param>
        /// <returns>Whether the password has been successfully verified or not</returns>
        Task<bool> CheckComboxPassword(string rolePassword);

        /// <summary>
        /// Byte-array overload of the string version. Like that version, it takes no cancellation
        /// token, so the call cannot be cancelled through this interface.
        /// </summary>
        Task<bool> CheckComboxPassword(byte[] rolePassword);

        /// <summary>
        /// Returns nothing, so any outcome of the check has to be observed elsewhere, for example
        /// through the PropertyChanged notifications of ConnectionStatus.
        /// </summary>
        void StartPeriodicalConnectionCheck();

        /// <summary>
        /// Counterpart of StartPeriodicalConnectionCheck.
        /// </summary>
        void StopPeriodicalConnectionCheck();

        #endregion
    }
}
