/*
 * Wraps a delegate as an ICommand: CanExecute and Execute forward to the virtual OnCanExecute and
 * OnExecute, which by default allow every call and pass the parameter to the stored delegate.
 */
using System;
using System.Windows.Input;

namespace LPGFinderApp
{
    /// <summary>
    /// A command that runs an action; a derived command overrides OnCanExecute and OnExecute.
    /// </summary>
    public class Command : ICommand
    {
        private readonly Action<object> _execute;

        /// <summary>
        /// Leaves _execute null, so a derived command built this way must override OnExecute.
        /// </summary>
        protected Command()
        {
        }

        /// <summary>
        /// Adapts a parameterless action by ignoring the parameter.
        /// </summary>
        public Command(Action execute) : this(parameter => execute())
        {
        }

        public Command(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return OnCanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            OnExecute(parameter);
        }

        /// <summary>
        /// Call after OnCanExecute's answer changes, so bound controls ask CanExecute again.
        /// </summary>
        public void ChangeCanExecute()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual bool OnCanExecute(object parameter)
        {
            return true;
        }

        protected virtual void OnExecute(object parameter)
        {
            _execute(parameter);
        }
    }
}
