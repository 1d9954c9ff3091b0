/*
 * Gives the names of driver temperature protection: an enable switch and the start-dim, stop-dim
 * and shutdown points, plus the dim level.
 */
namespace Utility {
    public class DriverTemperatureProtection : IFeatures {
        public string FeatureId => v.dq(3203);

        public string LongName => v.dq(3247);

        public string ShortName => v.dq(3254);

        public string Values => v.dq(9407);

        public string Enabled => v.dq(9432);

        public string StartDim => v.dq(2890);

        public string StopDim => v.dq(2881);

        public string ShutDown => v.dq(2905);

        public string DimLevel => v.dq(9067);
    }
}
