// Stand-in for MvvmCross 5's commands (MvvmCross.Core.ViewModels): plain and asynchronous, with or
// without a parameter. An asynchronous command can't run twice at once.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A missing parameter of a value type is read as its default.</summary>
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

        public bool CanExecute(object parameter = null) { return _canExecute == null || _canExecute(); }

        public void Execute(object parameter = null)
        {
            if (CanExecute(parameter))
                _execute();
        }
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand
    {
        private readonly Action<T> _execute;

        public MvxCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public bool CanExecute(object parameter) { return true; }

        public void Execute(object parameter)
        {
            // In this stub the parameter is only cast, so a value of another type, such as a
            // string for an int command, throws InvalidCastException; MvvmCross first converts the
            // parameter to T.
            _execute(Cast<T>(parameter));
        }
    }

    public abstract class MvxAsyncCommandBase : MvxCommandBase, IMvxAsyncCommand
    {
        private int _running;

        public bool CanExecute(object parameter = null)
        {
            return _running == 0 && CanExecuteImpl(parameter);
        }

        /// <summary>Runs the command and lets an error it ends with surface, as an event handler's would.</summary>
        public async void Execute(object parameter = null)
        {
            await ExecuteAsync(parameter);
        }

        public async Task ExecuteAsync(object parameter = null)
        {
            if (!CanExecute(parameter))
                return;
            System.Threading.Interlocked.Increment(ref _running);
            RaiseCanExecuteChanged();
            try
            {
                await ExecuteImpl(parameter);
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref _running);
                RaiseCanExecuteChanged();
            }
        }

        protected abstract bool CanExecuteImpl(object parameter);
        protected abstract Task ExecuteImpl(object parameter);
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        protected override bool CanExecuteImpl(object parameter) { return _canExecute == null || _canExecute(); }
        protected override Task ExecuteImpl(object parameter) { return _execute(); }
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase
    {
        private readonly Func<T, Task> _execute;

        public MvxAsyncCommand(Func<T, Task> execute)
        {
            _execute = execute;
        }

        protected override bool CanExecuteImpl(object parameter) { return true; }
        protected override Task ExecuteImpl(object parameter) { return _execute(Cast<T>(parameter)); }
    }
}
