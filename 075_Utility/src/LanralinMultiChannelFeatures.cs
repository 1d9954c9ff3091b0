/*
 * Supplies the constant keys of the multi-channel Lanralin group. Here the static id is
 * "LANRALIN", while the long name "AOCM" differs from the "AOCC" id of LanralinFeatures. The group
 * adds channel count, channel and level keys.
 */
namespace Utility
{
    public class LanralinMultiChannelFeatures : IFeatures
    {
        public string Enabled { get { return "ENABLE"; } }
        public static string FeatureIdValue { get { return "LANRALIN"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string LongName { get { return "AOCM"; } }
        public string ShortName { get { return FeatureId; } }
        public string NumberOfActiveChannels { get { return "NACH"; } }
        public string Channels { get { return "CH"; } }
        public string Values { get { return "VAL"; } }
        public string Current { get { return "LEVEL"; } }
    }
}
