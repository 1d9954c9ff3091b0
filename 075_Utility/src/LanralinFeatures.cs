/*
 * Supplies the constant keys of this Lanralin group. Its static id is "AOCC", which both FeatureId
 * and ShortName return. Four PWM keys sit beside the plain enable and value keys.
 */
namespace Utility
{
    public class LanralinFeatures : IFeatures
    {
        public string Enabled { get { return "ENABLE"; } }
        public string Value { get { return "VAL"; } }
        public static string FeatureIdValue { get { return "AOCC"; } }
        public string FeatureId { get { return FeatureIdValue; } }
        public string LongName { get { return "AOCCT"; } }
        public string ShortName { get { return FeatureId; } }
        public string PwmEnabled { get { return "AOCPWMENABLE"; } }
        public string PwmCtrl { get { return "AOCPWMC"; } }
        public string PwmPulseWidth { get { return "AOCPWMDUTY"; } }
        public string PwmPeriod { get { return "AOCPWMPERIOD"; } }
    }
}
