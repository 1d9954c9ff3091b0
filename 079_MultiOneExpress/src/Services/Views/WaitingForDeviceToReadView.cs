/*
 * Describes the page shown while waiting for a device to be read. It shows the current fields,
 * Start (disabled), Stop and Read, hides the image icon and has no status texts.
 */
using System.Windows.Controls;
using MultiOneExpress.ViewModels;
using WorkflowActivities.Storage;

namespace MultiOneExpress.Services.Views
{
  internal class WaitingForDeviceToReadView : TemplatePageBaseView
  {
    internal WaitingForDeviceToReadView(MultiOneExpressStorage storage) : base(storage) { }

    internal override UserControl UserControl
    {
      get
      {
        // Each get builds a new view model and page, so repeated reads return separate controls.
        // The view model gets this view's ReadVisible value and the waiting-for-device text.
        ReadViewModel readvm = new ReadViewModel(Storage, ReadVisible, Resources.Strings.WaitingForDeviceText, false);
        return new MultiOneExpress.Views.ReadWizardPage
        {
          DataContext = readvm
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
      get
      {
        return true;
      }
    }

    internal override bool StartVisible
    {
      get
      {
        return true;
      }
    }

    internal override bool StartEnabled
    {
      get
      {
        return false;
      }
    }

    internal override bool StopVisible
    {
      get
      {
        return true;
      }
    }

    internal override bool ReadVisible
    {
      get
      {
        return true;
      }
    }

    internal override bool ImageIconVisible
    {
      get
      {
        return false;
      }
    }
  }
}
