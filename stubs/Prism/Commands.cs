// Stands in for Prism's DelegateCommand (Prism.Commands), which the package registry does not serve:
// only the members Aude calls.
namespace Prism.Commands
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// A command that runs an action and can always execute.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action executeMethod;

        /// <summary>
        /// Creates a command that runs the action.
        /// </summary>
        public DelegateCommand(Action executeMethod)
        {
            this.executeMethod = executeMethod;
        }

        /// <inheritdoc/>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        /// <inheritdoc/>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <inheritdoc/>
        public void Execute(object parameter)
        {
            executeMethod();
        }
    }
}
