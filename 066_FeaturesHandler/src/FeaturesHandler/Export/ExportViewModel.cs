using System;
using System.Collections.Generic;

namespace FeaturesHandler.Export
{
    /// <summary>
    ///     Contains group of Exportable devices
    /// </summary>
    public class ExportViewModel : IExportViewModel
    {
        private readonly List<IExportDevice> _devices = new List<IExportDevice>();

        #region IExportViewModel Members

        /// <summary>
        ///     Event raised if the list of exportable devices or their supported state changed
        /// </summary>
        public event EventHandler ViewModelChanged;

        /// <summary>
        ///     Event raised if the selection changed
        /// </summary>
        public event EventHandler DeviceSelectionChanged;

        /// <summary>
        ///     Selected devices
        /// </summary>
        public IEnumerable<IExportDevice> Devices
        {
            get { return _devices; }
        }

        /// <summary>
        ///     Add a selected device
        /// </summary>
        /// <param name="dev"></param>
        public void AddSelectedDevice(IExportDevice dev)
        {
            _devices.Add(dev);
            // Supported state changes are forwarded as ViewModelChanged, selection changes as
            // DeviceSelectionChanged; ExportStateChanged is not forwarded.
            dev.SupportedStateChanged += OnSelectedExportDeviceStateChanged;
            dev.SelectedChanged += OnExportDeviceSelectionChanged;

            // Adding a device changes the list, so listeners are told at once. Adding the same
            // device twice lists it twice and subscribes it twice, so one change then raises two
            // events.
            OnSelectedExportDeviceStateChanged();
        }

        /// <summary>
        ///     Clear the list of selected devices
        /// </summary>
        public void ClearSelectedDevices()
        {
            foreach (IExportDevice dev in _devices)
            {
                // Unsubscribing before the clear stops removed devices from raising events on this
                // view model afterwards.
                dev.SupportedStateChanged -= OnSelectedExportDeviceStateChanged;
                dev.SelectedChanged -= OnExportDeviceSelectionChanged;
            }

            _devices.Clear();
            // Raised even when the list was already empty.
            OnSelectedExportDeviceStateChanged();
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Adapts the event signature to the parameterless raiser so the internal calls and the
        /// device events share one path.
        /// </summary>
        private void OnSelectedExportDeviceStateChanged(object sender, EventArgs eventArgs)
        {
            OnSelectedExportDeviceStateChanged();
        }

        private void OnExportDeviceSelectionChanged(object sender, EventArgs args)
        {
            OnExportDeviceSelectionChanged();
        }

        private void OnSelectedExportDeviceStateChanged()
        {
            var eventHandler = ViewModelChanged;
            if (eventHandler != null)
                eventHandler(this, new EventArgs());
        }

        private void OnExportDeviceSelectionChanged()
        {
            var eventHandler = DeviceSelectionChanged;
            if (eventHandler != null)
                eventHandler(this, new EventArgs());
        }

        #endregion
    }
}
