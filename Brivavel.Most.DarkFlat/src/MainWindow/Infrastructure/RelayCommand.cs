using System;
using System.Windows.Input;

namespace Brivavel.Most.DarkFlat.MainWindow.Infrastructure;

/// <summary>
/// A command that runs a delegate; it can always execute.
/// </summary>
public class RelayCommand : ICommand
{
    private readonly Action _execute;

    public RelayCommand(Action execute)
    {
        _execute = execute;
    }

    public event EventHandler CanExecuteChanged
    {
        add { }
        remove { }
    }

    public bool CanExecute(object parameter) => true;

    public void Execute(object parameter) => _execute();
}

/// <summary>
/// A command that runs a delegate with its parameter; it can always execute.
/// </summary>
public class RelayCommand<T> : ICommand
{
    private readonly Action<T> _execute;

    public RelayCommand(Action<T> execute)
    {
        _execute = execute;
    }

    public event EventHandler CanExecuteChanged
    {
        add { }
        remove { }
    }

    public bool CanExecute(object parameter) => true;

    public void Execute(object parameter) => _execute((T)parameter);
}
