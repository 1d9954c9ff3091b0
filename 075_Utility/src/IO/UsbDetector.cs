/*
 * Reports whether a USB device with a given vendor and product id is present and which serial
 * ports belong to it, and raises events when it arrives or is removed. Presence and port queries
 * go through WMI, matching the Dependent text of Win32_USBControllerDevice against a
 * VID_xxxx&PID_xxxx pattern built from strings made in the constructor. Arrival and removal come
 * from a LibUsbDotNet device notifier, opened in the constructor and filtered to the same ids.
 * Notifications keep reaching the handler until Dispose detaches it.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;
using LibUsbDotNet.DeviceNotify;

namespace Utility.IO
{
    public class UsbDetector : IUsbDetector
    {
        private readonly ushort _vendorId;
        private readonly ushort _productId;
        private readonly string _vendorIdString;
        private readonly string _productIdString;
        private readonly IDeviceNotifier _notifier;

        public UsbDetector(ushort vendorId, ushort productId)
        {
            _vendorId = vendorId;
            _productId = productId;
            // Four lower-case hex digits, e.g. vendorId 1027 gives VID_0403; the two strings are
            // joined with & to form the WMI search pattern.
            _vendorIdString = $"VID_{vendorId.ToString("x4")}";
            _productIdString = $"PID_{productId.ToString("x4")}";

            // The handler is attached here, so the events can fire as soon as construction ends.
            _notifier = DeviceNotifier.OpenDeviceNotifier();
            _notifier.OnDeviceNotify += Device_NotifyEvent;
        }

        public Boolean IsConnected()
        {
            // Where WMI is not implemented (Mono) the device cannot be found, so it counts as absent.
            try
            {
                return ThisUSBDeviceIsConnected();
            }
            catch (NotImplementedException)
            {
                return false;
            }
        }

        private void Device_NotifyEvent(object sender, DeviceNotifyEventArgs e)
        {
            // The body ends in return, so it runs at most once and acts as a filter: notifications
            // with no device or another device are ignored.
            while (isConnectedDevice(e))
            {
                // Event types other than arrival and completed removal raise nothing.
                switch (e.EventType)
                {
                    // Removal is reported on the completed-removal event.
                    case (EventType.DeviceRemoveComplete):
                        OnUsbDeviceRemoved();
                        break;
                    case (EventType.DeviceArrival):
                        OnUsbDeviceInserted();
                        break;
                }
                return;
            }
        }

        /// <summary>
        /// True only when the notification carries a device whose vendor and product ids both equal
        /// the configured ones.
        /// </summary>
        private Boolean isConnectedDevice(DeviceNotifyEventArgs args)
        {
            var usbInfo = args.Device;

            if (usbInfo != null)
            {
                if (usbInfo.IdVendor == _vendorId)
                {
                    return usbInfo.IdProduct == _productId;
                }
                return false;
            }
            return false;
        }

        public List<string> GetComPortsForUsbDevice()
        {
            return GetThisUsbDeviceComPorts();
        }

        private List<string> GetThisUsbDeviceComPorts()
        {
            var arr = new List<string>();
            string deviceId = $"{_vendorIdString}&{_productIdString}";
            var scope = CreateManagementScope(Environment.MachineName, @"\root\CIMV2");
            // LIKE with % on both sides finds any controller association whose Dependent reference
            // contains the VID&PID text.
            string query = $"SELECT * FROM Win32_USBControllerDevice WHERE Dependent like '%{deviceId}%'";
            var objectQuery = new ObjectQuery(query);
            using (var searcher = new ManagementObjectSearcher(scope, objectQuery))
            {
                using (var results = searcher.Get().GetEnumerator())
                {
                    while (results.MoveNext())
                    {
                        var mo = (ManagementObject)results.Current;
                        string port = mo["Dependent"].ToString();
                        // For a Dependent value ending in COM3, the text after the last COM is 3,
                        // so the list holds port numbers without the COM prefix.
                        if (port.Contains("COM"))
                        {
                            port = port.Replace("\\\"", string.Empty);
                            port = port.Substring(port.LastIndexOf("COM", StringComparison.Ordinal) + 3);
                            arr.Add(port);
                        }
                    }
                }
            }
            return arr;
        }

        public bool ComportMatchesDevice(string port)
        {
            return ThisPortMacthesDevice(port);
        }

        private bool ThisPortMacthesDevice(string port)
        {
            var ports = SerialPort.GetPortNames().ToList();
            // A port the system does not list returns false without a WMI query; otherwise COM is
            // put back before each device port number, so COM3 matches the entry 3.
            if (ports.Contains(port))
            {
                var devicePorts = GetThisUsbDeviceComPorts();
                return devicePorts.Any(p => "COM" + p == port);
            }
            return false;
        }

        private Boolean ThisUSBDeviceIsConnected()
        {
            string deviceId = $"{_vendorIdString}&{_productIdString}";
            var scope = CreateManagementScope(Environment.MachineName, @"\root\CIMV2");
            string query = $"SELECT * FROM Win32_USBControllerDevice WHERE Dependent like '%{deviceId}%'";
            var objectQuery = new ObjectQuery(query);
            using (var searcher = new ManagementObjectSearcher(scope, objectQuery))
            {
                using (var results = searcher.Get())
                {
                    // Any matching association counts as connected; the device's ports are not
                    // examined.
                    if (results.Count > 0)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }
        
        public event EventHandler UsbDeviceInserted;

        public event EventHandler UsbDeviceRemoved;

        public void Dispose()
        {
            _notifier.OnDeviceNotify -= Device_NotifyEvent;
        }

        private void OnUsbDeviceInserted()
        {
            // Copying the delegate to a local before the null check means a handler removed in
            // between cannot turn into a null call.
            var handler = UsbDeviceInserted;
            handler?.Invoke(this, new System.EventArgs());
        }

        private void OnUsbDeviceRemoved()
        {
            var handler = UsbDeviceRemoved;
            handler?.Invoke(this, new System.EventArgs());
        }

        private ManagementScope CreateManagementScope(string machineName, string path)
        {
            var connection = new ConnectionOptions
            {
                Impersonation = ImpersonationLevel.Impersonate,
                Authentication = AuthenticationLevel.Default,
                EnablePrivileges = true
            };

            var scope = new ManagementScope {Path = new ManagementPath(@"\\" + machineName + path), Options = connection};
            // Connecting here means a connection failure is thrown from the query methods;
            // IsConnected only turns NotImplementedException into false.
            scope.Connect();
            return scope;
        }
    }
}
