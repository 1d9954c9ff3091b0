using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommLayerInterface;
using DatabaseHandler.CalmeVio;
using DevLayer;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeaturesHandler.DataHandler;
using FeaturesHandler.FeatureFactories;
using FeaturesHandler.FileHandler;
using FeaturesHandler.MasterFeatureHandler;
using FeaturesHandler.ViewModel;
using FeaturesHandler.ViewModelDefaults;
using FileHandler;
using NetworkLayout;
using Utility;
using Utility.Types;
using CancellationToken = Utility.Types.CancellationToken;

namespace FeaturesHandler.Export.Feature
{
	/// <summary>
	/// Handles the exporting of the feature data of the selected devices.
	/// </summary>
	public class ExportFeatureHandler : IExportHandler
	{
		#region Private fields

		private readonly IExportViewModel _viewModel;
		private readonly ApplicationProfile _applicationProfile;
		private readonly ICloudDatabaseHandler _cloudDbHandler;
		private readonly LinkedList<IMasterFeatureHandler> _featuresToRead = new LinkedList<IMasterFeatureHandler>();
		private LinkedListNode<IMasterFeatureHandler> _currentFeatureHandler;
		private UpdateDeviceLabelDelegate _updateDeviceLabel;
		private Thread _exportThread;

		private List<IExportDevice> _devicesToProcess;

		private bool _exportIsClosing;
		private CancellationToken _cancellationToken;
		private IExportDevice _deviceUnderProcess;
		private List<SerializedFeatureItemData> _serializedFeatureList;
		
		#endregion

		public ExportFeatureHandler(IExportViewModel model, ApplicationProfile profile, ICloudDatabaseHandler cloudDbHandler)
		{
			_viewModel = model;
			_applicationProfile = profile;
			_cloudDbHandler = cloudDbHandler;
		}

		#region IExportHandler

		public event EventHandler ActionFinished;

		public bool IsExporting { get; set; }

		/// <summary>
		/// Try counter for when action fails.
		/// </summary>
		public int ActionExecutionTryCount { get; set; }

		/// <summary>
		/// Register connected device to the handler.
		/// </summary>
		/// <param name="device">Device object.</param>
		public void AddDevice(IDevice device)
		{
			var exportDevice = new ExportDevice(device);
			// A device in update mode is listed but not supported, and it is not selected, so the
			// export skips it.
			if (device.IsInUpdateMode)
			{
				exportDevice.SupportedState = ExportSupportedState.NotSupported;
			}
			else
			{
				exportDevice.SupportedState = ExportSupportedState.Supported;
				exportDevice.Selected = true;
			}

			_viewModel.AddSelectedDevice(exportDevice);
		} // AddDevice

		/// <summary>
		/// Clears the registered device.
		/// </summary>
		public void ClearDevices()
		{
			_viewModel.ClearSelectedDevices();
		} // ClearDevices

		/// <summary>
		/// Start exporting the currently selected devices.
		/// </summary>
		/// <param name="updateDeviceLabel">The update device label.</param>
		/// <param name="cancellationToken">Cancellation token.</param>
		public void Export(UpdateDeviceLabelDelegate updateDeviceLabel, CancellationToken cancellationToken = null)
		{
			_updateDeviceLabel = updateDeviceLabel;
			// The export runs on its own thread, so Export returns at once. Completion is reported
			// only through ActionFinished.
			_exportThread = new Thread(() => HandleExport(cancellationToken));
			_exportThread.Name = ThreadNames.ExportDataThread;
			_exportThread.Start();
		} // Export

		/// <summary>
		/// Cancel the ongoing Export for feature mode.
		/// </summary>
		public void ExportClosing()
		{
			_exportIsClosing = true;
		} // ExportClosing


		private void OnCancelCallBack(object sender, EventArgs e)
		{
			// This handler runs on any change to the token, so it only acts once a cancellation
			// has actually been requested.
			if (_cancellationToken.IsCancellationRequested)
			{
				_deviceUnderProcess.Device.CommInitializationDone -= OnCommunicationInitDone;
				// The list is rebuilt from the view model, so every selected device that is not
				// Done is marked Failed, including ones not yet started.
				_devicesToProcess = _viewModel.Devices.Where(x => x.Selected).ToList();
				_devicesToProcess = _devicesToProcess.Where(x => x.ExportState != ExportProcessState.Done).ToList();
				foreach (var device in _devicesToProcess)
				{
					device.DeviceFailed = true;
					device.ExportState = ExportProcessState.Failed;
				}

				foreach (var masterFeatureHandler in _featuresToRead)
				{
					foreach (var featureInfo in masterFeatureHandler.FeatureInfos)
					{
						// Unsubscribing ActionDone stops an in-flight feature from continuing the
						// chain after cancellation.
						masterFeatureHandler.ActionDone -= OnMasterFeatureHandlerActionDone;
						masterFeatureHandler.RemoveDataHandlerFacadeEvents(featureInfo);
					}
				}

				HandleExportDone();
			}
		} // OnCancelCallback

		/// <summary>
		/// Handles the export.
		/// </summary>
		/// <param name="cancellationToken">Cancellation token.</param>
		private void HandleExport(CancellationToken cancellationToken)
		{
			_cancellationToken = cancellationToken;
			if (_cancellationToken != null)
			{
				_cancellationToken.ValueChanged += OnCancelCallBack;
			}

			IsExporting = true;
			var selectedDevices = _viewModel.Devices.Where(x => x.Selected).ToList();
			// Every selected device is set to PleaseRetryLater here, including ones already Done.
			// Because of that, the check below never finds a Done device, and all selected devices
			// are processed again.
			UpdateExportState(selectedDevices, ExportProcessState.PleaseRetryLater);

			// When nothing is left to export, the export is over at once.
			if (!selectedDevices.Any(x => x.ExportState != ExportProcessState.Done))
			{
				HandleExportDone();
				return;
			}

			_devicesToProcess =
				selectedDevices.Where(x => x.ExportState != ExportProcessState.Done).ToList();

			// Begin only subscribes and starts the communication initialization for the first
			// device, so marking the devices Processing after it still runs before any device can
			// finish. That holds only if the initialization completes asynchronously.
			Begin();
			foreach (var exportDevice in _devicesToProcess)
			{
				exportDevice.DeviceFailed = false; 
				exportDevice.ExportState = ExportProcessState.Processing;
			}
		} // HandleExport

		#endregion

		#region Private methods

		/// <summary>
		/// Begins this instance.
		/// </summary>
		private void Begin()
		{
			if (_devicesToProcess.Any())
			{
				// Devices are processed one at a time. The head of _devicesToProcess is the
				// current device until HandleNextOrStatuses removes it.
				_deviceUnderProcess = _devicesToProcess.First();
				// Each device gets a fresh list, so serialized items never carry over from a
				// previous device.
				_serializedFeatureList = new List<SerializedFeatureItemData>();

				if (_updateDeviceLabel != null)
				{
					_updateDeviceLabel(
						string.Format(ExportFeatureHandlerStrings.ExportText6,
							string.Format("A{0} - '{1}' ({2})",
								_deviceUnderProcess.Device.Node.Address,
								_deviceUnderProcess.Device.DisplayName,
								_deviceUnderProcess.Device.Version), _devicesToProcess.Count));
				}

				// The subscription must come before InitializeCommunication, or a completion
				// raised during that call would be missed.
				_deviceUnderProcess.Device.CommInitializationDone += OnCommunicationInitDone;
				_deviceUnderProcess.Device.InitializeCommunication(ReadWriteStatus.New);
			}
		}// Begin


		/// <summary>
		/// Called when communication layer is initialized (done after communication initialization has finished).
		/// Initializes the view models which are then needed for serializing the features.
		/// </summary>
		/// <param name="sender">Object reference.</param>
		/// <param name="e">Event arguments.</param>
		private void OnCommunicationInitDone(object sender, StatusEventArgs e)
		{
			// This unsubscribes first so a later initialization of the same device does not
			// re-enter this handler.
			_deviceUnderProcess.Device.CommInitializationDone -= OnCommunicationInitDone;

			var deviceLayer = DevLayer.DeviceLayer.GetInstance;
			deviceLayer.SetSelectedDevice(_deviceUnderProcess.Device.Node);

			// This handler list is rebuilt for each device. Handlers from the previous device are
			// dropped.
			_featuresToRead.Clear();

			var resultFeatureFactory = FeatureFactoryFactory.GetFeatureFactory(_applicationProfile);
			var intializedFeatures = resultFeatureFactory.InitializeFeatures(_deviceUnderProcess.Device.Features, _deviceUnderProcess.Device);

			foreach (var featureInfo in intializedFeatures)
			{
				// Filter out cloud features. 
				if (featureInfo.Feature.FeatureId == FeatureSet.CalmeVio.FeatureId)
				{
					continue; // Skipping cloud features.
				}

				// Each feature gets its own master handler, with the full initialized list passed
				// as context. A null result means the feature is not exported.
				var masterFeatureHandler = MasterFeatureHandlerFactory.CreateMasterFeatureHandler(new List<IFeatureInfo> {featureInfo}, intializedFeatures);
				if (masterFeatureHandler != null)
				{
					_featuresToRead.AddLast(masterFeatureHandler);
				}
			} // foreach

			IFeaturesHandlerInitializers featuresHandlerInitializers = new FeaturesHandlerInitializers();
			// View models and data handlers must exist before the facade events are set and the
			// features are read.
			featuresHandlerInitializers.InitViewModelsAndDataHandlers(
				_deviceUnderProcess.Device,
				_featuresToRead.SelectMany(f => f.FeatureInfos).ToList(),
				_cloudDbHandler
				);

			// Sets the data handler facade event for all features so serializing works properly.
			foreach (var masterFeatureHandler in _featuresToRead)
			{
				foreach (var featureInfo in masterFeatureHandler.FeatureInfos)
				{
					SetFeatureEvents(masterFeatureHandler, featureInfo);
				} // foreach
			} // foreach

			// Features are read strictly in list order. The next one starts only from the
			// ActionDone of the current one.
			var firstFeatureHandler = _featuresToRead.First;
			if (firstFeatureHandler != null)
			{
				HandleMasterFeatureHandler(firstFeatureHandler);
				return;
			}

			// A device with no exportable features is finished at once, and the export goes on
			// with the devices still queued.
			_currentFeatureHandler = null;
			HandleNextOrStatuses();
		}// OnCommunicationInitDone

		private void SetFeatureEvents(IMasterFeatureHandler masterFeatureHandler, IFeatureInfo featureInfo)
		{
			// Removing before adding keeps exactly one subscription, even though this runs once
			// for each feature info of the same handler.
			masterFeatureHandler.ActionDone -= OnMasterFeatureHandlerActionDone;
			masterFeatureHandler.ActionDone += OnMasterFeatureHandlerActionDone;
			masterFeatureHandler.SetDataHandlerFacadeEvents(featureInfo);
		}

		/// <summary>
		/// Handles the master feature handler.
		/// </summary>
		/// <param name="featureHandler">Feature handler.</param>
		private void HandleMasterFeatureHandler(LinkedListNode<IMasterFeatureHandler> featureHandler)
		{
			_currentFeatureHandler = featureHandler;
			featureHandler.Value.HandleFeatureInfos(ReadWriteStatus.New, false, false);
		}// HandleMasterFeatureHandler

		/// <summary>
		/// Handles the next master feature handler or handles the statuses.
		/// </summary>
		private void HandleNextOrStatuses()
		{
			var nextLinkedListNode = _currentFeatureHandler?.Next;
			if (nextLinkedListNode != null)
			{
				HandleMasterFeatureHandler(nextLinkedListNode);
				return;
			}

			// A device stays Failed if any feature failed. Every other state becomes Done.
			switch (_deviceUnderProcess.ExportState)
			{
				case ExportProcessState.Failed:
					break;
				default:
					_deviceUnderProcess.ExportState = ExportProcessState.Done;
					break;
			}

			// Data is stored even for a failed device, so it can hold partial results.
			_deviceUnderProcess.ExportData = _serializedFeatureList;

			_devicesToProcess.Remove(_deviceUnderProcess);

			// The next device is started from inside this callback chain, so the whole export
			// continues on whichever thread raised the events.
			if (_devicesToProcess.Any())
			{
				Begin();
			}
			else
			{
				IsExporting = false;
				HandleExportDone();
			}
		}// HandleNextOrStatuses

		/// <summary>
		/// Called when an actions has completed for a specific feature so that the
		/// next feature can be handled or the statuses needs to be handled.
		/// </summary>
		/// <param name="sender">Object reference.</param>
		/// <param name="e">Event arguments.</param>
		private void OnMasterFeatureHandlerActionDone(object sender, MasterFeatureHandlerResultEventArgs e)
		{
			// A null current handler means no feature has been started yet, so the event is
			// ignored.
			var currentFeatureHandler = _currentFeatureHandler;
			if (currentFeatureHandler == null)
			{
				return;
			}
			foreach (var featureInfo in _currentFeatureHandler.Value.FeatureInfos)
			{
				_currentFeatureHandler.Value.RemoveDataHandlerFacadeEvents(featureInfo);
			}

			var masterFeatureHandler = (IMasterFeatureHandler) sender;
			foreach (var featureInfo in masterFeatureHandler.FeatureInfos)
			{
				// Check for error.
				if (e.ResultEventArgs.Any(r => r.Success != Success.OK))
				{
					if (featureInfo.ScriptHandler.FeatureId != FeatureSet.CalmeVio.FeatureId)
					{
						_deviceUnderProcess.ExportState = ExportProcessState.Failed;
					}
				}

				_serializedFeatureList.AddRange(featureInfo.ScriptHandler.Model.Serialize());
			}

			HandleNextOrStatuses();
		}// OnMasterFeatureHandlerActionDone

		/// <summary>
		/// Updates the state of the device process.
		/// </summary>
		/// <param name="devices">Devices having their state changed.</param>
		/// <param name="state">New state.</param>
		private void UpdateExportState(IEnumerable<IExportDevice> devices, ExportProcessState state)
		{
			foreach (var exportDevice in devices)
			{
				exportDevice.ExportState = state;
			}
		}// UpdateExportState

		private void HandleExportDone()
		{
			IsExporting = false;

			// Once ExportClosing has been called, the finished notification is suppressed.
			// IsExporting is still cleared.
			if (_exportIsClosing)
			{
				return;
			}

			// The handler is copied to a local first, so a concurrent unsubscribe cannot null it
			// between the check and the call.
			var eventHandler = ActionFinished;
			if (eventHandler == null)
			{
				return;
			}

			eventHandler(this, new EventArgs());
		}//HandleExportDone

		#endregion
	}

	// class ExportFeatureHandler
}
