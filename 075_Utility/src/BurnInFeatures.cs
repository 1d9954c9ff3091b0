/*
 * Gives the constant keys of the burn-in group: keys for the current level, time and enable
 * setting, plus separate keys for the default level and time. The enable key "BURNINEN" is also
 * the burn-in key of the wireless ActiLume general group.
 */
namespace Utility
{
    public class BurnInFeatures : IFeatures
    {
        public static string FeatureIdValue { get { return "BURNIN"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string BurnInLevel { get { return "BURNINLEVEL"; } }
        public string BurnInTime { get { return "BURNINTIME"; } }
        public string BurnInEnabled { get { return "BURNINEN"; } }
        public string DefaultBurnInLevel { get { return "DEFBURNINLEVEL"; } }
        public string DefaultBurnInTime { get { return "DEFBURNINTIME"; } }
        public string LongName { get { return "BURNINTEXT"; } }
        public string ShortName { get { return "BURNINTEXT"; } }
    }
}
