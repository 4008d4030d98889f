using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace LPGFinderApp.Helpers
{
    /// <summary>
    /// Runs an action that completes the given source when its work is done; until then the
    /// command cannot run again.
    /// </summary>
    public class FreshAwaitCommand : ICommand
    {
        private readonly Action<object, TaskCompletionSource<object>> _execute;
        private bool _isExecuting;

        public FreshAwaitCommand(Action<object, TaskCompletionSource<object>> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return !_isExecuting;
        }

        public async void Execute(object parameter)
        {
            var source = new TaskCompletionSource<object>();
            SetExecuting(true);
            _execute(parameter, source);
            await source.Task;
            SetExecuting(false);
        }

        private void SetExecuting(bool isExecuting)
        {
            _isExecuting = isExecuting;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
