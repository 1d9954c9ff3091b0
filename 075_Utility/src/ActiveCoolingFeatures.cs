/*
 * Supplies the constant keys of the active cooling group; the instance id reads the static one, so
 * both agree. LongName and ShortName return the same string. Values shares the "VAL" key used by
 * many other groups.
 */
namespace Utility
{
    public class ActiveCoolingFeatures : IFeatures
    {
        public static string FeatureIdValue { get { return "ACTCOOL"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string LongName { get { return "ACTCTEXT"; } }
        public string ShortName { get { return "ACTCTEXT"; } }
        public string Values { get { return "VAL"; } }
        public string StartPoint { get { return "ACTCLS"; } }
        public string MaxPoint { get { return "MAXPWR"; } }
        public string MinLevel { get { return "ACTCMIN"; } }
        public string FanLevel { get { return "ACTCFS"; } }
        public string FanTemp { get { return "FANT"; } }
        public string Resistance { get { return "R25"; } }
        public string Beta { get { return "BETA"; } }
    }
}
