using System;
using System.Collections.Generic;

namespace FeaturesHandler.Export
{
    /// <summary>
    ///     An exportable device
    /// </summary>
    public class ExportDevice : IExportDevice
    {
        private ExportSupportedState _supportedState;
        private ExportProcessState _state;
        private bool _selected;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="dev"></param>
        public ExportDevice(DeviceLayerInterface.IDevice dev)
        {
            Device = dev;
        }

        #region IExportDevice Members

        /// <summary>
        ///     Changed event for process state
        /// </summary>
        public event EventHandler ExportStateChanged;

        /// <summary>
        ///     Changed event for supported state
        /// </summary>
        public event EventHandler SupportedStateChanged;

        /// <summary>
        ///     Changed event for selected state
        /// </summary>
        public event EventHandler SelectedChanged;

        /// <summary>
        ///     The device
        /// </summary>
        public DeviceLayerInterface.IDevice Device { get; private set; }

        /// <summary>
        ///     Can this device be exported
        /// </summary>
        public ExportSupportedState SupportedState
        {
            get { return _supportedState; }
            set
            {
                // Unlike Selected and ExportState, no equality check here, so assigning the same
                // value still raises SupportedStateChanged.
                _supportedState = value;
                OnSupportedStateChanged();
            }
        }
        
        /// <summary>
        ///     Is this device successfully initialized
        /// </summary>
        public bool Initialized
        {
            get
            {
                // Only the two exportable states count as initialized; every other supported state
                // reads as false.
                return _supportedState == ExportSupportedState.Exportable ||
                    _supportedState == ExportSupportedState.ExportableWithWarning;
            }
        }

        /// <summary>
        ///     Is the device selected for export
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                // Raising only on a real change keeps repeated assignments from firing
                // SelectedChanged again.
                if (_selected != value)
                {
                    _selected = value;
                    OnSelectedChanged();
                }
            }
        }

        /// <summary>
        ///     The ExportState of the device
        /// </summary>
        public ExportProcessState ExportState
        {
            get { return _state; }
            set
            {
                // Same rule as Selected: ExportStateChanged fires only when the process state
                // actually changes.
                if (_state != value)
                {
                    _state = value;
                    OnExportStateChanged();
                }
            }
        }

        /// <summary>
        ///     Gets whether the device is in dali update mode or not
        /// </summary>
        public bool IsInUpdateMode
        {
            get
            {
                // Only a NetworkLayout.DeviceNode carries the update mode flag; any other node
                // type reports false.
                if (Device.Node is NetworkLayout.DeviceNode)
                    return ((NetworkLayout.DeviceNode)Device.Node).IsInUpdateMode;
                else
                    return false;
            }
        }

        /// <summary>
        ///     Gets current export data per device
        /// </summary>
        public IEnumerable<FeatureGenerics.ViewModel.SerializedFeatureItemData> ExportData { get; set; }

        /// <summary>
        ///     Indicates whether the device operation were completed successfully or not.
        ///     If true, it indicates that the device operation (e.g. export or import) failed.
        /// </summary>
        public bool DeviceFailed { get; set; }

        #endregion

        #region Event Handling

        private void OnExportStateChanged()
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a null reference.
            var eventHandler = ExportStateChanged;
            if (eventHandler != null)
                eventHandler(this, new EventArgs());
        }

        private void OnSupportedStateChanged()
        {
            var eventHandler = SupportedStateChanged;
            if (eventHandler != null)
                eventHandler(this, new EventArgs());
        }

        private void OnSelectedChanged()
        {
            var eventHandler = SelectedChanged;
            if (eventHandler != null)
                eventHandler(this, new EventArgs());
        }

        #endregion
    }
}
