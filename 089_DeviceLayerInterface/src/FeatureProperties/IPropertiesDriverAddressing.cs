namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the DriverAddressing feature reads.
    /// </summary>
    public interface IPropertiesDriverAddressing
    {
        byte? NrOfDmxPersonalities { get; }
    }
}
