/*
 * Contracts for downloading logged data: progress is reported through one event and the final
 * LoggedDataResult through another, while StopDataLogging returns the same kind of result to an
 * awaiting caller.
 */
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts
{
    public class ComboxLoggedDataDownloaderProgressChangedEventArgs : EventArgs
    {
        public int Progress { get; set; }
    }

    public class ComboxLoggedDataDownloaderFinishedEventArgs : EventArgs
    {
        public LoggedDataResult Result { get; set; }
    }

    public interface IComboxLoggedDataDownloader
    {
        event EventHandler<ComboxLoggedDataDownloaderProgressChangedEventArgs> ProgressChanged;
        event EventHandler<ComboxLoggedDataDownloaderFinishedEventArgs> Finished;

        Task<LoggedDataResult> StopDataLogging(CancellationToken token = default);

    }

    public class LoggedDataResult
    {
        /// <summary>
        /// Success and LoggedValues are independent settable properties, so nothing here ties a
        /// false Success to a null or empty list.
        /// </summary>
        public bool Success { get; set; }
        public IList<LoggedComboxValue> LoggedValues { get; set; }
    }
}
