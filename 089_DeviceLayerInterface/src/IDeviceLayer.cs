using System.Collections.Generic;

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
    }
}
