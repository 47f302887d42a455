// Stand-in for MvvmCross 5's commands (MvvmCross.Core.ViewModels): MvxCommand, MvxAsyncCommand and their interfaces.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Platform.Core;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }

    public interface IMvxCommand<T> : IMvxCommand
    {
        void Execute(T parameter);

        bool CanExecute(T parameter);
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public interface IMvxAsyncCommand<T> : IMvxCommand<T>
    {
        Task ExecuteAsync(T parameter);
    }

    public abstract class MvxCommandBase
    {
        /// <summary>
        /// A plain event that holds its handlers strongly; MvvmCross instead keeps them through a
        /// command helper, which by default holds them weakly.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Raised on the main thread, where bindings listen.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            MvxMainThreadDispatcher.Instance.RequestMainThreadAction(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
        }

        protected static T Cast<T>(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }
    }

    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _execute();
            }
        }
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return CanExecute(Cast<T>(parameter));
        }

        public bool CanExecute(T parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            Execute(Cast<T>(parameter));
        }

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
            {
                _execute(parameter);
            }
        }
    }

    /// <summary>
    /// Unless concurrent runs are allowed, the command cannot execute while a run is going on.
    /// Execute starts a run and does not wait for it (an error in it goes to the trace);
    /// ExecuteAsync gives its task.
    /// </summary>
    public abstract class MvxAsyncCommandBase : MvxCommandBase
    {
        private readonly bool _allowConcurrentExecutions;
        private int _running;

        protected MvxAsyncCommandBase(bool allowConcurrentExecutions)
        {
            _allowConcurrentExecutions = allowConcurrentExecutions;
        }

        public bool IsRunning => _running > 0;

        protected bool CanRun()
        {
            return _allowConcurrentExecutions || !IsRunning;
        }

        protected async Task Run(Func<Task> execute)
        {
            Interlocked.Increment(ref _running);
            RaiseCanExecuteChanged();
            try
            {
                await execute();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("MvxAsyncCommand: " + e);
                throw;
            }
            finally
            {
                Interlocked.Decrement(ref _running);
                RaiseCanExecuteChanged();
            }
        }
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        /// <summary>
        /// Unlike MvvmCross's async commands, this stub has no constructors that take a
        /// CancellationToken and no Cancel.
        /// </summary>
        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return CanRun() && (_canExecute == null || _canExecute());
        }

        public void Execute(object parameter)
        {
            ExecuteAsync(parameter);
        }

        public Task ExecuteAsync(object parameter = null)
        {
            if (!CanExecute(parameter))
            {
                return Task.CompletedTask;
            }

            return Run(_execute);
        }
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

        public bool CanExecute(object parameter)
        {
            return CanExecute(Cast<T>(parameter));
        }

        public bool CanExecute(T parameter)
        {
            return CanRun() && (_canExecute == null || _canExecute(parameter));
        }

        public void Execute(object parameter)
        {
            ExecuteAsync(Cast<T>(parameter));
        }

        public void Execute(T parameter)
        {
            ExecuteAsync(parameter);
        }

        public Task ExecuteAsync(T parameter)
        {
            if (!CanExecute(parameter))
            {
                return Task.CompletedTask;
            }

            return Run(() => _execute(parameter));
        }
    }
}
