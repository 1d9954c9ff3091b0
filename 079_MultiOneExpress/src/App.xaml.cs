/*
 * Runs the application: the constructor sets up a rolling-file logger and hooks unhandled
 * exceptions to a fatal-error dialog. It then creates the license and a shared storage object,
 * presets its workflow settings, shows the main window and starts a workflow executor on a
 * background thread. Storage is the state shared by the view model and every executor. When an
 * executor reports Done, a new one is built and started unless the reason is Shutdown. Closing the
 * window stops the current executor and shuts the application down.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using Logging;
using MultiOneExpress.Factories;
using MultiOneExpress.Models;
using MultiOneExpress.ViewModels;
using MultiOneExpress.Views;
using Utility;
using WorkflowActivities.Storage;

namespace MultiOneExpress
{
    public partial class App
    {
        private readonly Logging.ILogging _log;
        private readonly MainWindow _view;
        private readonly MultiOneExpressStorage _storage;
        /// <summary>
        /// Replaced by CreateExecutor each time a run ends; only the current instance keeps the
        /// Done and LoggableEvent subscriptions.
        /// </summary>
        private StateMachineHandler.WorkflowExecutor _executor;

        public App()
        {
            // Set before InitializeComponent and before any window exists, so access keys in the
            // default scope respond only while Alt is held.
            CoreCompatibilityPreferences.IsAltKeyRequiredInAccessKeyDefaultScope = true;
            InitializeComponent();
            _view = new MainWindow();

            var applicationPath = AssemblyInfo.GetApplicationDataPathWithApplicationSpecificHash();
            var logFile = Path.Combine(applicationPath, "MultiOneExpress-rolling-log.txt");
            _log = LoggerFactory.CreateLogger("MultiOne Express log",
                new List<Tuple<LogType, string>> { new Tuple<LogType, string>(LogType.RollingFile, logFile) }, false);

            // Registered after _log is assigned, because the handler logs through it.
            SetupExceptionHandling();

            MultiOneExpressLicenseFactory.CreateLicense();

            var multiOneExpressStorageFactory = new MultiOneExpressStorageFactory();
            _storage = multiOneExpressStorageFactory.GetMultiOneExpressStorage();

            // Fixed presets are written into storage before the view model and executor are
            // created, since both read from it; only the printer flag comes from user settings.
            _storage.ConfigurationMode = DeviceConfigurationMode.MODidSelected;
            _storage.UseLocalPreferences = true;
            _storage.CheckUniqueId = true;

            _storage.LabelPrintingEnablePrinter = ExpressSettingsManager.Settings.EnableLabelPrint;
            _storage.LabelDataEnabled = true;
            _storage.LabelPrintingPrintLanralinCurrent = true;
            _storage.LabelPrintingPrintMinDimLevel = true;
            _storage.LabelPrintingPrintDate = true;

            _storage.WorkflowConfiguration.AllMandatoryFieldsProvided = true;

            _storage.WorkflowConfiguration.CheckDeviceModel = false;
            _storage.WorkflowConfiguration.CheckDevicePresent = false;
            _storage.WorkflowConfiguration.DaliFactoryNew = false;
            _storage.WorkflowConfiguration.WriteAndVerify = true;
            _storage.BasicUserAction = BasicUserAction.ReadWrite;

            RunMainView();
        }

        private void RunMainView()
        {
            MainWindowViewModel mainViewModel = new MainWindowViewModel(_storage);
            _view.DataContext = mainViewModel;
            _view.Closing += ViewOnClosing;
            Current.MainWindow = _view;
            _view.MainViewModel = mainViewModel;

            _view.Show();

            // Only this first executor is built with startup set to true; later ones get the
            // default false.
            CreateExecutor(true);
            ExecutorStart();
        }

        private void CreateExecutor(bool startup = false, ActivitiesExecutor.ExecutionDone executionDone = ActivitiesExecutor.ExecutionDone.Nothing)
        {
            // Detach the previous executor so that any later events it raises no longer reach this
            // class.
            if (_executor != null)
            {
                _executor.Done -= ExecutorOnDone;
                _executor.LoggableEvent -= LoggableEventHandler;
            }

            ExecutorFactory executorFactory = new ExecutorFactory();
            _executor = executorFactory.GetExecutor(_storage, startup, executionDone);
            _executor.Done += ExecutorOnDone;
            _executor.LoggableEvent += LoggableEventHandler;
        }

        /// <summary>
        /// BackToBeginning resets CurrentStep to RunAtStart and starts a fresh executor with reason
        /// Nothing. Shutdown starts nothing, which ends the loop. Any other reason is handed to the
        /// next executor it builds.
        /// </summary>
        private void ExecutorOnDone(object sender, ActivitiesExecutor.ExecutorDoneEventArgs eventArgs)
        {
            if (eventArgs.ExectionDoneReason == ActivitiesExecutor.ExecutionDone.BackToBeginning)
            {
                _executor.Done -= ExecutorOnDone;
                _executor.LoggableEvent -= LoggableEventHandler;
                _storage.CurrentStep = WorkflowDataHandler.Step.RunAtStart;
                CreateExecutor();
                ExecutorStart();
            }
            else if (eventArgs.ExectionDoneReason != ActivitiesExecutor.ExecutionDone.Shutdown)
            {
                CreateExecutor(false, eventArgs.ExectionDoneReason);
                ExecutorStart();
            }
        }

        private void ExecutorStart()
        {
            // Start runs on a separate named thread so the UI thread stays responsive.
            Threading.ThreadedExecution(() => { _executor.Start(); }, "ExecutorThread");
        }

        private void ExecutorStop()
        {
            _executor.Shutdown();
        }

        private void ViewOnClosing(object sender, System.ComponentModel.CancelEventArgs cancelEventArgs)
        {
            // Unsubscribe first so this sequence runs once; the executor is stopped before the
            // application itself shuts down.
            _view.Closing -= ViewOnClosing;
            ExecutorStop();
            Current.Shutdown();
        }

        private void LoggableEventHandler(object sender, ActivitiesInterface.LoggableEventArgs e)
        {
            // Only Error and Information levels are logged, as timestamp, colon, message and a
            // full stop; other levels are dropped.
            switch (e.Level)
            {
                case ActivitiesInterface.LoggableEventArgs.Levels.Error:
                    _log.Error($"{e.TimeStamp}: {e.Message}.");
                    break;
                case ActivitiesInterface.LoggableEventArgs.Levels.Information:
                    _log.Info($"{e.TimeStamp}: {e.Message}.");
                    break;
            }
        }

        private void SetupExceptionHandling()
        {
            AppDomain.CurrentDomain.UnhandledException += OnUnHandledException;
        }

        private void OnUnHandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The dialog must be built on the UI thread; from other threads Invoke marshals it
            // there and blocks until it returns.
            if (Dispatcher.CheckAccess())
            {
                ShowErrorDialog(e.ExceptionObject as Exception);
            }
            else
            {
                Current.Dispatcher.Invoke(() => { ShowErrorDialog(e.ExceptionObject as Exception); });
            }
        }

        private void ShowErrorDialog(Exception exception)
        {
            try
            {
                object[] attributes = Assembly.GetEntryAssembly()
                    .GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // Falls back to a fixed name unless exactly one title attribute is found.
                var assemblyName = attributes.Length == 1
                    ? ((AssemblyTitleAttribute)attributes[0]).Title
                    : "MultiOne Express (unknown application name)";
                var systemInfo = new List<string>
                {
                    "Version " + AssemblyInfo.GetApplicationVersionFull(),
                    SystemInfo.FullSystemInfo
                };
                _log.Fatal(
                    string.Format(Languages.Resources.WorkflowStrings.ExceptionOccurred,
                        assemblyName),
                    exception, systemInfo);
                var errorDialogViewModel = new ErrorDialogViewModel(_log.GetLogLocation());
                var errorView = new ErrorDialogView
                {
                    Owner = Current.MainWindow,
                    DataContext = errorDialogViewModel
                };

                // RequestClose is static on ErrorDialogViewModel, so this handler closes the
                // instance shown here.
                ErrorDialogViewModel.RequestClose += (s, e) => { errorView.Close(); };

                errorView.ShowDialog();
            }
            catch (Exception e)
            {
                // A failure while reporting goes only to Trace.
                Trace.WriteLine(e.Message);
            }
            finally
            {
                // Runs whether the dialog closed normally or reporting threw, so every unhandled
                // exception that reaches here ends the process with code -1.
                Environment.Exit(-1);
            }
        }
    }
}
