/*
 * Gives the constant keys of the ActiLume scene group. The instance id returns the static one, so
 * both yield the same string. Values reuses the "VAL" key that the general group also returns.
 */
namespace Utility
{
    public class ActiLumeSceneFeatures : IFeatures
    {
        public static string FeatureIdValue { get { return "ACTLSCENE"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string Values { get { return "VAL"; } }
        public string LongName { get { return "ACTLSTEXTG"; } }
        public string ShortName { get { return "SCENET"; } }
        public string GroupDimLevel { get { return "GRPDL"; } }
        public string GroupEnableDaylight { get { return "GRPDEL"; } }
        public string GroupOverrideDaylight { get { return "GRPDODL"; } }
        public string Reset { get { return "SCENERESET"; } }
    }
}
