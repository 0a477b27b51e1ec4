/*
 * An ICommand that wraps an execute delegate and an optional can-execute delegate, for binding
 * view-model actions to WPF controls.
 */
using System;
using System.Windows.Input;

namespace MiningTimer
{
    public class RelayCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Handlers go to CommandManager.RequerySuggested, so WPF re-queries CanExecute
                // after input and focus events rather than on an explicit signal.
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public Action<object> execute { get; set; }
        public Func<object, bool> canExecute { get; set; }

        public bool CanExecute(object parameter)
        {
            // A null canExecute means the command is always enabled.
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // The execute delegate is called without a null check.
            execute(parameter);
        }

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }
    }
}
