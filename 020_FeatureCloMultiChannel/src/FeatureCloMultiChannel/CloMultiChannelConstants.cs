namespace FeatureCloMultiChannel
{
    /// <summary>
    /// Script ids that the device's feature description names for this feature.
    /// </summary>
    internal static class FeatureComponents
    {
        public const string FEATURE_COMPONENT_SCRIPT = nameof(FEATURE_COMPONENT_SCRIPT);
    }

    /// <summary>
    /// Limits of the channel schedules: each channel holds MAXSCOOPTIME scenes, one per step.
    /// </summary>
    internal static class FeatureScoopConfigurationOffchannelScheduler
    {
        public const int MAXSCOOPTIME = 16;
        public const int STEPVALUE = 1;
        public const int MAXPOWERLEVEL = 100;
        public const int MAXNUMBEROFCHANNELS = 6;
    }

    internal static class FeatureScoopScripts
    {
        public const int DEFAULTNUMBEROFACTIVESCHEDULERS = 1;
        public const int MINVALUENUMBEROFACTIVESCHEDULERS = 1;
    }
}
