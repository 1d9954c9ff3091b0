/*
 * Occupancy and daylight keys come from v.dq. ShortName's 5981 differs from LongName's 2213 and
 * FeatureId's 2199.
 */
namespace Utility
{
    public class OccupancyDaylight : IFeatures
    {
        public string FeatureId { get { return v.dq(2199); } }
        public string LongName { get { return v.dq(2213); } }
        public string ShortName { get { return v.dq(5981); } }
        public string Values { get { return v.dq(9407); } }
        /// <summary>
        /// The timing keys HoldTime, ProlongTime and GraceFading come first, then the light level,
        /// the indicator and the mode switches.
        /// </summary>
        public string HoldTime { get { return v.dq(5984); } }
        public string ProlongTime { get { return v.dq(9128); } }
        public string GraceFading { get { return v.dq(16196); } }
        public string BackgroundLightLevel { get { return v.dq(6015); } }
        public string LedIndicator { get { return v.dq(5890); } }
        public string Occupancy { get { return v.dq(5917); } }
        public string DaylightBasedControl { get { return v.dq(5931); } }
        /// <summary>
        /// OccupancyMode and EcoLevel pass numbers well above the rest of this class (14207 and
        /// 14106).
        /// </summary>
        public string OccupancyMode { get { return v.dq(14207); } }
        public string EcoLevel { get { return v.dq(14106); } }
    }
}
