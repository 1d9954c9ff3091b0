using WorkflowActivities.Storage;

namespace MultiOneExpress.ViewModels
{
  /// <summary>
  /// The read page's view model: its text and whether its Read button is shown and usable.
  /// </summary>
  public class ReadViewModel
  {
    public ReadViewModel(MultiOneExpressStorage storage, bool readVisible, string text, bool readEnabled)
    {
      Storage = storage;
      ReadVisible = readVisible;
      Text = text;
      ReadEnabled = readEnabled;
    }

    public MultiOneExpressStorage Storage { get; }

    public bool ReadVisible { get; }

    public string Text { get; }

    public bool ReadEnabled { get; }
  }
}
