/*
 * Fills and keeps refreshing two observable collections of error cells: current errors read with
 * one recipe, and a history list built from a set of recipe pairs. Initialize stores its inputs,
 * cancels any earlier run and starts a pass that reads current errors, requests every history
 * entry, then fetches each requested entry and merges it into HistoryCells, reporting progress to
 * an optional listener. If the pass finishes without cancellation, two background loops re-read
 * current errors and history about every second. Both loops stop when the shared
 * CancellationTokenSource is cancelled, by Cancel or by the next initialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Melneto.Honeywell.ServiceTool.Localization;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Helpers;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.ExternalServices;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Extensions;
using Melneto.Honeywell.ServiceTool.ViewModels.Collections;
using Melneto.Honeywell.ServiceTool.ViewModels.Models;
using Melneto.Honeywell.ServiceTool.ViewModels.Models.RuntimeErrorCells;
using Melneto.Honeywell.ServiceTool.ViewModels.NavigationRequests;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
    public class RuntimeErrorService : IRuntimeErrorService, INotifyPropertyChanged
    {
        /// <summary>
        /// With a size of 1, Skip(i).Take(BatchSize) yields exactly one recipe per loop step. A
        /// larger size would make batches overlap, because i still advances by one.
        /// </summary>
        private const int BatchSize = 1;
        List<HistoryErrorRecipePair>  _historyRecipes;
        private ComRecipe _actualErrorReadRecipe = null;
        /// <summary>
        /// Replaced on every initialization. Each background loop captures the instance current at
        /// its start, so cancelling that instance stops the loop even after the field has moved on.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private bool _initializationInProgress;
        /// <summary>
        /// Serialises history merges between the initial pass and the history loop, so two callers
        /// cannot both miss the same recipe and add duplicate cells.
        /// </summary>
        private readonly object _historyCellsLock = new object();
        ErrorCellTypes errorCellType;
        private readonly IRuntimeErrorOperationFactory _runtimeErrorOperationFactory;
        /// <summary>
        /// The wait comes after each cycle completes, so the real period is this delay plus the
        /// time the reads take.
        /// </summary>
        readonly TimeSpan _periodicalReadInterval = TimeSpan.FromMilliseconds(1000);
        OperationContextRequestBy2 _context2 = null;

        public  ObservableTitledCollection<BaseCellModel> HistoryCells { get;  }
        public  ObservableTitledCollection<BaseCellModel> ActualErrorCells { get;  }

        public RuntimeErrorService(IRuntimeErrorOperationFactory runtimeErrorOperationFactory)
        {
            _runtimeErrorOperationFactory = runtimeErrorOperationFactory;
            HistoryCells = new ObservableTitledCollection<BaseCellModel>();
            HistoryCells.Title = LocalizedStrings.GetString("ErrorHistoryTitle");
            ActualErrorCells = new ObservableTitledCollection<BaseCellModel>();
        }

        public event EventHandler CellsRefreshed;
        /// <summary>
        /// The setter raises PropertyChanged only when the value actually changes.
        /// </summary>
        public bool InitializationInProgress
        {
            get => _initializationInProgress;
            set
            {
                if (_initializationInProgress == value)
                {
                    return;
                }

                _initializationInProgress = value;
                NotifyPropertyChanged();
            }
        }

        public List<HistoryErrorRecipePair> HistoryRecipes
        {
            get => _historyRecipes;
            private set
            {
                // List<T> does not override Equals, so this is a reference check: assigning the
                // same list instance is ignored, while a different list with equal items still
                // notifies.
                if (Equals(_historyRecipes, value))
                {
                    return;
                }

                _historyRecipes = value;
                NotifyPropertyChanged();
            }
        }

        public async Task Initialize(List<HistoryErrorRecipePair> historyRecipes, OperationContextRequestBy2 context, ErrorCellTypes errorCellType = ErrorCellTypes.Default)
        {
            // Passes null for both the current-error recipe and the progress listener.
            await Initialize(null, historyRecipes, context, null, errorCellType);
        }

        public async Task Initialize(ComRecipe actualErrorReadRecipe, List<HistoryErrorRecipePair> historyRecipes, OperationContextRequestBy2 context, IProgressBatchListener listener, ErrorCellTypes errorCellType = ErrorCellTypes.Default)
        {
            if (historyRecipes == null)
            {
                throw new ArgumentNullException();
            }

            // The fields are overwritten before the in-progress check below, so a call that
            // returns early still changes the values that running code reads next.
            _actualErrorReadRecipe = actualErrorReadRecipe;
            HistoryRecipes = historyRecipes;
            _context2 = context;
            this.errorCellType = errorCellType;
            await InternalInicialization(listener);
        }

        private async Task InternalInicialization(IProgressBatchListener listener)
        {
            // A pass that is already running is not restarted; the call returns at once.
            if (InitializationInProgress)
            {
                return;
            }

            // Cancels the previous token and creates a fresh source, which the next line reads.
            await StopCurrentActivity();

            InitializationInProgress = true;
            var token = _cancellationTokenSource.Token;
            try
            {

            // One progress step for the current-error read plus one per history recipe. For
            // example, 3 recipes give a total of 4, and progress goes 0, 1, 2, 3, 4.
            var listenerMaxCount = HistoryRecipes.Count + 1;
            UpdateListener(0, listenerMaxCount, listener);
            await _runtimeErrorOperationFactory.GetActualErrorsReadOperation(ActualErrorCells, _actualErrorReadRecipe, _context2, token).Action;
            UpdateListener(1 ,listenerMaxCount, listener);

            for (int i = 0; i < HistoryRecipes.Count; i++)
            {
                Logger.Logger.Log_Action(this, $"i: {i}");
                // The first loop only issues a request for each history entry and waits for it.
                // The results are gathered by the second loop below.
                var operations = (HistoryRecipes.Skip(i).Take(BatchSize)).Select(x => _runtimeErrorOperationFactory.RequestErrorHistoryReadOperation(x, _context2, token, errorCellType)).ToList();
                Logger.Logger.Log_Action(this, $"i: {i}, requested operations: {operations.Count}");
                
                await Task.WhenAll(operations
                        .Select(x => x.Action)
                    );
                Logger.Logger.Log_Action(this, $"i: {i}, DONE");
                }

            for (int i = 0; i < HistoryRecipes.Count; i++)
            {
                Logger.Logger.Log_Action(this, $"i: {i}");
                var operations = (HistoryRecipes.Skip(i).Take(BatchSize)).Select(x => _runtimeErrorOperationFactory.GetRequestedErrorHistoryReadOperation(x, _context2, token, errorCellType)).ToList();
                Logger.Logger.Log_Action(this, $"i: {i}, operations: {operations.Count}");

                // Progress advances only in this fetch loop. The value is i + 2 because step 1 was
                // spent on current errors, so the last recipe reaches the total exactly.
                RuntimeErrorHistoryItemCellModel[] cells = await Task.WhenAll(operations.Select(x => x.Action));
                UpdateListener(i + 2 ,listenerMaxCount, listener);

                // Cell lists that are null or empty are skipped, so no CellsRefreshed event fires
                // for them.
                if (cells != null && cells.Any())
                {
                    AddOrRefreshHistoryCells(cells);
                    OnCellsRefreshed();
                    Logger.Logger.Log_Action(this, $"i: {i}, DONE");
                }
            }

            // If cancellation happened during the pass, the caller gets OperationCanceledException
            // and neither background loop is started.
            token.ThrowIfCancellationRequested();
            StartPeriodicalActualErrorUpdate();
            StartErrorHistoryPeriodicalUpdate();
            }
            finally
            {
                // The flag is cleared only while this pass's source is still the current one.
                // After a newer initialization has replaced the source, that newer run owns the
                // flag.
                if (_cancellationTokenSource.Token == token)
                {
                    InitializationInProgress = false;
                }
            }
        }
        /// <summary>
        /// This method is async void, so the caller does not wait for it. Cancellation and any
        /// other exception end the loop and are only logged.
        /// </summary>
        private async void StartPeriodicalActualErrorUpdate()
        {
            int count = 0;
            var weakSource = _cancellationTokenSource;
            try
            {
                await Task.Run(async () =>
                {
                    // The loop checks the captured source rather than the field, so a newer
                    // initialization's source never keeps an old loop alive.
                    while (!weakSource.IsCancellationRequested)
                    {
                        Logger.Logger.Log_Action(this, $"Starting cycle: {count}");
                        await _runtimeErrorOperationFactory.GetActualErrorsReadOperation(ActualErrorCells, _actualErrorReadRecipe, _context2, weakSource.Token).Action;
                        OnCellsRefreshed();
                        Logger.Logger.Log_Action(this, $"Ending cycle: {count}");
                        count++;
                        // Cancelling during the delay throws OperationCanceledException, which
                        // ends the loop through the catch below.
                        await Task.Delay(_periodicalReadInterval, weakSource.Token);
                    }
                }, weakSource.Token);
            }
            catch (OperationCanceledException)
            {
                Logger.Logger.Log_Action(this, $"StartPeriodicalActualErrorUpdate CANCELED");
            }
            catch (Exception ex)
            {
                Logger.Logger.Log_Action(this, $"StartPeriodicalActualErrorUpdate FAILED: {ex}");
            }
        }

        private async void StartErrorHistoryPeriodicalUpdate()
        {
            int count = 0;
            var weakSource = _cancellationTokenSource;
            try
            {
                await Task.Run(async () =>
                {
                    while (!weakSource.IsCancellationRequested)
                    {
                        Logger.Logger.Log_Action(this, $"Starting EH cycle: {count}");
                        // HistoryRecipes is read again on every cycle, so a list assigned by a
                        // later Initialize call is picked up here.
                        for (int i = 0; i < HistoryRecipes.Count; i++)
                        {
                            // Each recipe is read with a single-step operation here, unlike the
                            // request-then-fetch pair used during initialization.
                            var operations = (HistoryRecipes.Skip(i).Take(BatchSize)).Select(x => _runtimeErrorOperationFactory.GetErrorHistoryReadOperation(x, _context2, weakSource.Token, errorCellType)).ToList();
                            Logger.Logger.Log_Action(this, $"EH i: {i}, operations: {operations.Count}");

                            RuntimeErrorHistoryItemCellModel[] cells = await Task.WhenAll(operations.Select(x => x.Action));
                            // Stops before merging results that arrived after cancellation.
                            weakSource.Token.ThrowIfCancellationRequested();

                            if (cells != null && cells.Any())
                            {
                                AddOrRefreshHistoryCells(cells);
                            }
                            
                        }

                        Logger.Logger.Log_Action(this, $"EH Ending cycle: {count}");
                        count++;
                        // Unlike the current-error loop, this loop does not raise CellsRefreshed
                        // after a cycle.
                        await Task.Delay(_periodicalReadInterval, weakSource.Token);
                    }
                }, weakSource.Token);
            }
            catch (OperationCanceledException)
            {
                Logger.Logger.Log_Action(this, $"EH StartPeriodicalActualErrorUpdate CANCELED");
            }
            catch (Exception ex)
            {
                Logger.Logger.Log_Action(this, $"EH StartPeriodicalActualErrorUpdate FAILED: {ex}");
            }
        }

        private void AddOrRefreshHistoryCells(RuntimeErrorHistoryItemCellModel[] cells)
        {
            lock (_historyCellsLock)
            {
            foreach (RuntimeErrorHistoryItemCellModel model in cells)
            {
                if (model != null)
                {
                    // SingleOrDefault throws if two cells match the same recipe. The
                    // add-only-when-missing rule below, taken under the lock, keeps it to one cell
                    // per recipe.
                    BaseCellModel receivedCell = HistoryCells.Items.SingleOrDefault(x => x is RuntimeErrorHistoryItemCellModel && HistoryErrorRecipePairExtensions.Equals(((RuntimeErrorHistoryItemCellModel) x).Recipe, model.Recipe));
                    
                    if (receivedCell != null)
                    {
                        // An existing cell keeps its place in the list and only receives the new
                        // error data.
                        Logger.Logger.Log_Action(this, "EH Refreshed cell with error rcpId: " + model.Recipe.ErrorRecipe.RcpId);
                        ((RuntimeErrorHistoryItemCellModel)receivedCell).RefreshWithError(model.ErrorData);
                    }
                    else
                    {
                        Logger.Logger.Log_Action(this, "EH Added cell with error rcpId: " + model.Recipe.ErrorRecipe.RcpId);
                        // New cells are appended in the order their recipes are processed.
                        HistoryCells.Items.Add(model);
                    }
                }
            }
            }
        }

        public void Cancel()
        {
            // Stops the background loops and any running pass that uses the current token.
            _cancellationTokenSource.Cancel();
            InitializationInProgress = false;
        }

        private async Task StopCurrentActivity()
        {
            // Cancel runs token callbacks synchronously, so it is moved onto the thread pool to
            // keep them off the caller's thread.
            await Task.Run(() =>
            {
                _cancellationTokenSource?.Cancel();
            });
            InitializationInProgress = false;
            _cancellationTokenSource = new CancellationTokenSource();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnCellsRefreshed()
        {
            CellsRefreshed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Without a listener, progress is not reported at all.
        /// </summary>
        private void UpdateListener(int progress, int count, IProgressBatchListener listener)
        {
            if (listener == null)
            {
                return;
            }

            listener.Progress = progress;
            listener.TotalCount = count;
        }
    
    }
}
