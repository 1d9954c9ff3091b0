using MultiOneExpress.Models;
using WorkflowActivities.Storage;

namespace MultiOneExpress.ViewModels
{
  /// <summary>
  /// The main window's view model. The label-print switch goes to the storage the workflow reads
  /// and to the settings saved for the next start.
  /// </summary>
  public class MainWindowViewModel
  {
    private readonly MultiOneExpressStorage _storage;

    public MainWindowViewModel(MultiOneExpressStorage storage)
    {
      _storage = storage;
    }

    public bool EnableLabelPrint
    {
      get { return _storage.LabelPrintingEnablePrinter; }
      set
      {
        _storage.LabelPrintingEnablePrinter = value;
        ExpressSettingsManager.Settings.EnableLabelPrint = value;
      }
    }

    /// <summary>
    /// Called once when the window closes; saves the settings.
    /// </summary>
    public void Shutdown()
    {
      ExpressSettingsManager.Save();
    }
  }
}
