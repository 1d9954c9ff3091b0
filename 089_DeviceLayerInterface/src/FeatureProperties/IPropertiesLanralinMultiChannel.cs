namespace DeviceLayerInterface.FeatureProperties
{
    /// <summary>
    /// The device properties the LanralinMultiChannel feature reads.
    /// </summary>
    public interface IPropertiesLanralinMultiChannel
    {
        int? MultiChannelLanralinMinCurrentChannel1 { get; }

        int? MultiChannelLanralinMaxCurrentChannel1 { get; }

        int? MultiChannelLanralinMinCurrentChannel2 { get; }

        int? MultiChannelLanralinMaxCurrentChannel2 { get; }

        int? MultiChannelLanralinMinCurrentChannel3 { get; }

        int? MultiChannelLanralinMaxCurrentChannel3 { get; }

        int? MultiChannelLanralinMinCurrentChannel4 { get; }

        int? MultiChannelLanralinMaxCurrentChannel4 { get; }

        int? MultiChannelLanralinMinCurrentChannel5 { get; }

        int? MultiChannelLanralinMaxCurrentChannel5 { get; }

        int? MultiChannelLanralinMinCurrentChannel6 { get; }

        int? MultiChannelLanralinMaxCurrentChannel6 { get; }

        int? MultiChannelLanralinMinCurrentSum { get; }

        int? MultiChannelLanralinMaxCurrentSum { get; }

        int? MultiChannelMaxNumberOfChannels { get; }
    }
}
