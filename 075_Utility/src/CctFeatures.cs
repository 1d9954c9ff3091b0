/*
 * Supplies the constant keys of this CCT group. ShortName goes through FeatureId to the static
 * key, so all three match.
 */
namespace Utility
{
    public class CctFeatures : IFeatures
    {
        public static string FeatureIdValue { get { return "TUN"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string LongName { get { return "TUNT"; } }
        public string ShortName { get { return FeatureId; } }
        public string Values { get { return "TUNV"; } }
        public string CctTotalList { get { return "CCTTOTLIST"; } }
        /// <summary>
        /// Each numbered key is a separate literal property and there is no indexed accessor, so a
        /// caller picking a key by number must choose the property itself.
        /// </summary>
        public string CctValue1 { get { return "CCT_1"; } }
        public string CctValue2 { get { return "CCT_2"; } }
        public string CctValue3 { get { return "CCT_3"; } }
        public string CctValue4 { get { return "CCT_4"; } }
        public string CctValue5 { get { return "CCT_5"; } }
        public string CctValue6 { get { return "CCT_6"; } }
        public string CctValue7 { get { return "CCT_7"; } }
        public string CctValue8 { get { return "CCT_8"; } }
        public string CctValue9 { get { return "CCT_9"; } }
        public string CctValue10 { get { return "CCT_10"; } }
    }
}
