/*
 * Lists the constant keys of the wired ActiLume general group; every property returns a literal,
 * so instances carry no state. Its instance FeatureId equals that of ActiLumeGeneralFeatures, so
 * comparing instance ids cannot tell the two groups apart; only the static key can. It adds keys
 * that the plain general group lacks, such as the night mode and local sensing entries.
 */
namespace Utility
{
    public class ActiLumeWiredGeneralFeatures : IFeatures
    {
        public string FeatureId { get { return "ACTLGEN"; } }

        /// <summary>
        /// The catalogue key of this group. The id above is shared with other ActiLume groups, so
        /// the key differs from it to stay unique.
        /// </summary>
        public static string FeatureIdValue { get { return "ACTLWIREDGEN"; } }
        public string Values { get { return "VAL"; } }
        public string NightModeValues { get { return "ACTLNIGHTVALS"; } }
        public string LongName { get { return "ACTLTEXTG"; } }
        public string ShortName { get { return "ACTLTEXTG"; } }
        /// <summary>
        /// Returns the string that ActiLumeGeneralFeatures exposes as DaliConfig.
        /// </summary>
        public string Configuration { get { return "DALINFIGREG"; } }
        public string Mode { get { return "MODE"; } }
        public string IrChannel { get { return "DALIIROPTREG"; } }
        public string Region { get { return "ACTLREGION"; } }
        public string OccupancySharing { get { return "SHARE"; } }
        public string LocalDaylightSensing { get { return "LOCALDS"; } }
        public string LocalPresenceSensing { get { return "LOCALPS"; } }
        public string PresenceSensorSensitivity { get { return "PRESSENSTXT"; } }
        public string CalibratedSetpoint { get { return "SETPT"; } }
        public string NightModeHoldTime { get { return "NMHT"; } }
        public string NightModeBackgroundLevel { get { return "NMBC"; } }
        public string NightModeProlongTime { get { return "NMPT"; } }
        public string SendHvacMessages { get { return "SENDHVACMSG"; } }
        public string DaliOccupancyReporting { get { return "DALIOCUREPT"; } }
    }
}
