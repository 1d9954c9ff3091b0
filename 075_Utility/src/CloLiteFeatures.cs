/*
 * Gives the constant keys of another CLO variant, adding keys for maximum working hours and
 * initial power level. Like CloHidFeatures, it shows CloFeatures' names but has its own id,
 * "CLOL".
 */
namespace Utility
{
    public class CloLiteFeatures : IFeatures
    {
        public string Enabled { get { return "ENABLE"; } }
        public string Values { get { return "VAL"; } }
        public static string FeatureIdValue { get { return "CLOL"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string LongName { get { return "CLOT"; } }
        public string ShortName { get { return "CLO"; } }
        public string MaximumWorkingHours { get { return "CLOLMWH"; } }
        public string InitialPowerLevel { get { return "CLOLIPOW"; } }
    }
}
