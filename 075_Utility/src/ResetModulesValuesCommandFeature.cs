/*
 * Reset command keys come from v.dq. ResetEnabled here passes 5033, not the 9448 of
 * EnergyMeterFeatures.ResetEnabled, and LongName and ShortName share 5029.
 */
namespace Utility
{
    public class ResetModulesValuesCommandFeature : IFeatures
    {
        public string FeatureId { get { return v.dq(5105); } }
        public string Values { get { return v.dq(9407); } }
        public string SetLampUpTime { get { return v.dq(5023); } }
        public string ResetEnabled { get { return v.dq(5033); } }
        public string LongName { get { return v.dq(5029); } }
        public string ShortName { get { return v.dq(5029); } }
    }
}
