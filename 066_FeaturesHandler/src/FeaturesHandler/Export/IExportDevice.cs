using System;
using System.Collections.Generic;
using DeviceLayerInterface;
using FeatureGenerics.ViewModel;

namespace FeaturesHandler.Export
{
    /// <summary>
    /// A device offered for an export, with its state and the data exported from it
    /// (<see cref="ExportDevice"/>).
    /// </summary>
    public interface IExportDevice
    {
        event EventHandler ExportStateChanged;

        event EventHandler SupportedStateChanged;

        event EventHandler SelectedChanged;

        IDevice Device { get; }

        ExportSupportedState SupportedState { get; set; }

        bool Initialized { get; }

        bool Selected { get; set; }

        ExportProcessState ExportState { get; set; }

        bool IsInUpdateMode { get; }

        IEnumerable<SerializedFeatureItemData> ExportData { get; set; }

        bool DeviceFailed { get; set; }
    }
}
