using System;
using System.Windows.Input;

namespace MultiOneExpress.ViewModels
{
  /// <summary>
  /// The crash dialog's view model: where the log is, and the close request the crash handler
  /// hooks before the dialog is shown.
  /// </summary>
  public class ErrorDialogViewModel
  {
    public ErrorDialogViewModel(string logPath)
    {
      LogPath = logPath;
      CloseCommand = new CloseDialogCommand();
    }

    public static event EventHandler RequestClose;

    public string LogPath { get; }

    public ICommand CloseCommand { get; }

    private class CloseDialogCommand : ICommand
    {
      public event EventHandler CanExecuteChanged { add { } remove { } }

      public bool CanExecute(object parameter)
      {
        return true;
      }

      public void Execute(object parameter)
      {
        RequestClose?.Invoke(this, EventArgs.Empty);
      }
    }
  }
}
