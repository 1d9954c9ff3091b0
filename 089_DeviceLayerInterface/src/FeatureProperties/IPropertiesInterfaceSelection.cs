using System.Collections.Generic;

namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the InterfaceSelection feature reads.
    /// </summary>
    public interface IPropertiesInterfaceSelection
    {
        List<string> AvailableInterfaces { get; }

        bool? SupportsAmpDim { get; set; }

        bool? SupportsLineSwitch { get; set; }

        bool? SupportsMinDimLevel { get; set; }
    }
}
