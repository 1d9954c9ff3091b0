/*
 * Gives the parameter names used as keys by this feature; each property reads ParameterNameStrings
 * again on every access.
 */
namespace FeatureLanralinMultiChannel
{
    public static class LanralinMultiChannelParameters
    {
        public static string LanralinChannels => ParameterNameStrings.LanralinChannels;

        public static string LanralinChannel => ParameterNameStrings.LanralinChannel;

        public static string NumberOfActiveChannels => ParameterNameStrings.NumberOfActiveChannels;
    }
}
