/*
 * Gives the names of a communication box's settings: photocell levels, lamp life, dimming
 * interface, driver and lamp counts, lamp technology and gain. FeatureId, LongName and ShortName
 * all pass 1407.
 */
namespace Utility {
    public class ComBoxFeatures : IFeatures {
        public string FeatureId => v.dq(1407);

        public string LongName => v.dq(1407);

        public string ShortName => v.dq(1407);

        public string IntelligentLuminaire => v.dq(1392);

        /// <summary>
        /// Passes 12936, the same number DloDlsFeatures uses for its Switching.
        /// </summary>
        public string Switching => v.dq(12936);

        public string PhotocellOnLevel => v.dq(1307);

        public string PhotocellOffLevel => v.dq(1322);

        public string LampLifeTime => v.dq(1336);

        public string DimmingInterface => v.dq(1483);

        public string NumberOfDrivers => v.dq(1498);

        public string NumberOfLamps => v.dq(1514);

        public string LampTechnology => v.dq(1508);

        public string LuxLumGain => v.dq(1525);

        /// <summary>
        /// Passes 9407, as the Values getters of the other feature classes do.
        /// </summary>
        public string Values => v.dq(9407);
    }
}
