using System;
using System.Collections.Generic;

namespace FeaturesHandler.Export
{
    /// <summary>
    /// The devices offered for an export, as the export view shows them (<see cref="ExportViewModel"/>).
    /// </summary>
    public interface IExportViewModel
    {
        event EventHandler ViewModelChanged;

        event EventHandler DeviceSelectionChanged;

        IEnumerable<IExportDevice> Devices { get; }

        void AddSelectedDevice(IExportDevice dev);

        void ClearSelectedDevices();
    }
}
