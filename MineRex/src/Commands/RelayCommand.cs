/*
 * ICommand implementations that hand Execute and CanExecute to the delegates given by a view
 * model (the "_Executed" / "CanExecute_" method pairs). A null predicate means always executable.
 * CanExecuteChanged is relayed to CommandManager.RequerySuggested, so WPF asks CanExecute again
 * whenever it re-evaluates its commands; nothing of WPF is touched until a view subscribes.
 * Serializable, so a [Serializable] view model copies (BeginEdit, Clone) along with its commands.
 */
using System;
using System.Windows.Input;

namespace MineRex.Commands
{
    [Serializable]
    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
            : base(execute, canExecute)
        {
        }
    }

    /// <summary>
    /// The command with a typed parameter: the command parameter is cast to T (null gives default(T)).
    /// </summary>
    [Serializable]
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> m_Execute;
        private readonly Predicate<T> m_CanExecute;

        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            m_Execute = execute;
            m_CanExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return m_CanExecute == null || m_CanExecute(Cast(parameter));
        }

        public void Execute(object parameter)
        {
            m_Execute(Cast(parameter));
        }

        private static T Cast(object parameter)
        {
            return (parameter == null) ? default(T) : (T)parameter;
        }
    }
}
