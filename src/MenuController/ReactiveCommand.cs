using System;
using System.Windows.Input;

namespace HRMS.MenuController
{
    /// <summary>
    /// A command that runs an action with a typed parameter (the dashboard calendar's month commands).
    /// </summary>
    public class ReactiveCommand<T> : ICommand
    {
        readonly Action<T> execute;
        readonly bool canExecute;

        public ReactiveCommand(Action<T> execute, bool canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return canExecute;
        }

        public void Execute(object parameter)
        {
            if (canExecute)
            {
                execute((T)parameter);
            }
        }
    }
}
