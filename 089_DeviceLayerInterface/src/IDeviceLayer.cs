using System;
using System.Collections.Generic;
using NetworkLayout;
using Utility;

namespace DeviceLayerInterface
{
    /// <summary>
    /// The devices of the network and the one selected for work.
    /// </summary>
    public interface IDeviceLayer
    {
        IDevice SelectedDevice { get; }

        IMemoryBankLoader MemBankLoader { get; }

        List<IDevice> GetPhysicalDevices();

        event EventHandler DevicesLoaded;

        void LoadDevices(NetworkNode rootNode, ApplicationProfile applicationType);

        void ClearDevices();
    }
}
