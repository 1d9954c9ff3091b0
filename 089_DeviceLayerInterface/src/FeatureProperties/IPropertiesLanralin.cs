namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the Lanralin feature reads.
    /// </summary>
    public interface IPropertiesLanralin
    {
        LanralinDefaultMode? LanralinDefaultMode { get; }

        LanralinEnablingMode? LanralinEnablingMode { get; }

        int? LanralinMaxCurrent { get; }

        int? LanralinMinCurrent { get; }

        bool? ShowNtcOnLedSetWarningOnLanralinTab { get; }
    }
}
