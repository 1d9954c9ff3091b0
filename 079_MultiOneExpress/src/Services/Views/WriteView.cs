/*
 * Describes the page shown while writing: current fields visible, Start, Stop, Read and the image
 * icon hidden, and no embedded control. The status text is the write message unless the action is
 * Read.
 */
using System.Windows.Controls;
using MultiOneExpress.Resources;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace MultiOneExpress.Services.Views
{
  internal class WriteView : TemplatePageBaseView
  {
    private readonly bool _read;

    public WriteView(MultiOneExpressStorage storage) : base(storage)
    {
      // The action is stored once at construction, so later changes to the storage's action do not
      // change StatusText.
      _read = storage.BasicUserAction == BasicUserAction.Read;
    }

    internal override UserControl UserControl
    {
      get { return null; }
    }

    internal override string StatusText
    {
      get
      {
        if (!_read)
          {
            return Resources.Strings.WriteText;
          }
        return string.Empty;
      }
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
        return false;
      }
    }

    internal override bool StopVisible
    {
      get
      {
        return false;
      }
    }

    internal override bool ReadVisible
    {
      get
      {
        return false;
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
