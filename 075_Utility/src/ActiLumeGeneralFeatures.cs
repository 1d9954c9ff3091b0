/*
 * Supplies the fixed string keys of the general ActiLume settings group. Each instance property
 * returns a constant, so instances hold no state and any two are interchangeable. The static id
 * lets callers get the group's key without creating an instance.
 */
namespace Utility
{
    public class ActiLumeGeneralFeatures : IFeatures
    {
        public static string FeatureIdValue { get { return "ACTLGEN"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string Values { get { return "VAL"; } }
        public string LongName { get { return "ACTLTEXTG"; } }
        public string ShortName { get { return "ACTLTEXTG"; } }
        public string Region { get { return "ACTLREGION"; } }
        public string Mode { get { return "MODE"; } }
        public string CalibratedSetpoint { get { return "SETPT"; } }
        public string DaliConfig { get { return "DALINFIGREG"; } }
        public string SendHvacMessages { get { return "SENDHVACMSG"; } }
        public string OccupancySharing { get { return "SHARE"; } }
        public string FadeTime { get { return "FT"; } }
        public string IrChannel { get { return "DALIIROPTREG"; } }
        /// <summary>
        /// Returns the same string as BurnInFeatures.FeatureIdValue.
        /// </summary>
        public string BurnIn { get { return "BURNIN"; } }
        public string WalkTest { get { return "WALK"; } }
    }
}
