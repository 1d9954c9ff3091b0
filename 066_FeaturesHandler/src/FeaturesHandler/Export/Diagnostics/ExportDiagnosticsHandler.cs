/*
 * Exports diagnostics readings for the selected devices, one device at a time, on a thread of its
 * own. Export starts that thread, which queues every selected device not yet exported
 * successfully; the head of the queue is the device in progress. Each step is driven by events:
 * communication initialization for the head device, then a diagnostics read whose ReadDone handler
 * turns the readings into rows stored on the device, removes it and starts the next. When the
 * queue empties, or the cancellation token asks to stop, ActionFinished is raised unless
 * ExportClosing was called first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using CommLayer;
using CommLayerInterface;
using DeviceLayer = DevLayer.DeviceLayer;
using DeviceLayerInterface;
using FeatureDiagnostics;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeaturesHandler.Export.Feature;
using Languages.Resources;
using Utility;
using CancellationToken = Utility.Types.CancellationToken;
using String = System.String;

namespace FeaturesHandler.Export.Diagnostics
{
    /// <summary>
    /// The queue, the current read and the row list are single fields shared by every step of a
    /// run, and the export thread and the event callbacks coordinate through a lock on the queue
    /// list.
    /// </summary>
    public class ExportDiagnosticsHandler : IExportHandler
    {
        private readonly IExportViewModel _viewModel;
        private readonly ICommunicationLayer _communicationLayer;
        private readonly ApplicationProfile _applicationProfile;

        /// <summary>
        /// Devices still to export, in selection order; the first entry is being read and is
        /// removed only when its read reports done. This list is also the lock object for all queue
        /// access.
        /// </summary>
        private readonly List<IExportDevice> _devicesToProcess;
        /// <summary>
        /// Pairs the device being read with its data handler, so OnExportFeatureDone and the
        /// cancellation handler can find the device and unsubscribe from ReadDone.
        /// </summary>
        private KeyValuePair<IExportDevice, IDiagnosticsDataHandler> _currentDiagnosticsInfo;

        /// <summary>
        /// May be null, in which case no progress text is shown.
        /// </summary>
        private UpdateDeviceLabelDelegate _updateDeviceLabel;
        private Thread _exportThread;
        /// <summary>
        /// Only ever set to true here, so once ExportClosing is called this instance never raises
        /// ActionFinished again.
        /// </summary>
        private bool _exportIsClosing;
        
        private CancellationToken _cancellationToken;

        /// <summary>
        /// Rows for the device in progress; a new list is made for each device, so the list handed
        /// to ExportData belongs to that device alone.
        /// </summary>
        private List<SerializedFeatureItemData> _serializedFeatureList;

        public event EventHandler ActionFinished;

        public bool IsExporting { get; set; }
        public int ActionExecutionTryCount { get; set; }

        public ExportDiagnosticsHandler(IExportViewModel model, ICommunicationLayer communicationLayer, ApplicationProfile profile)
        {
            _viewModel = model;
            _communicationLayer = communicationLayer;
            _applicationProfile = profile;

            _devicesToProcess = new List<IExportDevice>();
        }

        public void AddDevice(IDevice device)
        {
            IExportDevice exportDevice = new ExportDevice(device);

            // Devices in update mode get no content even when they offer diagnostics.
            var isInUpdateMode = exportDevice.IsInUpdateMode;

            if (!isInUpdateMode &&
                (TabbedFeatureFactory.GetLedDiagnosticsSubsets(device).Any() ||
                 TabbedFeatureFactory.HasLedDiagnostics(device) ||
                 TabbedFeatureFactory.HasLegacyDiagnostics(device)))
            {
                // Only supported devices are pre-selected, so a plain Export includes them without
                // user action.
                exportDevice.SupportedState = ExportSupportedState.Supported;
                exportDevice.Selected = true;
            }
            else
            {
                exportDevice.SupportedState = ExportSupportedState.NoContent;
            }

            _viewModel.AddSelectedDevice(exportDevice);
        }

        public void ClearDevices()
        {
            _viewModel.ClearSelectedDevices();
        }

        /// <summary>
        /// Returns at once; the run happens on the new thread, and completion is reported only
        /// through ActionFinished.
        /// </summary>
        public void Export(UpdateDeviceLabelDelegate updateDeviceLabel, CancellationToken cancellationToken = null)
        {
            _updateDeviceLabel = updateDeviceLabel;
            _exportThread = new Thread(() => Export(cancellationToken)) {Name = "Diagnostics export"};

            _exportThread.Start();
        }

        public void ExportClosing()
        {
            _exportIsClosing = true;
        }

        /// <summary>
        /// May run on whatever thread changes the token. It acts only when cancellation is
        /// requested while devices are still queued.
        /// </summary>
        private void OnCancellationStateChanged(object sender, EventArgs e)
        {
            bool exportWasCancelled = false;

            if (_cancellationToken.IsCancellationRequested)
            {
                lock (_devicesToProcess)
                {
                    if (_devicesToProcess.Any())
                    {
                        // Removing the head's subscription stops a late initialization callback
                        // from starting a read after the cancel.
                        _devicesToProcess.First().Device.CommInitializationDone -= OnDeviceCommunicationInitializationDone;

                        // Refilling from the selection re-adds the device being read and earlier
                        // failures. For example, with three selected devices where the first
                        // succeeded and the second is in progress, the second and third are queued
                        // again and both marked failed.
                        List<IExportDevice> selectedDevices = _viewModel.Devices.Where(x => x.Selected).ToList();

                        AddDevicesToExportQueue(selectedDevices, _devicesToProcess);

                        foreach (IExportDevice exportDevice in _devicesToProcess)
                        {
                            exportDevice.DeviceFailed = true;
                            exportDevice.ExportState = ExportProcessState.ExportFailed;
                        }

                        if (_currentDiagnosticsInfo.Value != null)
                        {
                            _currentDiagnosticsInfo.Value.ReadDone -= OnExportFeatureDone;
                        }

                        exportWasCancelled = true;
                    }
                }
            }

            // ActionFinished is raised after the lock is released, so its handlers do not run
            // while the queue is locked.
            if (exportWasCancelled)
            {
                ExportReady();
            }
        }

        private void Export(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;

            if (_cancellationToken != null)
            {
                _cancellationToken.ValueChanged += OnCancellationStateChanged;
            }

            _currentDiagnosticsInfo = new KeyValuePair<IExportDevice, IDiagnosticsDataHandler>();
            IsExporting = true;

            List<IExportDevice> selectedDevicesToExport = _viewModel.Devices.Where(x => x.Selected).ToList();

            // Every selected device, including earlier successes, is set to InQueue before the
            // check below.
            ExportFailedReset(selectedDevicesToExport, ExportProcessState.InQueue);

            // With an empty selection this condition holds, and the run ends at once.
            if (selectedDevicesToExport.Any(x => x.ExportState != ExportProcessState.ExportSuccessful) == false)
            {
                ExportReady();
                return;
            }

            if (OnTaskCancelled(cancellationToken))
            {
                ExportReady();
                return;
            }

            // Monitor locks are reentrant, so the nested lock in ExportFeatureForNextDevice passes
            // on this thread, while callbacks on other threads wait until the queued devices are
            // set to Ready.
            lock (_devicesToProcess)
            {
                AddDevicesToExportQueue(selectedDevicesToExport, _devicesToProcess);

                ExportFeatureForNextDevice();

                foreach (IExportDevice exportDevice in _devicesToProcess)
                {
                    exportDevice.DeviceFailed = false;
                    exportDevice.ExportState = ExportProcessState.Ready;
                }
            }
        }

        /// <summary>
        /// Replaces the destination's contents instead of assigning a new list, because the queue
        /// instance is also the lock object.
        /// </summary>
        private void AddDevicesToExportQueue(List<IExportDevice> sourceListWithExportDevices,
            List<IExportDevice> destinationListWithExportDevices)
        {
            destinationListWithExportDevices.Clear();
            destinationListWithExportDevices.AddRange(sourceListWithExportDevices.Where(x => x.ExportState != ExportProcessState.ExportSuccessful).ToList());
        }

        /// <summary>
        /// A null token counts as not cancelled.
        /// </summary>
        private bool OnTaskCancelled(CancellationToken cancellationToken)
        {
            if (cancellationToken != null)
            {
                return cancellationToken.IsCancellationRequested;
            }

            return false;
        }

        /// <summary>
        /// Starts the read of the queue head; the rest of the step continues in
        /// OnDeviceCommunicationInitializationDone.
        /// </summary>
        private void ExportFeatureForNextDevice()
        {
            IExportDevice device = GetNextDeviceToExportFeature();
            if (device == null)
            {
                return;
            }

            _serializedFeatureList = new List<SerializedFeatureItemData>();

            if (_updateDeviceLabel != null)
            {
                int count;

                lock (_devicesToProcess)
                {
                    // The count includes the device being started, so with three devices queued
                    // the first label shows 3.
                    count = _devicesToProcess.Count;
                }

                _updateDeviceLabel(string.Format(ExportDiagnosticsHandlerStrings.LocalizedText,
                    string.Format("{0} {1} {2}", device.Device.Node.Address, device.Device.DisplayName, device.Device.Version),
                    count));
            }

            // Subscribing before the call means that a completion raised inside
            // InitializeCommunication still reaches the handler.
            device.Device.CommInitializationDone += OnDeviceCommunicationInitializationDone;

            device.Device.InitializeCommunication(ReadWriteStatus.Read, null, null);
        }

        private IExportDevice GetNextDeviceToExportFeature()
        {
            lock (_devicesToProcess)
            {
                if (_devicesToProcess.Any() == false)
                {
                    return null;
                }

                return _devicesToProcess.First();
            }
        }

        private void OnDeviceCommunicationInitializationDone(object sender, StatusEventArgs e)
        {
            // The device is taken from the queue head, not from the sender, so the handler relies
            // on the head still being the device whose initialization was started.
            IExportDevice deviceToReadValuesFrom = GetNextDeviceToExportFeature();
            if (deviceToReadValuesFrom == null)
            {
                return;
            }

            // Each device subscribes afresh in ExportFeatureForNextDevice, so this removal keeps
            // one subscription per step.
            deviceToReadValuesFrom.Device.CommInitializationDone -= OnDeviceCommunicationInitializationDone;

            // The factory receives the device layer rather than the device, so the selected device
            // must be set first.
            var deviceLayer = DeviceLayer.GetInstance;
            deviceLayer.SetSelectedDevice(deviceToReadValuesFrom.Device.Node);

            IDiagnosticsDataHandler diagnosticsDataHandler = TabbedFeatureFactory.GetDiagnosticsDataHandler(deviceLayer,
                _communicationLayer,
                _applicationProfile,
                _cancellationToken);

            if (diagnosticsDataHandler != null)
            {
                // Set before the read starts: a read that fails at once reports ReadDone during
                // ReadConfiguration, and OnExportFeatureDone needs this pair.
                _currentDiagnosticsInfo = new KeyValuePair<IExportDevice, IDiagnosticsDataHandler>(deviceToReadValuesFrom,
                    diagnosticsDataHandler);

                diagnosticsDataHandler.ReadDone += OnExportFeatureDone;
                diagnosticsDataHandler.ReadConfiguration();
            }
        }

        /// <summary>
        /// Handles the end of one device's read, whether it succeeded or failed, then either starts
        /// the next device or ends the run.
        /// </summary>
        private void OnExportFeatureDone(object sender, ResultEventArgs e)
        {
            _currentDiagnosticsInfo.Value.ReadDone -= OnExportFeatureDone;

            IExportDevice exportDevice = _currentDiagnosticsInfo.Key;

            lock (_devicesToProcess)
            {
                // Removing the device first makes the next queue entry the head for the following
                // step.
                _devicesToProcess.Remove(exportDevice);
            }

            IDiagnosticsDataHandler diagnosticsDataHandler = (IDiagnosticsDataHandler) sender;

            if (e.Success != Success.OK)
            {
                // A failed device still gets ExportData below, as an empty row list.
                exportDevice.ExportState = ExportProcessState.ExportFailed;
            }
            else
            {
                exportDevice.ExportState = ExportProcessState.ExportSuccessful;

                // The script version is always the first row and is formatted with the current
                // culture.
                _serializedFeatureList.Add(new SerializedFeatureItemData(MultiOneDiagnosticsStrings.DiagnosticsVersion, diagnosticsDataHandler.ScriptVersion.ToString(CultureInfo.CurrentCulture), "", null));
                
                // The three value groups are added only when DiagnosticsViewModel.Values is not
                // null.
                if (_currentDiagnosticsInfo.Value.DiagnosticsViewModel.Values != null)
                {
                    foreach (TimeDiagnosticsValue nonPowerOnTimeValue in _currentDiagnosticsInfo.Value.DiagnosticsViewModel
                        .TimeDiagnosticsValues)
                    {
                        string valueRepresentation;

                        if (nonPowerOnTimeValue.DriverValue.HasValue)
                        {
                            // Driver values are seconds. For example, 90061 seconds gives 25 whole
                            // hours and a Minutes part of 1; the leftover seconds are dropped.
                            TimeSpan timeSpan = TimeSpan.FromSeconds(nonPowerOnTimeValue.DriverValue.Value);

                            valueRepresentation = String.Format(MultiOneDiagnosticsStrings.TimeRepresentation, (int)timeSpan.TotalHours, timeSpan.Minutes);
                        }
                        else
                        {
                            valueRepresentation = MultiOneDiagnosticsStrings.Unavailable;
                        }
                        
                        _serializedFeatureList.Add(
                            new SerializedFeatureItemData(
                                nonPowerOnTimeValue.DisplayName,
                                valueRepresentation,
                                nonPowerOnTimeValue.DisplayUnit, null));
                    }

                    foreach (SingleDiagnosticsValue singleDiagnosticsValue in _currentDiagnosticsInfo.Value
                        .DiagnosticsViewModel.SingleDiagnosticsValues)
                    {
                        // The invariant culture keeps the value text the same whatever the user's
                        // locale.
                        string stateAsString = singleDiagnosticsValue.DriverValue.HasValue
                            ? singleDiagnosticsValue.DriverValue.Value.ToString(CultureInfo.InvariantCulture)
                            : MultiOneDiagnosticsStrings.Unavailable;

                        _serializedFeatureList.Add(new SerializedFeatureItemData(singleDiagnosticsValue.DisplayName, stateAsString,
                            singleDiagnosticsValue.DisplayUnit, null));
                    }

                    foreach (BitDiagnosticsValue bitDiagnosticsValue in _currentDiagnosticsInfo.Value.DiagnosticsViewModel
                        .BitDiagnosticsValues)
                    {
                        string valueAsString = bitDiagnosticsValue.DriverValue.ToString();
                        // Bit rows get a trailing colon on the name and an empty unit.
                        string displayName = $"{bitDiagnosticsValue.DisplayName}:";

                        _serializedFeatureList.Add(new SerializedFeatureItemData(displayName, valueAsString, "", null));
                    }
                }
            }

            exportDevice.ExportData = _serializedFeatureList;

            bool haveDevicesToRead;

            lock (_devicesToProcess)
            {
                haveDevicesToRead = _devicesToProcess.Any();
            }

            // The check is taken under the lock, but the next step runs outside it.
            if (haveDevicesToRead)
            {
                ExportFeatureForNextDevice();
            }
            else
            {
                IsExporting = false;
                ExportReady();
            }
        }

        /// <summary>
        /// Sets every given device to the given state; here it is only called with InQueue.
        /// </summary>
        private void ExportFailedReset(IEnumerable<IExportDevice> devices, ExportProcessState state)
        {
            foreach (IExportDevice device in devices)
            {
                device.ExportState = state;
            }
        }

        /// <summary>
        /// Runs on the thread that finished the run: the export thread, a read callback or the
        /// token's change handler.
        /// </summary>
        private void ExportReady()
        {
            IsExporting = false;

            if (_exportIsClosing == false && ActionFinished != null)
            {
                ActionFinished(this, new EventArgs());
            }
        }
    }
}
