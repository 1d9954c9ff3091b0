namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the Clo feature reads.
    /// </summary>
    public interface IPropertiesClo
    {
        int? BurninHoursClipInterval { get; }

        int? MaxPowerLevel { get; }
    }
}
