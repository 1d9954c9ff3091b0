/*
 * LSI keys come from v.dq, plus one script id constant. GetLightSensorInfo is a const whose value,
 * through nameof, is its own name: renaming the constant changes the string, and callers copy it
 * at compile time.
 */
namespace Utility
{
    public class LsiFeatures : IFeatures
    {
        /// <summary>
        /// FeatureId and ShortName share 2500.
        /// </summary>
        public string FeatureId { get { return v.dq(2500); } }
        public string LongName { get { return v.dq(2520); } }
        public string ShortName { get { return v.dq(2500); } }
        public string Enabled { get { return v.dq(9432); } }
        public string Mode { get { return v.dq(10301); } }
        public string ActiveDimLevel { get { return v.dq(10443); } }
        public string InactiveDimLevel { get { return v.dq(10475); } }
        public string Polarity { get { return v.dq(10383); } }
        /// <summary>
        /// The fade times pass the same numbers as in LineSwitchFeatures, while HoldOffDelay and
        /// SwitchOffDelay have numbers of their own.
        /// </summary>
        public string FadeOnTime { get { return v.dq(11349); } }
        public string HoldOffDelay { get { return v.dq(10397); } }
        public string FadeOffTime { get { return v.dq(11284); } }
        public string SwitchOffDelay { get { return v.dq(10425); } }
        public string EnableOutputOff { get { return v.dq(14169); } }

        /// <summary>
        /// Script ids the device's feature description names.
        /// </summary>
        public const string GetLightSensorInfo = nameof(GetLightSensorInfo);
    }
}
