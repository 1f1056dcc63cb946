/*
 * Keeps a set of parameter input cells in step with a connected device. Initialization gathers the
 * input cells of a section, registers one operation per cell, reads each one, and then starts a
 * background loop that re-reads every cell about once a second. Resetting writes stored parameter
 * values back to the cells, after an optional password unlock. All these paths share one
 * cancellation source, and the cell list is shared between initialization and the loop.
 * StopCurrentActivity runs before each new initialization or reset, so that earlier work stops
 * before new work begins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.ComboxClient.Contracts;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.ActionCells;
using Melneto.Honeywell.ServiceTool.ViewModels.ViewModels.Base;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
    public class ParametersSetupService : IParametersSetupService
    {
        /// <summary>
        /// Each read loop below advances by one and takes ReadBatchSize cells from that index, so
        /// each cell is handled exactly once only while this stays 1.
        /// </summary>
        private const int ReadBatchSize  = 1;
        /// <summary>
        /// The most cell writes ResetAllCellsFromParameters lets run at once, enforced by its
        /// semaphore.
        /// </summary>
        private const int WriteBatchSize = 8;

        private IComboxConnectionWatcher        _connectionWatcher;
        /// <summary>
        /// Replaced by StopCurrentActivity after every cancel. The periodic loop keeps its own
        /// reference so that it sees the cancellation of the source it started with.
        /// </summary>
        private CancellationTokenSource         _cancellationTokenSource;
        /// <summary>
        /// Filled by InternalInicialization and re-read on every periodic cycle, so a later
        /// initialization changes what the running loop reads.
        /// </summary>
        private List<ActionInputParameterCellModel> _cells;
        private bool                            _initializeInProgress;

        private readonly IComboxClient                  _comboxClient;
        private readonly IParameterSetupOperationFactory _parameterSetupOperationFactory;
        private readonly TimeSpan _periodicalReadInterval = TimeSpan.FromMilliseconds(1000);

        public bool InitializationInProgress => _initializeInProgress;

        public ParametersSetupService(
                IComboxClient comboxClient,
                IParameterSetupOperationFactory parameterSetupOperationFactory) {
            _comboxClient                  = comboxClient;
            _parameterSetupOperationFactory = parameterSetupOperationFactory;
            _cancellationTokenSource       = new CancellationTokenSource();
        }

        // ── InitializeWithSectionWithoutUpdate ────────────────────────────

        public async Task InitializeWithSectionWithoutUpdate(CellsViewModelBase section) {
            try {
                // An ArgumentNullException for a missing section, or a cancellation, is logged
                // here and not passed to the caller. The in-progress flag is cleared either way.
                await InternalInicialization(section);
            } catch (TaskCanceledException) {
                Logger.Logger.Log_Action(this, "InternalInicialization CANCELED");
                _initializeInProgress = false;
            } catch (Exception e) {
                Logger.Logger.Log_Exception(e);
                _initializeInProgress = false;
            }
        }

        // ── InitializeWithSection ─────────────────────────────────────────

        public async Task InitializeWithSection(
                CellsViewModelBase  section,
                IProgressBatchListener listener = null) {
            try {
                await InternalInicialization(section, listener);
                // Runs only if initialization returns normally. StartPeriodicalUpdate is async
                // void and returns at its first await, so this method does not wait for the loop.
                StartPeriodicalUpdate();
            } catch (TaskCanceledException) {
                Logger.Logger.Log_Action(this, "InternalInicialization CANCELED");
                _initializeInProgress = false;
            } catch (Exception e) {
                Logger.Logger.Log_Exception(e);
                _initializeInProgress = false;
            }
        }

        // ── InternalInicialization ────────────────────────────────────────

        private async Task InternalInicialization(
                CellsViewModelBase  section,
                IProgressBatchListener listener = null) {
            // A second call while one is running returns at once and does nothing.
            if (_initializeInProgress) return;
            if (section?.Cells == null) {
                _initializeInProgress = false;
                throw new ArgumentNullException();
            }

            // Cancelling first ends any periodic loop or earlier operations before _cells is
            // replaced.
            await StopCurrentActivity();
            _initializeInProgress = true;
            _cells = SelectCells(section);

            // An empty section leaves the new cancellation source unused and starts no reads.
            if (!_cells.Any()) { _initializeInProgress = false; return; }

            foreach (var cell in _cells) cell.IsLoaderVisible = true;
            UpdateListeners(listener, 0, _cells.Count);

            // Register an operation for each cell in batches of ReadBatchSize
            for (var i = 0; i < _cells.Count; i++) {
                Logger.Logger.Log_Action(this, $"i: {i}");

                // Registration finishes for every cell before the read phase below starts.
                var operations = _cells.Skip(i).Take(ReadBatchSize).Select(x => _parameterSetupOperationFactory.RegisterOperation(new ParameterOperationInitializer(x, _cancellationTokenSource.Token))).ToList();

                Logger.Logger.Log_Action(this, $"i: {i}, request operations: {operations.Count()}");
                await Task.WhenAll(operations.Select(x => x.Action));
                Logger.Logger.Log_Action(this, $"i: {i}, DONE");
            }

            // Read each registered cell in batches of ReadBatchSize
            for (var i = 0; i < _cells.Count; i++) {
                Logger.Logger.Log_Action(this, $"i: {i}");

                // The true flag is passed through to the factory as it stands. Its meaning is
                // defined there.
                var operations = _cells.Skip(i).Take(ReadBatchSize).Select(x =>
                        _parameterSetupOperationFactory.GetReadOperationRegistered(
                                new ParameterOperationInitializer(x, _cancellationTokenSource.Token), true)).ToList();

                Logger.Logger.Log_Action(this, $"i: {i}, operations: {operations.Count()}");
                await Task.WhenAll(operations.Select(x => x.Action));
                // Reports the loop index, not the count done. With 3 cells the listener gets 0 at
                // the start, then 0, 1 and 2 of 3.
                UpdateListeners(listener, i, _cells.Count);
                Logger.Logger.Log_Action(this, $"i: {i}, DONE");
            }

            _initializeInProgress = false;
        }

        // ── ResetAllCellsFromParameters ───────────────────────────────────

        public async Task ResetAllCellsFromParameters(
                IEnumerable<CellsViewModelBase> sections,
                IEnumerable<IParameter>         parameters,
                IProgressBatchListener          listener = null) {
            // When disconnected, nothing is stopped and the listener is never updated.
            if (!_comboxClient.ConnectionStatus.IsComboxConnected) return;
            await StopCurrentActivity();

            var allCells = new List<ActionInputParameterCellModel>();
            foreach (var section in sections)
                allCells.AddRange(SelectCells(section));

            UpdateListeners(listener, 0, allCells.Count);
            Logger.Logger.Log_Action(this, $"Total count of cells to reset: {allCells.Count}");

            // Unlock with the password of the highest-level cell
            await Task.WhenAll(allCells
                    .OrderByDescending(x => x.PasswordLevel)
                    .Take(ReadBatchSize)
                    .Where(x => x.PasswordParameter != null)
                    .Select(x => _parameterSetupOperationFactory.GetWriteOperation(
                            x.PasswordParameter, x.PasswordValue,
                            _cancellationTokenSource.Token, false))
                    .ToList()
                    .Select(x => x.Action));

            // A cell's task waits here while eight are already writing. All tasks are started at
            // once.
            var semaphore = new SemaphoreSlim(WriteBatchSize);
            var tasks     = new List<Task>();
            var lockObject = new object();
            var done      = 0;

            for (var i = 0; i < allCells.Count; i++) {
                var cellIndex = i;
                var task = Task.Run(async () => {
                    await semaphore.WaitAsync();
                    try {
                        // Pairs the cell with the parameter whose id matches. A cell with no match
                        // is skipped. Two parameters with the same id make SingleOrDefault throw,
                        // and that exception comes out of the WhenAll below.
                        var toBeWritten = allCells
                                .Skip(cellIndex).Take(ReadBatchSize)
                                .ToDictionary(cell => cell, cell =>
                                        parameters.SingleOrDefault(p => p.ParameterId == cell.Parameter.Id))
                                .Where(x => x.Value != null)
                                .Select(x => _parameterSetupOperationFactory.GetWriteOperation(
                                        new ParameterOperationInitializer(x.Key, _cancellationTokenSource.Token),
                                        x.Value.Value, true))
                                .ToList();

                        await Task.WhenAll(toBeWritten.Select(x => x.Action));

                        // Tasks finish in any order, so done counts finished cells, not a position
                        // in the list.
                        lock (lockObject) { done++; }

                        // Listener updates go through the main-thread dispatcher, since this code
                        // runs on thread-pool threads. If no dispatcher is resolved, no progress
                        // is reported.
                        MvvmCross.Mvx.IoCProvider
                                .Resolve<MvvmCross.Base.IMvxMainThreadAsyncDispatcher>()
                                ?.ExecuteOnMainThreadAsync(() => UpdateListeners(listener, done, allCells.Count), true);
                    } finally {
                        semaphore.Release();
                    }
                });
                tasks.Add(task);
            }

            // Polling resumes only after every write task has finished.
            await Task.WhenAll(tasks);
            StartPeriodicalUpdate();
        }

        // ── UpdateListeners ───────────────────────────────────────────────

        private void UpdateListeners(
                IProgressBatchListener listener,
                int progress,
                int count) {
            // A null listener means progress is not reported.
            if (listener == null) return;
            listener.Progress   = progress;
            listener.TotalCount = count;
        }

        // ── SetWatcherForConnectionChecks ─────────────────────────────────

        public void SetWatcherForConnectionChecks(IComboxConnectionWatcher watcher) {
            _connectionWatcher = watcher;
        }

        // ── SetValueOnCell ────────────────────────────────────────────────

        public async Task SetValueOnCell(double value, ActionInputParameterCellModel cell) {
            // A visible loader marks a cell still being initialized, so user writes are ignored
            // until it has been read.
            if (cell.IsLoaderVisible) return;

            try {
                // A nonzero password level first writes the cell's password value, so that the
                // value write that follows is accepted.
                if (cell.PasswordLevel != 0) {
                    await _parameterSetupOperationFactory.GetWriteOperation(
                            cell.PasswordParameter, cell.PasswordValue,
                            _cancellationTokenSource.Token, false).Action;
                }

                await _parameterSetupOperationFactory.GetWriteOperation(
                        new ParameterOperationInitializer(cell, _cancellationTokenSource.Token),
                        value, true).Action;
            } catch (TaskCanceledException) {
                Logger.Logger.Log_Action(this, "SetValueOnCell CANCELED");
            }
        }

        // ── StartPeriodicalUpdate ─────────────────────────────────────────

        private bool loopRunning = false;

        /// <summary>
        /// A flag, not a lock, guards against a second loop. It is cleared only after the loop ends
        /// by cancellation or error.
        /// </summary>
        private async void StartPeriodicalUpdate() {
            if (loopRunning) {
                Logger.Logger.Log_Action(this, "Trying to start another loop when current still running - IGNORED");
                return;
            }
            loopRunning = true;

            var count     = 0;
            // Captured because StopCurrentActivity replaces the field. Checking the field instead
            // would never see the old source's cancellation.
            var weakSource = _cancellationTokenSource;
            try {
                await Task.Run(async () => {
                    while (!weakSource.IsCancellationRequested) {
                        Logger.Logger.Log_Action(this, $"Starting cycle: {count}");
                        // Each cycle reads every cell in sequence. The operations take the token
                        // from the current field, not from weakSource.
                        for (var i = 0; i < _cells.Count; i++) {
                            var operations = _cells.Skip(i).Take(ReadBatchSize)
                                    .Select(x => _parameterSetupOperationFactory.GetReadOperation(
                                            new ParameterOperationInitializer(x, _cancellationTokenSource.Token)))
                                    .ToList();
                            await Task.WhenAll(operations.Select(x => x.Action));
                        }
                        Logger.Logger.Log_Action(this, $"Ending cycle: {count}");
                        count++;
                        // A one-second pause between cycles. Cancelling during the delay throws
                        // TaskCanceledException, which ends the loop.
                        await Task.Delay(_periodicalReadInterval, weakSource.Token);
                    }
                }, weakSource.Token);
            } catch (TaskCanceledException) {
                Logger.Logger.Log_Action(this, "StartPeriodicalUpdate CANCELED");
            } catch (Exception e) {
                // Any other exception also ends polling. Only a later initialization or reset
                // starts it again.
                Logger.Logger.Log_Exception(e);
            }
            loopRunning = false;
        }

        // ── StopCurrentActivity ───────────────────────────────────────────

        private async Task StopCurrentActivity() {
            // The old source must be cancelled before it is replaced. Running loops and operations
            // hold its token and would otherwise never stop.
            await Task.Run(() => _cancellationTokenSource?.Cancel());
            _initializeInProgress   = false;
            _cancellationTokenSource = new CancellationTokenSource();
        }

        // ── Helpers ───────────────────────────────────────────────────────

        public List<ActionInputParameterCellModel> SelectCells(CellsViewModelBase section) {
            var retVal = new List<ActionInputParameterCellModel>();

            // The `is` test also accepts subclasses of the input cell type.
            var cells     = section.Cells.Where(x => x is ActionInputParameterCellModel);
            retVal.AddRange(cells.Cast<ActionInputParameterCellModel>());

            // Only cells whose type is exactly the expandable type are opened, and only one level
            // deep. Their input cells follow all the direct ones in the result.
            var dynamicCells = section.Cells
                    .Where(x => x.GetType() == typeof(ActionExpandableCellModel))
                    .Cast<ActionExpandableCellModel>()
                    .SelectMany(x => x.Cells)
                    .Where(x => x is ActionInputParameterCellModel)
                    .Cast<ActionInputParameterCellModel>();
            retVal.AddRange(dynamicCells);

            return retVal;
        }

        public void Cancel() {
            // Unlike StopCurrentActivity, this leaves the cancelled source in place. Operations
            // started before the next initialization or reset receive an already-cancelled token.
            _cancellationTokenSource?.Cancel();
            _initializeInProgress = false;
        }
    }
}
