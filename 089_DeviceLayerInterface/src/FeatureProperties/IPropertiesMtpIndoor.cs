namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the MtpIndoor feature reads.
    /// </summary>
    public interface IPropertiesMtpIndoor
    {
        int? DimStartStopDelta { get; }

        bool? HasLedLightEngines { get; }

        int? MinimumDimLevel { get; }

        bool? MtpEnabled { get; }

        bool? Ntc1Selectable { get; }

        bool? Ntc2Selectable { get; }

        bool? Ntc3Selectable { get; }

        bool? ShutdownTemperatureMtpConfigurable { get; }
    }
}
