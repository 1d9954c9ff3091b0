namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the Diagnostics feature reads.
    /// </summary>
    public interface IPropertiesDiagnostics
    {
        int? NtcBeta { get; }

        int? NtcResistance { get; }
    }
}
