/*
 * An ICommand that forwards Execute to the delegate given at construction and always reports that
 * it can run.
 */
using System;
using System.Windows.Input;

namespace TELVAREN.WPF.Controls.Composition
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public RelayCommand(Action<object> execute)
        {
            // Null is not checked here; a null delegate fails only when Execute is called.
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
