namespace Utility
{
    /// <summary>
    /// General-setting keys for the wireless variant. It shares the general feature id but uses its
    /// own key for burn-in.
    /// </summary>
    public class ActiLumeWirelessGeneralFeatures : IFeatures
    {
        public string FeatureId { get { return "ACTLGEN"; } }

        /// <summary>
        /// The catalogue key of this group. The id above is shared with other ActiLume groups, so
        /// the key differs from it to stay unique.
        /// </summary>
        public static string FeatureIdValue { get { return "ACTLWIRELESSGEN"; } }
        public string Values { get { return "VAL"; } }
        public string LongName { get { return "ACTLTEXTG"; } }
        public string ShortName { get { return "ACTLTEXTG"; } }
        public string Region { get { return "ACTLREGION"; } }
        public string Mode { get { return "MODE"; } }
        public string CalibratedSetpoint { get { return "SETPT"; } }
        public string IrChannel { get { return "DALIIROPTREG"; } }
        /// <summary>
        /// Differs from the wired general set, which keys burn-in as "BURNIN".
        /// </summary>
        public string BurnIn { get { return "BURNINEN"; } }
        public string SetpointCorrectionFactor { get { return "SCFC"; } }
        public string OccupancyModeOverride { get { return "OCU_MODE_OVR"; } }
    }
}
