namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the DriverTemperatureProtection feature reads.
    /// </summary>
    public interface IPropertiesDriverTemperatureProtection
    {
        bool? DtlHideShutdown { get; }

        bool? HideEnable { get; }

        int? MaxShutDown { get; }

        int? MaxStartDim { get; }

        int? MaxStopDim { get; }

        int? MinimumDimLevel { get; }
    }
}
