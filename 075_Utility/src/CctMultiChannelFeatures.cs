/*
 * Holds the constant keys of the multi-channel CCT group: minimum and maximum CCT, warm and cold
 * efficacy, the curve count and records, and warm and cold percentage keys. ShortName returns
 * FeatureId, which returns the static key.
 */
namespace Utility
{
    public class CctMultiChannelFeatures : IFeatures
    {
        public static string FeatureIdValue { get { return "TUNM"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string LongName { get { return "TUNMT"; } }
        public string ShortName { get { return FeatureId; } }
        public string DefaultValues { get { return "TUNMD"; } }
        public string MinCctValue { get { return "MINCCT"; } }
        public string MaxCctValue { get { return "MAXCCT"; } }
        public string CctValue { get { return "CCTTEXT"; } }
        public string WarmEfficacy { get { return "CWWARMW"; } }
        public string ColdEfficacy { get { return "CWCOLDW"; } }
        public string NumberOfCctCurves { get { return "NUMOFCURV"; } }
        public string CurveRecords { get { return "CRVE"; } }
        public string CurveValue { get { return "CURVEDUMMY"; } }
        public string WarmPercentage { get { return "WPP"; } }
        public string ColdPercentage { get { return "CPP"; } }
        /// <summary>
        /// Shares "VAL" with many other groups, while DefaultValues uses a key specific to this
        /// group.
        /// </summary>
        public string Values { get { return "VAL"; } }
    }
}
