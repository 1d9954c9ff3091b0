// Stand-in for the device-notification part of LibUsbDotNet, which the package registry does
// not serve. It holds only the members the program calls. No device arrives or leaves unless a
// caller hands a notification to StandInDeviceNotifier.Notify.
using System;
using LibUsbDotNet.DeviceNotify.Info;

namespace LibUsbDotNet.DeviceNotify
{
    public enum EventType
    {
        DeviceArrival = 0x8000,
        DeviceQueryRemove = 0x8001,
        DeviceRemoveComplete = 0x8004
    }

    public interface IDeviceNotifier
    {
        event EventHandler<DeviceNotifyEventArgs> OnDeviceNotify;
    }

    public static class DeviceNotifier
    {
        public static IDeviceNotifier OpenDeviceNotifier()
        {
            return new StandInDeviceNotifier();
        }
    }

    /// <summary>
    /// The notifier OpenDeviceNotifier hands out; Notify raises a notification to its handlers.
    /// </summary>
    public class StandInDeviceNotifier : IDeviceNotifier
    {
        public event EventHandler<DeviceNotifyEventArgs> OnDeviceNotify;

        public void Notify(DeviceNotifyEventArgs e)
        {
            OnDeviceNotify?.Invoke(this, e);
        }
    }

    public class DeviceNotifyEventArgs : EventArgs
    {
        public DeviceNotifyEventArgs(EventType eventType, IUsbDeviceNotifyInfo device)
        {
            EventType = eventType;
            Device = device;
        }

        public EventType EventType { get; }

        public IUsbDeviceNotifyInfo Device { get; }
    }
}

namespace LibUsbDotNet.DeviceNotify.Info
{
    public interface IUsbDeviceNotifyInfo
    {
        int IdVendor { get; }
        int IdProduct { get; }
        string SerialNumber { get; }
        string Name { get; }
    }
}
