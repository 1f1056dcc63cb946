/*
 * Tracks and controls data logging on the connected device. A background loop polls the client
 * once a second for the data-logging status and the combox status, and HandleNewStatus maps each
 * pair onto Status, UsedMemory and the OtherDataLoggingDetected event. Start, Pause and ForceStop
 * send a command and then wait a bounded number of seconds for that loop to report the expected
 * Status, so they rely on the loop running. ReadLogToLocalFile stops the loop, streams the device
 * CSV into a per-report file with localized headers, units and converted values, and then restarts
 * it. InitWithDLParameters must run first, since it supplies the parameters, the report context
 * and the first loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Services;
using Melneto.Honeywell.ServiceTool.ViewModels.Exceptions;
using Melneto.Honeywell.ServiceTool.ViewModels.Extensions;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;
using Newtonsoft.Json;
using Task = System.Threading.Tasks.Task;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
    public class DataLoggingService : IDataLoggingService, INotifyPropertyChanged
    {
        /// <summary>
        /// Start waits for Logging through up to 30 one-second checks, so roughly 30 seconds before
        /// it returns without confirmation.
        /// </summary>
        private const int StatusChecksCountAfterStart = 30;
        /// <summary>
        /// Pause and ForceStop wait at most 10 one-second checks for Paused or Idle.
        /// </summary>
        private const int StatusChecksCountAfterStop = 10;
        /// <summary>
        /// Milliseconds between polling cycles in StartPeriodicalUpdate.
        /// </summary>
        private const int PeriodicalReadinterval = 1000;
        /// <summary>
        /// Formatted with the report id and resolved under the Attachments folder, e.g. report id
        /// 42 gives Datalogging/42.csv, so each report has at most one log file.
        /// </summary>
        private const string DataLoggingLogFilePath = "Datalogging/{0}.csv";

        private DataLoggingStatus status;

        private int usedMemory;

        private LogFileInfo logFileForCurrentReport;

        private bool dataLoggingReadInProgress;

        private int dataLoggingReadProgress;

        private IProgressListener progressListener;

        /// <summary>
        /// Shared by the polling loop and replaced by Cancel, so a loop started later gets a fresh,
        /// uncancelled token.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Guard checked by StartPeriodicalUpdate; Cancel clears it.
        /// </summary>
        private bool _periodicalUpdateIsRunning;

        /// <summary>
        /// Set by InitWithDLParameters and sent with every client call; its DatabaseVersion decides
        /// whether a running log belongs to this session.
        /// </summary>
        private DataLoggingParameters _dataLoggingParameters;

        /// <summary>
        /// Supplies the ReportId used to build the log file path, so InitWithDLParameters must run
        /// before any method that builds that path.
        /// </summary>
        private OperationContextRequestBy2 _context2;

        private readonly IComboxClient _client;

        private readonly IFileSystemService _fileSystemService;

        private readonly IServiceToolDomainStorage _domainStorage;

        private readonly IDatabaseLocalizedStringService _localizationService;

        private readonly IComboxRepiceParser _comboxRepiceParser;

        public DataLoggingStatus Status
        {
            get
            {
                return this.status;
            }
            // Unlike the other setters, this raises events even when the value is unchanged, and
            // it also notifies LoggingActive and LoggingIdle because both are computed from
            // Status.
            set
            {
                this.status = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(LoggingActive)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(LoggingIdle)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Status)));
            }
        }

        public bool LoggingActive
        {
            get
            {
                return this.Status == DataLoggingStatus.Logging;
            }
        }

        public bool LoggingIdle
        {
            get
            {
                return this.Status == DataLoggingStatus.Idle;
            }
        }

        public int UsedMemory
        {
            get
            {
                return this.usedMemory;
            }
            set
            {
                if (this.usedMemory == value)
                {
                    return;
                }
                this.usedMemory = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(UsedMemory)));
            }
        }

        public double TotalMemory
        {
            get
            {
                return 4;
            }
        }

        public LogFileInfo LogFileForCurrentReport
        {
            get
            {
                return this.logFileForCurrentReport;
            }
            set
            {
                if (Equals(this.logFileForCurrentReport, value))
                {
                    return;
                }
                this.logFileForCurrentReport = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(LogFileForCurrentReport)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<int> ProgressChanged;

        public event EventHandler OtherDataLoggingDetected;

        public bool DataLoggingReadInProgress
        {
            get
            {
                return this.dataLoggingReadInProgress;
            }
            set
            {
                if (this.dataLoggingReadInProgress == value)
                {
                    return;
                }
                this.dataLoggingReadInProgress = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(DataLoggingReadInProgress)));
            }
        }

        public int DataLoggingReadProgress
        {
            get
            {
                return this.dataLoggingReadProgress;
            }
            set
            {
                if (this.dataLoggingReadProgress == value)
                {
                    return;
                }
                this.dataLoggingReadProgress = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(DataLoggingReadProgress)));
            }
        }

        public IProgressListener ProgressListener
        {
            get
            {
                return this.progressListener;
            }
            set
            {
                if (Equals(this.progressListener, value))
                {
                    return;
                }
                this.progressListener = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProgressListener)));
            }
        }

        public DataLoggingService(IComboxClient client, IFileSystemService fileSystemService, IServiceToolDomainStorage domainStorage, IDatabaseLocalizedStringService localizationService, IComboxRepiceParser comboxRepiceParser)
        {
            this._client = client;
            this._fileSystemService = fileSystemService;
            this._domainStorage = domainStorage;
            this._localizationService = localizationService;
            this._comboxRepiceParser = comboxRepiceParser;
            this._cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Stores the session inputs and stops any running poll loop before starting a new one, so
        /// the old loop cannot keep polling with stale parameters. Any CSV already saved for this
        /// report is shown with its UTC modified time and size.
        /// </summary>
        public void InitWithDLParameters(DataLoggingParameters dataLoggingParameters, OperationContextRequestBy2 context)
        {
            this._dataLoggingParameters = dataLoggingParameters;
            this._context2 = context;
            this.Cancel();
            // The same path expression appears in DeleteCurrentLogFile and ReadLogToLocalFile; all
            // three must stay in step.
            string logFilePath = this._fileSystemService.GetPath(SystemFolderType.Attachments, string.Format(DataLoggingLogFilePath, context.ReportId));
            if (this._fileSystemService.IsFileExists(logFilePath))
            {
                this.LogFileForCurrentReport = new LogFileInfo()
                {
                    Path = logFilePath,
                    DataCreated = this._fileSystemService.GetFileModifiedTimeUtc(logFilePath),
                    Size = this._fileSystemService.GetFileSize(logFilePath)
                };
            }
            else
            {
                this.LogFileForCurrentReport = null;
            }
            this.StartPeriodicalUpdate();
        }

        /// <summary>
        /// Removes this report's CSV, if present, and clears LogFileForCurrentReport so bound views
        /// stop offering the old file.
        /// </summary>
        private void DeleteCurrentLogFile()
        {
            string logFilePath = this._fileSystemService.GetPath(SystemFolderType.Attachments, string.Format(DataLoggingLogFilePath, this._context2.ReportId));
            if (this._fileSystemService.IsFileExists(logFilePath))
            {
                this._fileSystemService.DeleteFile(logFilePath);
            }
            this.LogFileForCurrentReport = null;
        }

        /// <summary>
        /// Fire-and-forget loop: exceptions cannot reach the caller, so they are logged here. The
        /// token source is captured once, so a later Cancel, which replaces the field, still stops
        /// this loop through the old source.
        /// </summary>
        private async void StartPeriodicalUpdate()
        {
            if (this._periodicalUpdateIsRunning)
            {
                return;
            }
            int count = 0;
            CancellationTokenSource weakSource = this._cancellationTokenSource;
            try
            {
                await System.Threading.Tasks.Task.Run(async () =>
                {
                    while (!weakSource.IsCancellationRequested)
                    {
                        Melneto.Honeywell.ServiceTool.Logger.Logger.Log_Action(this, $"Starting cycle: {count}", null);
                        // Both statuses are fetched one after the other in each cycle, and either
                        // may come back null; HandleNewStatus treats null as Busy.
                        Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects.DataLoggingStatus dataLoggingStatus = await this._client.GetDataLoggingStatus(this._dataLoggingParameters, weakSource.Token);
                        Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects.ComboxStatus comboxStatus = await this._client.GetComboxStatus(weakSource.Token);
                        Melneto.Honeywell.ServiceTool.Logger.Logger.Log_Action(this, $"DataLoggingStatus: {dataLoggingStatus?.CurrentStatus} ComboxDataLoggingStatus: {comboxStatus?.IsDataLoggingInProgress}", null);
                        // A Cancel that arrives while the client calls are awaited must not let
                        // this loop overwrite Status after a newer loop or a log read has taken
                        // over.
                        if (!weakSource.IsCancellationRequested)
                        {
                            this.HandleNewStatus(dataLoggingStatus, comboxStatus);
                        }
                        Melneto.Honeywell.ServiceTool.Logger.Logger.Log_Action(this, $"Ending cycle: {count}", null);
                        count++;
                        // Task.Delay throws TaskCanceledException when the token is cancelled,
                        // which ends the loop through the first catch below.
                        await System.Threading.Tasks.Task.Delay(PeriodicalReadinterval, weakSource.Token);
                    }
                }, weakSource.Token);
            }
            catch (TaskCanceledException)
            {
                Logger.Logger.Log_Action(this, "StartPeriodicalUpdate CANCELED", null);
            }
            catch (Exception e)
            {
                Logger.Logger.Log_Exception(e);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so PropertyChanged and OtherDataLoggingDetected are raised
        /// from there. Any combination not matched below leaves Status unchanged, e.g. combox not
        /// logging while the device status says Logging.
        /// </summary>
        private void HandleNewStatus(Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects.DataLoggingStatus dataLoggingStatus, ComboxStatus comboxStatus)
        {
            // Missing data or an operation in progress both count as Busy, which blocks Start,
            // Pause and ForceStop until a later cycle settles.
            if (comboxStatus == null || dataLoggingStatus == null || dataLoggingStatus.CurrentStatus == DataLoggingOperationStatus.InProgress)
            {
                this.Status = DataLoggingStatus.Busy;
                return;
            }
            if (!comboxStatus.IsDataLoggingInProgress && dataLoggingStatus.CurrentStatus == DataLoggingOperationStatus.Idle)
            {
                this.Status = DataLoggingStatus.Idle;
                return;
            }
            if (comboxStatus.IsDataLoggingInProgress && dataLoggingStatus.CurrentStatus == DataLoggingOperationStatus.Logging)
            {
                // Logging that was started with a different DatabaseVersion belongs to another
                // session: UsedMemory is not taken from it and Status becomes InvalidLoggingId.
                if (dataLoggingStatus.DataLoggingParameters.DatabaseVersion == this._dataLoggingParameters.DatabaseVersion)
                {
                    this.Status = DataLoggingStatus.Logging;
                    this.UsedMemory = dataLoggingStatus.UsedMemory;
                    return;
                }
                // Raises the event only on the transition into InvalidLoggingId, not on every
                // one-second cycle that sees the same foreign log.
                if (this.Status != DataLoggingStatus.InvalidLoggingId)
                {
                    this.OtherDataLoggingDetected?.Invoke(this, EventArgs.Empty);
                }
                this.Status = DataLoggingStatus.InvalidLoggingId;
                return;
            }
            if (comboxStatus.IsDataLoggingInProgress && dataLoggingStatus.CurrentStatus == DataLoggingOperationStatus.Paused)
            {
                this.Status = DataLoggingStatus.Paused;
            }
        }

        /// <summary>
        /// Requires Idle, which only the polling loop sets, so InitWithDLParameters must have run
        /// and at least one cycle must have finished. The previous CSV for the report is deleted
        /// before logging starts.
        /// </summary>
        public async Task Start(IEnumerable<ComboxRecipe> loggedRecipes, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (this.Status != DataLoggingStatus.Idle)
            {
                throw new UIException($"Cant start {this.Status}");
            }
            this.DeleteCurrentLogFile();
            // The client's own periodic connection check is paused during the start command and
            // restarted in finally, even when the start fails or is cancelled.
            this._client.StopPeriodicalConnectionCheck();
            try
            {
                ControlLoggingStatus? controlLoggingStatus = await this._client.StartDataLogging(loggedRecipes, this._dataLoggingParameters, cancellationToken);
                Melneto.Honeywell.ServiceTool.Logger.Logger.Log_Action(this, "StartLogging status: " + controlLoggingStatus, null);
                // Returns after Status reaches Logging or after 30 checks, whichever comes first;
                // running out of checks raises no error, so callers must read Status to learn the
                // outcome.
                await this.CheckDataLoggingIsRunning(cancellationToken);
            }
            finally
            {
                this._client.StartPeriodicalConnectionCheck();
            }
        }

        /// <summary>
        /// Only observes Status as updated by the polling loop and sends no command. Cancellation
        /// ends the wait through TaskCanceledException from Task.Delay.
        /// </summary>
        private async Task CheckDataLoggingIsRunning(CancellationToken cancellationToken)
        {
            int localCount = 0;
            while (localCount < StatusChecksCountAfterStart && !cancellationToken.IsCancellationRequested)
            {
                await System.Threading.Tasks.Task.Delay(1000, cancellationToken);
                if (this.Status == DataLoggingStatus.Logging)
                {
                    break;
                }
                localCount++;
            }
        }

        /// <summary>
        /// Runs three steps in order: pause so the log stops growing, copy it to the local CSV,
        /// then stop. ReadLogToLocalFile restarts the poll loop in its finally, so ForceStop can
        /// see Status reach Idle.
        /// </summary>
        public async Task PauseAndReadLog(IList<DataLoggingSelectedParameter> currentParameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (this.Status != DataLoggingStatus.Logging)
            {
                throw new UIException($"Cant stop {this.Status}");
            }
            await this.Pause(cancellationToken);
            await this.ReadLogToLocalFile(currentParameters, cancellationToken);
            await this.ForceStop(cancellationToken);
        }

        public async Task Pause(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (this.Status != DataLoggingStatus.Logging)
            {
                throw new UIException($"Cant stop {this.Status}");
            }
            Melneto.Honeywell.ServiceTool.Logger.Logger.Log_Action(this, "ForceStop status: " + await this._client.PauseDataLogging(this._dataLoggingParameters, cancellationToken), null);
            // Waits up to 10 seconds for the polling loop to report Paused; a timeout ends
            // silently.
            for (int localCount = 0; localCount < StatusChecksCountAfterStop && !cancellationToken.IsCancellationRequested; localCount++)
            {
                await System.Threading.Tasks.Task.Delay(1000, cancellationToken);
                if (this.Status == DataLoggingStatus.Paused)
                {
                    break;
                }
            }
        }

        public async Task ForceStop(CancellationToken cancellationToken = default(CancellationToken))
        {
            // InvalidLoggingId is accepted so that a log started by another session can also be
            // stopped.
            if (this.Status != DataLoggingStatus.Logging && this.Status != DataLoggingStatus.Paused && this.Status != DataLoggingStatus.InvalidLoggingId)
            {
                throw new UIException($"Cant stop {this.Status}");
            }
            Melneto.Honeywell.ServiceTool.Logger.Logger.Log_Action(this, "ForceStop status: " + await this._client.StopDataLogging(this._dataLoggingParameters, cancellationToken), null);
            // Waits up to 10 seconds for the loop to report Idle; as with Pause, a timeout is not
            // reported.
            for (int localCount = 0; localCount < StatusChecksCountAfterStop && !cancellationToken.IsCancellationRequested; localCount++)
            {
                await System.Threading.Tasks.Task.Delay(1000, cancellationToken);
                if (this.Status == DataLoggingStatus.Idle)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Refuses to run while a read is already in progress or while Status still has the enum's
        /// default value. The poll loop and the client's connection check are stopped during the
        /// download, and every failure, cancellation included, reaches the caller as UIException.
        /// </summary>
        public async Task ReadLogToLocalFile(IList<DataLoggingSelectedParameter> currentParameters, CancellationToken token)
        {
            if (this.Status == default(DataLoggingStatus) || this.DataLoggingReadInProgress)
            {
                throw new InvalidOperationException($"Cannot read log when Combox in status \"{this.Status}\" or log reading is still running.");
            }
            this.DataLoggingReadInProgress = true;
            this.DataLoggingReadProgress = 0;
            try
            {
                this._client.StopPeriodicalConnectionCheck();
                this.Cancel();
                string logFilePath = this._fileSystemService.GetPath(SystemFolderType.Attachments, string.Format(DataLoggingLogFilePath, this._context2.ReportId));
                // The output stream is opened before the device stream, so the local file is
                // created even when the device returns no stream.
                using (Stream fileOutStream = this._fileSystemService.OpenWriteStream(logFilePath))
                {
                    using (StreamWriter logFileWriter = new StreamWriter(fileOutStream, System.Text.Encoding.UTF8))
                    {
                        using (Stream csvLogStream = await this._client.ReadDataLoggingLogAsStream(token))
                        {
                            // A null stream leaves the local file without header or data, but
                            // LogFileForCurrentReport is still set to it below.
                            if (csvLogStream != null)
                            {
                                using (StreamReader csvLogReader = new StreamReader(csvLogStream))
                                {
                                    // Filled by ReadLogHeaders with column index to Parameter and
                                    // then used by ReadLogData, so the headers must be read first.
                                    Dictionary<int, Parameter> columnsParameters = new Dictionary<int, Parameter>();
                                    await this.ReadLogHeaders(csvLogReader, logFileWriter, columnsParameters, currentParameters);
                                    await this.ReadLogData(csvLogReader, logFileWriter, columnsParameters, csvLogStream);
                                }
                            }
                        }
                    }
                }
                // Uses UtcNow, matching the UTC modified time that InitWithDLParameters reads for
                // an existing file.
                this.LogFileForCurrentReport = new LogFileInfo
                {
                    Path = logFilePath,
                    DataCreated = DateTime.UtcNow,
                    Size = this._fileSystemService.GetFileSize(logFilePath)
                };
            }
            catch (Exception ex)
            {
                throw new UIException("Read data log error", ex);
            }
            finally
            {
                this._client.StartPeriodicalConnectionCheck();
                // The poll loop is not restarted after cancellation; in every other case, errors
                // included, it resumes.
                if (!token.IsCancellationRequested)
                {
                    this.StartPeriodicalUpdate();
                }
                this.DataLoggingReadInProgress = false;
                this.DataLoggingReadProgress = 0;
            }
        }

        /// <summary>
        /// Cancels the current token source, which ends the loop that captured it, and installs a
        /// new one so the next StartPeriodicalUpdate can run.
        /// </summary>
        public void Cancel()
        {
            this._cancellationTokenSource?.Cancel();
            this._cancellationTokenSource = new CancellationTokenSource();
            this._periodicalUpdateIsRunning = false;
        }

        /// <summary>
        /// Reads one header line, removes spaces and newline characters and splits it on commas.
        /// Column 0 is replaced by the localized date title. Each other column is a recipe id: when
        /// a Parameter is found, its localized name and unit are written and its index is recorded;
        /// otherwise the raw id is written, e.g. "t, 12, 34" is split into t, 12 and 34.
        /// </summary>
        private async Task ReadLogHeaders(StreamReader csvLogReader, StreamWriter logFileWriter, Dictionary<int, Parameter> columnsParameters, IList<DataLoggingSelectedParameter> currentParameters)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                List<string> headerColumns = (from x in csvLogReader.ReadLine().Replace("\n", "").Replace(" ", "")
                    .Split(',')
                                              select x).ToList();
                logFileWriter.Write(LocalizedStrings.GetString("DataLoggingFileDateTitle"));
                for (int i = 1; i < headerColumns.Count; i++)
                {
                    string headerColumn = headerColumns[i];
                    ComRecipe comRecipe = this._domainStorage.ServiceReports.GetComRecipeById(headerColumn);
                    Parameter parameter = null;
                    string parameterLocalizedStringKey = string.Empty;
                    if (comRecipe != null)
                    {
                        parameterLocalizedStringKey = this.GetHeaderLocalizedStringKey(currentParameters, comRecipe, out parameter);
                    }
                    if (parameter != null)
                    {
                        logFileWriter.Write("," + this._localizationService.GetLocalizedString(parameterLocalizedStringKey));
                        ComboxValueTypeUnit unit = this._comboxRepiceParser.GetUnit(comRecipe.ToComboxRecipe());
                        // A unit suffix is written only for typed values, e.g. a column header
                        // followed by " (°C)" when the unit string resolves to that.
                        if (unit != ComboxValueTypeUnit.None)
                        {
                            logFileWriter.Write(" (" + LocalizedStrings.GetString("Unit_" + unit) + ")");
                        }
                        columnsParameters.Add(i, parameter);
                    }
                    else
                    {
                        logFileWriter.Write("," + headerColumn);
                    }
                }
                logFileWriter.WriteLine();
            });
        }

        /// <summary>
        /// The first column is parsed as hexadecimal seconds, e.g. "3C" gives 60, converted to
        /// local time and written through the localized composite format. Text that is not hex is
        /// written as "-".
        /// </summary>
        private void ReadLogDateColumn(List<string> dataColumns, StreamWriter logFileWriter, string dateFormat)
        {
            if (long.TryParse(dataColumns.First(), NumberStyles.HexNumber, null, out var unixSeconds))
            {
                logFileWriter.Write(dateFormat, unixSeconds.DateTimeFromUnitTimestamp().ToLocalTime());
            }
            else
            {
                logFileWriter.Write("-");
            }
        }

        /// <summary>
        /// Writes each non-blank row as date, then one cell per column, with the same space and
        /// newline stripping as the header. Rows with more columns than the header get raw values,
        /// because their indexes are not in columnsParameters.
        /// </summary>
        private async Task ReadLogData(StreamReader csvLogReader, StreamWriter logFileWriter, Dictionary<int, Parameter> columnsParameters, Stream csvLogStream)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                string dateFormat = LocalizedStrings.GetString("DataLoggingFileDateFormat");
                Parameter parameter;
                int progress = 0;
                for (string csvLine = csvLogReader.ReadLine(); csvLine != null; csvLine = csvLogReader.ReadLine())
                {
                    if (!string.IsNullOrWhiteSpace(csvLine))
                    {
                        List<string> dataColumns = (from x in csvLine.Replace("\n", "").Replace(" ", "")
                            .Split(',')
                                                    select x).ToList();
                        this.ReadLogDateColumn(dataColumns, logFileWriter, dateFormat);
                        for (int i = 1; i < dataColumns.Count; i++)
                        {
                            logFileWriter.Write(",");
                            if (!columnsParameters.TryGetValue(i, out parameter))
                            {
                                parameter = null;
                            }
                            this.ReadLogColumn(dataColumns[i], parameter, logFileWriter);
                        }
                        logFileWriter.WriteLine();
                        // Progress comes from the position of the raw device stream, e.g. 512 of
                        // 2048 bytes gives 25. StreamReader reads ahead in blocks, so the value
                        // moves in jumps and the event fires only when the integer percentage
                        // changes.
                        progress = (int)(csvLogStream.Position * 100 / csvLogStream.Length);
                        if (progress != this.DataLoggingReadProgress)
                        {
                            this.DataLoggingReadProgress = progress;
                            this.OnProgressChanged(this.DataLoggingReadProgress);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// A cell must parse as a hexadecimal int or it is written as "-". With a recipe, the hex
        /// text is converted to a real value, and an enum parameter with a matching choice writes
        /// the localized choice name instead. Without a recipe, the hex text is copied.
        /// </summary>
        private void ReadLogColumn(string dataColumn, Parameter columnParameter, StreamWriter logFileWriter)
        {
            if (!string.IsNullOrEmpty(dataColumn) && int.TryParse(dataColumn, NumberStyles.HexNumber, null, out _))
            {
                if (columnParameter?.ComRecipe != null)
                {
                    var realValue = this._comboxRepiceParser.GetRealValue(columnParameter.ComRecipe.ToComboxRecipe(), dataColumn);
                    // Commas from the current culture's decimal separator are turned into dots, so
                    // a value like 21,5 cannot add an extra CSV column.
                    string toWrite = realValue.ToString().Replace(",", ".");
                    if (columnParameter.ParameterValueEnum != null)
                    {
                        string choiceNameKey = columnParameter.ParameterValueEnum?.ParameterValueEnumChoices?.SingleOrDefault((x) => x.Value.Equals(realValue))?.NameLocalizedStringKey;
                        if (choiceNameKey != null)
                        {
                            logFileWriter.Write(this._localizationService.GetLocalizedString(choiceNameKey));
                        }
                        else
                        {
                            logFileWriter.Write(toWrite);
                        }
                    }
                    else
                    {
                        logFileWriter.Write(toWrite);
                    }
                }
                else
                {
                    logFileWriter.Write(dataColumn.Replace(",", "."));
                }
            }
            else
            {
                logFileWriter.Write("-");
            }
        }

        /// <summary>
        /// Prefers the user's selected parameter with the same RcpId and takes its header key from
        /// the JSON in Action.Data. Otherwise it falls back to the parameter stored for the recipe
        /// Key and its name key. A null parameter out tells ReadLogHeaders to write the raw column
        /// id.
        /// </summary>
        private string GetHeaderLocalizedStringKey(IList<DataLoggingSelectedParameter> currentParameters, ComRecipe comRecipe, out Parameter parameter)
        {
            // An empty but non-null list is rejected here; a null list passes this check.
            if (currentParameters != null && currentParameters.Count <= 0)
            {
                throw new ArgumentNullException(nameof(currentParameters));
            }
            if (comRecipe == null)
            {
                throw new ArgumentNullException(nameof(comRecipe));
            }
            DataLoggingSelectedParameter param = currentParameters.FirstOrDefault((x) => x.Parameter.ComRecipe.RcpId == comRecipe.RcpId);
            string headerLocalizedStringKey = string.Empty;
            if (param != null)
            {
                parameter = param.Parameter;
                headerLocalizedStringKey = JsonConvert.DeserializeObject<GroupData>(param.Action.Data).LocalizedStringKey;
            }
            else
            {
                parameter = this._domainStorage.ServiceReports.GetParameterByRecipeKey(comRecipe.Key);
                headerLocalizedStringKey = parameter?.NameLocalizedStringKey;
            }
            return headerLocalizedStringKey;
        }

        private void OnProgressChanged(int progress)
        {
            this.ProgressChanged?.Invoke(this, progress);
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            this.PropertyChanged?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Target type for JsonConvert when reading Action.Data; LocalizedStringKey supplies the
        /// header text.
        /// </summary>
        private class GroupData
        {
            public int[] ActionIds { get; set; }

            public string LocalizedStringKey { get; set; }
        }
    }
}
