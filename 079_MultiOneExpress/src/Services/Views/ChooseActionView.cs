using System.Windows.Controls;
using MultiOneExpress.ViewModels;
using WorkflowActivities.Storage;

namespace MultiOneExpress.Services.Views
{
  /// <summary>
  /// Shown while the workflow waits for the user to choose the next action: the read page with
  /// its Read button usable, and Start.
  /// </summary>
  internal class ChooseActionView : TemplatePageBaseView
  {
    internal ChooseActionView(MultiOneExpressStorage storage) : base(storage) { }

    internal override UserControl UserControl
    {
      get
      {
        return new MultiOneExpress.Views.ReadWizardPage
        {
          DataContext = new ReadViewModel(Storage, ReadVisible, Resources.Strings.WaitingForDeviceText, true)
        };
      }
    }

    internal override string StatusText
    {
      get { return string.Empty; }
    }

    internal override string StatusDoneText
    {
      get { return string.Empty; }
    }

    internal override bool CurrentFieldsVisible
    {
      get { return true; }
    }

    internal override bool StartVisible
    {
      get { return true; }
    }

    internal override bool StopVisible
    {
      get { return false; }
    }

    internal override bool ReadVisible
    {
      get { return true; }
    }

    internal override bool ImageIconVisible
    {
      get { return false; }
    }
  }
}
