using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ActivitiesInterface;
using FeatureGenerics.ViewModel;
using FeatureLanralin;
using FeatureMinDimLevel1To10V;
using FeaturesHandler.Activity;
using MultiOneExpress.Models;
using MultiOneExpress.Services.Views;
using Utility;
using Utility.Types;
using WorkflowActivities.Generic;
using WorkflowActivities.MultiOneBasic;
using WorkflowActivities.Storage;

namespace MultiOneExpress.ViewModels
{
  /// <summary>
  /// The main window's view model: the page for the workflow's current state, the connection
  /// status, the current fields and the user's Start and Stop. The label-print switch goes to the
  /// storage the workflow reads and to the settings saved for the next start.
  /// </summary>
  public class MainWindowViewModel : INotifyPropertyChanged
  {
    private readonly MultiOneExpressStorage _storage;
    private readonly Parameter<int> _lightLevel;
    private Type _pageType;
    private TemplatePageBaseView _page;
    private bool _deviceConnected;
    private string _lanralinCurrent;
    private string _minDimLevel;
    private bool _lanralinRefused;
    private bool _minDimLevelRefused;

    public MainWindowViewModel(MultiOneExpressStorage storage)
    {
      _storage = storage;
      _pageType = GetPageType(storage);
      _deviceConnected = storage.DeviceConnected;
      // The range the 1-10 V minimum dim level feature's view model accepts.
      _lightLevel = new MinDimLevel1To10VViewModelData(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, FeatureSet.MinDimLevelOneToTenVolt.LongName).LightLevel;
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

    /// <summary>
    /// After a run that ended well the choice page says so.
    /// </summary>
    public string StatusDoneText => _storage.LastExitCode == ExitCode.Success && _storage.CurrentActivityStep == nameof(StopActivityStep.AwaitUserToAcknowledgeResult)
      ? Resources.Strings.DoneAndRemoveDeviceText : Page.StatusDoneText;

    public bool StartVisible => Page.StartVisible;

    public bool StartEnabled => Page.StartEnabled;

    public bool StopVisible => Page.StopVisible;

    public bool CurrentFieldsVisible => Page.CurrentFieldsVisible;

    /// <summary>
    /// The LANRALIN current in mA: what a read gave, or what the user entered; Start writes it.
    /// </summary>
    public string LanralinCurrent
    {
      get { return _lanralinCurrent; }
      set
      {
        _lanralinCurrent = value;
        _lanralinRefused = !TryTake(value, LanralinViewModelData.MIN_LANRALIN_VALUE, LanralinViewModelData.MAX_LANRALIN_VALUE, v => _storage.LanralinValueToWrite = v);
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FieldError)));
      }
    }

    /// <summary>
    /// The 1-10 V minimum dim level in %: what a read gave, or what the user entered; Start writes
    /// it.
    /// </summary>
    public string MinDimLevel
    {
      get { return _minDimLevel; }
      set
      {
        _minDimLevel = value;
        _minDimLevelRefused = !TryTake(value, _lightLevel.Min, _lightLevel.Max, v => _storage.LightLevelToWrite = v);
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FieldError)));
      }
    }

    /// <summary>
    /// Shown while a field holds an entry that was not taken.
    /// </summary>
    public string FieldError => _lanralinRefused || _minDimLevelRefused ? Resources.Strings.RangeValueErrorMessage : string.Empty;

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
    /// An empty entry writes nothing; a whole number in the feature's range is written; any other
    /// entry is not taken, and what was to be written stays.
    /// </summary>
    private static bool TryTake(string text, int min, int max, Action<int?> take)
    {
      int value;
      if (string.IsNullOrWhiteSpace(text))
        take(null);
      else if (int.TryParse(text, out value) && value >= min && value <= max)
        take(value);
      else
        return false;
      return true;
    }

    /// <summary>
    /// A value a read has just given is shown in its field, and is what Start writes. The window
    /// is told of a new connection state, and of a page only when the state calls for another.
    /// </summary>
    private void OnStorageChanged(object sender, EventArgs e)
    {
      var step = _storage.CurrentActivityStep;
      if (step == nameof(ReadLanralinValueActivityStep.LanralinValueSuccessfullyRead))
      {
        LanralinCurrent = _storage.LanralinValue?.ToString(CultureInfo.CurrentCulture);
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(LanralinCurrent)));
      }
      else if (step == nameof(ReadMinDimLevel1To10VActivityStep.Completed) && _storage.BasicUserAction == BasicUserAction.Read)
      {
        MinDimLevel = _storage.ReadLightLevel?.ToString(CultureInfo.CurrentCulture);
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MinDimLevel)));
      }

      if (_storage.DeviceConnected != _deviceConnected)
      {
        _deviceConnected = _storage.DeviceConnected;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ConnectionStatus)));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ConnectionStatusImage)));
      }

      var pageType = GetPageType(_storage);
      if (pageType == _pageType)
        return;
      _pageType = pageType;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
    }

    /// <summary>
    /// Called once when the window closes, before the run is shut down; the run then ends without
    /// waiting for the user, and the settings are saved.
    /// </summary>
    public void Shutdown()
    {
      _storage.ShuttingDown = true;
      ExpressSettingsManager.Save();
    }
  }
}
