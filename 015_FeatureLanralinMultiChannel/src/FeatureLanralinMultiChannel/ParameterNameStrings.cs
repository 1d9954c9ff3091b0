namespace FeatureLanralinMultiChannel
{
    /// <summary>
    /// Names of the parameters in the view model's parameter dictionary.
    /// </summary>
    internal static class ParameterNameStrings
    {
        internal static string LanralinChannels => "LanralinChannels";

        internal static string LanralinChannel => "LanralinChannel";

        internal static string NumberOfActiveChannels => "NumberOfActiveChannels";
    }
}
