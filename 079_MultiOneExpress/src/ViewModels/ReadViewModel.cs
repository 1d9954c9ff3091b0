using System.Windows.Input;
using ActivitiesInterface;
using Utility.Types;
using WorkflowActivities.Storage;

namespace MultiOneExpress.ViewModels
{
  /// <summary>
  /// The read page's view model: its text and whether its Read button is shown and usable.
  /// Read chooses the read action and answers the step waiting for the user.
  /// </summary>
  public class ReadViewModel
  {
    public ReadViewModel(MultiOneExpressStorage storage, bool readVisible, string text, bool readEnabled)
    {
      Storage = storage;
      ReadVisible = readVisible;
      Text = text;
      ReadEnabled = readEnabled;
      ReadCommand = new DelegateCommand(() =>
      {
        Storage.BasicUserAction = BasicUserAction.Read;
        Storage.UserAction = UserAction.FailureOk;
      });
    }

    public MultiOneExpressStorage Storage { get; }

    public bool ReadVisible { get; }

    public string Text { get; }

    public bool ReadEnabled { get; }

    public ICommand ReadCommand { get; }
  }
}
