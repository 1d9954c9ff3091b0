using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ActivitiesInterface;
using MultiOneExpress.Models;
using MultiOneExpress.Services.Views;
using Utility.Types;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.Storage;

namespace MultiOneExpress.ViewModels
{
  /// <summary>
  /// The main window's view model: the page for the workflow's current state, the connection
  /// status and the user's Start and Stop. The label-print switch goes to the storage the workflow
  /// reads and to the settings saved for the next start.
  /// </summary>
  public class MainWindowViewModel : INotifyPropertyChanged
  {
    private readonly MultiOneExpressStorage _storage;
    private Type _pageType;
    private TemplatePageBaseView _page;

    public MainWindowViewModel(MultiOneExpressStorage storage)
    {
      _storage = storage;
      _pageType = GetPageType(storage);
      _storage.StorageChangedEvent += OnStorageChanged;
      StartCommand = new DelegateCommand(() =>
      {
        _storage.BasicUserAction = BasicUserAction.Start;
        _storage.UserAction = UserAction.FailureOk;
      });
      // Cancel ends a wait for a device; a step waiting after a failure, or the end of a run,
      // goes on to stop.
      StopCommand = new DelegateCommand(() => _storage.UserAction = UserAction.Cancel);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public bool EnableLabelPrint
    {
      get { return _storage.LabelPrintingEnablePrinter; }
      set
      {
        _storage.LabelPrintingEnablePrinter = value;
        ExpressSettingsManager.Settings.EnableLabelPrint = value;
      }
    }

    public ICommand StartCommand { get; }

    public ICommand StopCommand { get; }

    public UserControl CurrentPage => Page.UserControl;

    public string StatusText => Page.StatusText;

    public string StatusDoneText => Page.StatusDoneText;

    public bool StartVisible => Page.StartVisible;

    public bool StartEnabled => Page.StartEnabled;

    public bool StopVisible => Page.StopVisible;

    public string ConnectionStatus => _storage.DeviceConnected ? Resources.Strings.MainViewModel_Connected : Resources.Strings.MainViewModel_NotConnected;

    public ImageSource ConnectionStatusImage
    {
      get
      {
        var stream = new MemoryStream();
        (_storage.DeviceConnected ? Properties.Resources.connectionOk : Properties.Resources.connectionError).Save(stream, ImageFormat.Png);
        stream.Position = 0;
        return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
      }
    }

    /// <summary>
    /// The page is built when the window first reads it after the state called for another.
    /// </summary>
    private TemplatePageBaseView Page
    {
      get
      {
        if (_page?.GetType() != _pageType)
          _page = (TemplatePageBaseView)Activator.CreateInstance(_pageType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { _storage }, null);
        return _page;
      }
    }

    /// <summary>
    /// A failed run that left a message shows the error; a step waiting for the user's choice, or
    /// for the user to go on after a run, offers Read and Start; a read run waits for its device;
    /// anything else is a write.
    /// </summary>
    internal static Type GetPageType(MultiOneExpressStorage storage)
    {
      var step = storage.CurrentActivityStep;
      if (storage.LastExitCode != ExitCode.Success && !string.IsNullOrEmpty(storage.GuiMessage))
        return typeof(WriteErrorView);
      if (step == nameof(ChooseActionActivityStep.ChooseAction) || step == nameof(StopActivityStep.AwaitUserToAcknowledgeResult))
        return typeof(ChooseActionView);
      if (storage.BasicUserAction == BasicUserAction.Read)
        return typeof(WaitingForDeviceToReadView);
      return typeof(WriteView);
    }

    /// <summary>
    /// The window is told only when the state calls for another page.
    /// </summary>
    private void OnStorageChanged(object sender, EventArgs e)
    {
      var pageType = GetPageType(_storage);
      if (pageType == _pageType)
        return;
      _pageType = pageType;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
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
