using System.Windows.Controls;
using WorkflowActivities.Storage;

namespace MultiOneExpress.Services.Views
{
  /// <summary>
  /// What the window shows for one step: the status texts, which buttons are visible and the page
  /// embedded in the window.
  /// </summary>
  internal abstract class TemplatePageBaseView
  {
    protected TemplatePageBaseView(MultiOneExpressStorage storage)
    {
      Storage = storage;
    }

    protected MultiOneExpressStorage Storage { get; }

    internal abstract UserControl UserControl { get; }

    internal abstract string StatusText { get; }

    internal abstract string StatusDoneText { get; }

    internal abstract bool CurrentFieldsVisible { get; }

    internal abstract bool StartVisible { get; }

    internal virtual bool StartEnabled
    {
      get { return true; }
    }

    internal abstract bool StopVisible { get; }

    internal abstract bool ReadVisible { get; }

    internal abstract bool ImageIconVisible { get; }

    internal virtual bool ShowErrorColor
    {
      get { return false; }
    }

    internal virtual bool FeedbackTypePositive
    {
      get { return true; }
    }
  }
}
