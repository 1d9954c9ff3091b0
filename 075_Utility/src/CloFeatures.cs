/*
 * Gives the constant keys of the CLO group. Its LongName, "CLOT", is reused by CloHidFeatures and
 * CloLiteFeatures, and both of those use this group's id as their ShortName.
 */
namespace Utility
{
    public class CloFeatures : IFeatures
    {
        public string Enabled { get { return "ENABLE"; } }
        public string Values { get { return "VAL"; } }
        public static string FeatureIdValue { get { return "CLO"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string LongName { get { return "CLOT"; } }
        public string ShortName { get { return FeatureId; } }
        public string BurningTime { get { return "BURNTIME"; } }
        public string DimLevel { get { return "DIMLEVEL"; } }
    }
}
