namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the NtcOnLedSet feature reads.
    /// </summary>
    public interface IPropertiesNtcOnLedSet
    {
        int? DimStartStopDelta { get; }

        int? LedSetMaxResistorValue { get; }

        int? LedSetMinResistorValue { get; }

        bool? ShowLanralinWarningOnNtcOnLedSetTab { get; }

        bool? ShutdownTemperatureMtpConfigurable { get; }
    }
}
