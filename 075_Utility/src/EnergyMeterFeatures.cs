/*
 * Every getter except AutoReset calls v.dq with a fixed number each time it is read, so the class
 * holds no state and any two instances answer alike. The keys cover energy and power readings,
 * their unit keys and the reset switch. Values passes 9407, the same number that the Values
 * properties of many other feature classes pass.
 */
namespace Utility
{
    public class EnergyMeterFeatures : IFeatures
    {
        public string FeatureId { get { return v.dq(2852); } }
        public string EnergyConsumed { get { return v.dq(8784); } }
        public string EnergyConsumedTotal { get { return v.dq(8817); } }
        public string ActiveEnergyResettable { get { return v.dq(8834); } }
        /// <summary>
        /// Three unit keys sit close together but differ: UnitForPower passes 8553,
        /// UnitForEnergyResettable 8548 and UnitForEnergy 8543. Keep each property tied to its own
        /// number.
        /// </summary>
        public string UnitForPower { get { return v.dq(8553); } }
        public string ActiveEnergy { get { return v.dq(8882); } }
        public string ResetEnabled { get { return v.dq(9448); } }
        /// <summary>
        /// The automatic reset is the reset enable: one key under both names.
        /// </summary>
        public string AutoReset { get { return ResetEnabled; } }
        public string LongName { get { return v.dq(2864); } }
        /// <summary>
        /// LongName and ShortName share 2864, which is distinct from FeatureId's 2852.
        /// </summary>
        public string ShortName { get { return v.dq(2864); } }
        public string ActualPowerConsumption { get { return v.dq(11248); } }
        public string UnitOfEnergyConsumedTotal { get { return v.dq(8922); } }
        public string UnitOfEnergyConsumed { get { return v.dq(8751); } }
        public string ActivePower { get { return v.dq(11168); } }
        public string UnitForEnergyResettable { get { return v.dq(8548); } }
        public string UnitForEnergy { get { return v.dq(8543); } }
        public string ApparentEnergy { get { return v.dq(8460); } }
        public string ApparentEnergyResettable { get { return v.dq(8477); } }
        public string ApparentPower { get { return v.dq(8484); } }
        public string ActiveEnergyLoadside { get { return v.dq(8502); } }
        public string ActiveEnergyLoadsideResettable { get { return v.dq(8665); } }
        public string ActivePowerLoadside { get { return v.dq(8698); } }
        public string Values { get { return v.dq(9407); } }
    }
}
