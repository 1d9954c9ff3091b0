using System.Collections.Generic;

namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the Lpt feature reads.
    /// </summary>
    public interface IPropertiesLpt
    {
        List<byte> LptTestIdMask { get; }
    }
}
