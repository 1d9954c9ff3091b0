namespace Utility
{
    /// <summary>
    /// This class and the Outdoor and Lite variants share their LongName and ShortName keys. Only
    /// FeatureId distinguishes them.
    /// </summary>
    public class MtpIndoorFeatures : IFeatures
    {
        public string Values { get { return v.dq(9407); } }
        public string DimLevel { get { return v.dq(9067); } }
        /// <summary>
        /// TempValues, Resistance and DimLevel are keys for the NTC-related settings.
        /// </summary>
        public string TempValues { get { return v.dq(9033); } }
        public string Resistance { get { return v.dq(9080); } }
        public string Enabled { get { return v.dq(9432); } }
        public string SelectedNtcSetting { get { return v.dq(8987); } }
        public string FeatureId { get { return v.dq(2248); } }
        public string LongName { get { return v.dq(2246); } }
        public string ShortName { get { return v.dq(2272); } }
        public string LedLightEnginesEnabled { get { return v.dq(11494); } }
        public string BetaValue { get { return v.dq(9081); } }
        public string ResistanceValue { get { return v.dq(9082); } }
        /// <summary>
        /// The bank that holds the NTC configuration, and where each value lies in it after the
        /// bank's header (last address, checksum, lock byte); beta and resistance take two bytes.
        /// </summary>
        public ushort CfgMemoryBank { get { return 0x6420; } }
        public byte TherapyEnableAddr { get { return 3; } }
        public byte SelectedNtcSettingAddr { get { return 4; } }
        public byte NtcBeatValueAddress { get { return 5; } }
        public byte NtcResistanceAddress { get { return 7; } }
    }
}
