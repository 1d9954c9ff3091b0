/*
 * Describes the page shown after a write error: error coloring, negative feedback, Stop visible,
 * Start and Read hidden, and no embedded control. For a Read action the done text is empty and the
 * image icon is hidden. For other actions the done text is mapped from the storage's GUI message
 * and its parameters.
 */
using System.Windows.Controls;
using MultiOneExpress.Resources;
using ActivitiesInterface;
using WorkflowActivities.Storage;

namespace MultiOneExpress.Services.Views
{
  internal class WriteErrorView : TemplatePageBaseView
  {
    internal WriteErrorView(MultiOneExpressStorage storage) : base(storage) { }

    internal override UserControl UserControl
    {
      get { return null; }
    }

    internal override string StatusText
    {
      get { return string.Empty; }
    }

    internal override string StatusDoneText
    {
      get
      {
        if (Storage.BasicUserAction == BasicUserAction.Read)
        {
          return string.Empty;
        }

        return ErrorCodeToTextMapper.GetErrorTextForErrorCode(Storage.GuiMessage, Storage.GuiMessageParams);
      }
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

    internal override bool ShowErrorColor
    {
      get
      {
        return true;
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
        return false;
      }
    }

    internal override bool ImageIconVisible
    {
      get
      {
        // The action is read on each get, so this follows later changes to the storage, unlike
        // WriteView, which stores it once.
        return !(Storage.BasicUserAction == BasicUserAction.Read);
      }
    }

    internal override bool FeedbackTypePositive
    {
      get { return false; }
    }
  }
}
