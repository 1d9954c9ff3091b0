/*
 * Gives the keys of a CLO variant that has only enable and reset-enable keys. It shares
 * CloFeatures' long name and uses "CLO" as its short name, but has its own id.
 */
namespace Utility
{
    public class CloHidFeatures : IFeatures
    {
        public string Enabled { get { return "ENABLE"; } }
        public string ResetEnabled { get { return "CLOHIDREN"; } }
        public static string FeatureIdValue { get { return "CLOH"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string LongName { get { return "CLOT"; } }
        public string ShortName { get { return "CLO"; } }
    }
}
