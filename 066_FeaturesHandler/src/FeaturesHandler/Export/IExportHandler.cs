using System;
using DeviceLayerInterface;
using CancellationToken = Utility.Types.CancellationToken;

namespace FeaturesHandler.Export
{
    /// <summary>
    /// Exports the data of the devices added to it, on a thread of its own
    /// (<see cref="Feature.ExportFeatureHandler"/>, <see cref="Diagnostics.ExportDiagnosticsHandler"/>).
    /// </summary>
    public interface IExportHandler
    {
        /// <summary>
        /// Raised when the export of all devices has ended.
        /// </summary>
        event EventHandler ActionFinished;

        bool IsExporting { get; set; }

        int ActionExecutionTryCount { get; set; }

        void AddDevice(IDevice device);

        void ClearDevices();

        void Export(UpdateDeviceLabelDelegate updateDeviceLabel, CancellationToken cancellationToken = null);

        void ExportClosing();
    }
}
