namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the CloMultiChannel feature reads.
    /// </summary>
    public interface IPropertiesCloMultiChannel
    {
        int? BurninHoursClipInterval { get; }

        int? MaxPowerLevel { get; }

        int? MultiChannelMaxNumberOfChannels { get; }
    }
}
