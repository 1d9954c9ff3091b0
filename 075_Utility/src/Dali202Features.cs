/*
 * Gives the names of the DALI emergency settings: the emergency level, the prolong time, the test
 * intervals and timeout, the lamp times and Values.
 */
namespace Utility {
    public class Dali202Features : IFeatures {
        public string FeatureId => v.dq(3709);

        public string LongName => v.dq(3701);

        public string ShortName => v.dq(3610);

        public string EmergencyLevel => v.dq(3601);

        public string ProlongTime => v.dq(3643);

        public string FunctionTestInterval => v.dq(3784);

        public string DurationTestInterval => v.dq(3795);

        public string TestExecutionTimeout => v.dq(3814);

        public string LampEmergencyTime => v.dq(3721);

        public string LampTotalOperationTime => v.dq(3743);

        public string Values => v.dq(9407);
    }
}
