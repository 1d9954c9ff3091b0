/*
 * LED indoor product property keys come from v.dq. The current and voltage limits each come as a
 * separate Msb key and Lsb key, and each half has a number of its own.
 */
namespace Utility
{
    public class LedIndoorProductProperties : IFeatures
    {
        /// <summary>
        /// FeatureId, LongName and ShortName all pass 2717, so they ask v.dq for one key.
        /// </summary>
        public string FeatureId { get { return v.dq(2717); } }
        public string LongName { get { return v.dq(2717); } }
        public string ShortName { get { return v.dq(2717); } }
        public string MinNominalCurrentMsb { get { return v.dq(2746); } }
        public string MinNominalCurrentLsb { get { return v.dq(2381); } }
        public string MaxNominalCurrentMsb { get { return v.dq(2384); } }
        public string MaxNominalCurrentLsb { get { return v.dq(2427); } }
        public string MaxLedVoltageMsb { get { return v.dq(2318); } }
        public string MaxLedVoltageLsb { get { return v.dq(2333); } }
        public string DeltaDimStartStop { get { return v.dq(2348); } }
    }
}
