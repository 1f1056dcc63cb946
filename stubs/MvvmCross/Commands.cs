// Stand-in for MvvmCross's commands (MvvmCross is not served): ICommand implementations that run their delegates.
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void Execute();
    }

    public interface IMvxCommand<in T> : ICommand
    {
        void Execute(T parameter);
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public interface IMvxAsyncCommand<in T> : IMvxCommand<T>
    {
        Task ExecuteAsync(T parameter);
    }

    public class MvxCommand : IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// CanExecuteChanged is declared but never raised by any command in this stub, unlike
        /// MvvmCross, whose commands raise it through RaiseCanExecuteChanged, so a bound control is
        /// not told when CanExecute would give another answer.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute?.Invoke() ?? true;

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _execute();
            }
        }

        public void Execute() => Execute(null);
    }

    public class MvxCommand<T> : IMvxCommand<T>
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute?.Invoke((T)parameter) ?? true;

        public void Execute(object parameter) => Execute((T)parameter);

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
            {
                _execute(parameter);
            }
        }
    }

    /// <summary>Runs an asynchronous delegate; unless concurrent runs are allowed, an execution is ignored while one runs.</summary>
    public abstract class MvxAsyncCommandBase
    {
        private readonly bool _allowConcurrentExecutions;
        private int _running;

        protected MvxAsyncCommandBase(bool allowConcurrentExecutions)
        {
            _allowConcurrentExecutions = allowConcurrentExecutions;
        }

        public event EventHandler CanExecuteChanged;

        protected bool IsIdle => _allowConcurrentExecutions || _running == 0;

        protected async Task Run(Func<Task> execution)
        {
            Interlocked.Increment(ref _running);
            try
            {
                await execution();
            }
            finally
            {
                Interlocked.Decrement(ref _running);
            }
        }
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => IsIdle && (_canExecute?.Invoke() ?? true);

        public Task ExecuteAsync(object parameter = null) => CanExecute(parameter) ? Run(_execute) : Task.CompletedTask;

        public void Execute(object parameter) => _ = ExecuteAsync(parameter);

        public void Execute() => Execute(null);
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => IsIdle && (_canExecute?.Invoke((T)parameter) ?? true);

        public Task ExecuteAsync(T parameter) => CanExecute(parameter) ? Run(() => _execute(parameter)) : Task.CompletedTask;

        public void Execute(object parameter) => Execute((T)parameter);

        public void Execute(T parameter) => _ = ExecuteAsync(parameter);
    }
}
