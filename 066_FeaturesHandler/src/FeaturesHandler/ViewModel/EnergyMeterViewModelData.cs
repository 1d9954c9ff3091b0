using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;

namespace FeaturesHandler.ViewModel
{
    /// <summary> Viewmodel for a feature (EnergyMeter) </summary>
    public class EnergyMeterViewModelData : FeatureViewModel
    {
        /// <summary> Instantiate FeatureViewModel by its Id </summary>
        /// <param name="featureId">Feature Id</param>
        /// <param name="readableName">Display name</param>
        /// <param name="featureVersion">Feature version</param>
        /// <param name="featureIdExtension">Extra identifier if multiple feature instances of same feature type (featureIdExtension) exists for device</param>
        public EnergyMeterViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
                                      : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // A feature created by this constructor always starts with HasEnabled false, so a
            // comparison with a device reading only matches when the other instance is also not
            // enabled.
            HasEnabled = false;
            // The dictionary has to be built before SetMinMaxSettings runs. That method indexes
            // Parameters by key and would throw KeyNotFoundException on a missing entry.
            InitializeParameterDictionary();
            // Every numeric parameter starts at 0 with range 0 to ulong.MaxValue, and ResetEnabled
            // starts at false. HasActualPowerConsumption is also cleared here.
            SetMinMaxSettings();
        }

        /// <summary> DeepCopy constructor </summary>
        private EnergyMeterViewModelData(EnergyMeterViewModelData model)
                                       : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // Parameters is rebuilt here so this copy gets its own dictionary before base.Copy
            // fills it from the source model. SetMinMaxSettings is not called on this path, so the
            // values and ranges come only from what base.Copy brings over.
            InitializeParameterDictionary();
            // This calls base.Copy directly rather than the override. That skips the type check
            // and the InvokeViewModelChanged notification while the object is still being
            // constructed.
            base.Copy(model);
            // HasActualPowerConsumption lives outside Parameters, so it is copied by hand here and
            // again in Copy.
            HasActualPowerConsumption = model.HasActualPowerConsumption;
        }

        // EnergyMeter properties
        /// <summary> [Version 1][Version 2]
        /// Indicate if a reset of the accumulated energy value should be done the next time the resettable values are updated. </summary>
        public bool AutoResetEnergy { get; set; }

        // Features parameters for v1
        /// <summary> [Version 1]
        /// The accumulated energy since the last resettable energy reset. Parameter must be assigned unit through SetEnergyConsumedUnit. </summary>
        public Parameter<ulong> Energy
        {
            // A missing key throws KeyNotFoundException, and an entry stored with a different
            // generic type throws InvalidCastException. The same applies to every parameter
            // accessor below.
            get { return (Parameter<ulong>)Parameters[EnergyParameterKeys.EnergyKey]; }
        }

        /// <summary> [Version 1]
        /// The accumulated energy since the last factory reset. Parameter must be assigned unit through SetEnergyConsumedTotalUnit. </summary>
        public Parameter<ulong> EnergyTotal
        {
            get { return (Parameter<ulong>)Parameters[EnergyParameterKeys.EnergyTotalKey]; }
        }

        /// <summary> [Version 1]
        /// Actual Power consumption. </summary>
        public Parameter<ulong> ActualPowerConsumption
        {
            get { return (Parameter<ulong>)Parameters[EnergyParameterKeys.ActualPowerConsumptionKey]; }
        }

        // Features parameters for v2
        /// <summary> [Version 2]
        /// Resettable active energy consumption. Unit from SetUnitForEnergyResettable. </summary>
        public Parameter<ulong> ActiveEnergyResettableConsumption
        {
            get { return (Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyResettableConsumptionKey]; }
        }

        /// <summary> [Version 2]
        /// Total active energy consumption. Unit from SetUnitForEnergy. </summary>
        public Parameter<ulong> ActiveEnergyConsumption
        {
            get { return (Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyConsumptionKey]; }
        }

        /// <summary> [Version 2]
        /// Active power consumption. Unit from SetUnitForPower. </summary>
        public Parameter<ulong> ActivePowerConsumption
        {
            get { return (Parameter<ulong>)Parameters[EnergyParameterKeys.ActivePowerConsumptionKey]; }
        }

        /// <summary> [Version 2]
        /// Total apparent energy consumption. Unit from SetUnitForEnergy. </summary>
        public Parameter<ulong> ApparentEnergyConsumption
        {
            get { return (Parameter<ulong>)Parameters[EnergyParameterKeys.ApparentEnergyConsumptionKey]; }
        }

        /// <summary> [Version 2]
        /// Resettable apparent energy consumption. Unit from SetUnitForEnergyResettable. </summary>
        public Parameter<ulong> ApparentEnergyResettableConsumption
        {
            get { return (Parameter<ulong>)Parameters[EnergyParameterKeys.ApparentEnergyResettableConsumptionKey]; }
        }

        /// <summary> [Version 2]
        /// Apparent power consumption. Unit from SetUnitForPower. </summary>
        public Parameter<ulong> ApparentPowerConsumption
        {
            get { return (Parameter<ulong>)Parameters[EnergyParameterKeys.ApparentPowerConsumptionKey]; }
        }

        /// <summary> [Version 2]
        /// Loadside total active energy consumption. Unit from SetUnitForEnergy. </summary>
        public Parameter<ulong> ActiveEnergyLoadsideConsumption
        {
            get { return (Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyLoadsideConsumptionKey]; }
        }

        /// <summary> [Version 2]
        /// Loadside resettable active energy consumption. Unit from SetUnitForEnergyResettable. </summary>
        public Parameter<ulong> ActiveEnergyLoadsideResettableConsumption
        {
            get { return (Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyLoadsideResettableConsumptionKey]; }
        }

        /// <summary> [Version 2]
        /// Loadside active power consumption. Unit from SetUnitForPower. </summary>
        public Parameter<ulong> ActivePowerLoadsideConsumption
        {
            get { return (Parameter<ulong>)Parameters[EnergyParameterKeys.ActivePowerLoadsideConsumptionKey]; }
        }

        /// <summary> [Version 2]
        /// If true, the system is allowed to reset the energy resettable values. </summary>
        public Parameter<bool> ResetEnabled
        {
            get { return (Parameter<bool>)Parameters[EnergyParameterKeys.ResetEnabledKey]; }
        }

        /// <summary> [Version 2]
        /// Actual Power consumption. </summary>
        public bool HasActualPowerConsumption { get; set; }

        /// <summary> [Version 1][Version 2] Set the unit the "energy" is sent to from device </summary>
        /// <param name="energyConsumedUnit">The unit (value map defined by DefaultValues)</param>
        public void SetEnergyConsumedUnit(System.SByte energyConsumedUnit)
        {
            Energy.Unit = GetEnergyConsumedUnitFromEnum(energyConsumedUnit);
        }

        /// <summary> [Version 2] Set the Unit for the energy parameters to the given unit </summary>
        /// <param name="energyConsumedUnit">The unit (value map defined by DefaultValues)</param>
        public void SetUnitForEnergy(System.SByte energyConsumedUnit)
        {
            string unit = GetEnergyConsumedUnitFromEnum(energyConsumedUnit);

            // From version 2 on, the total energy unit goes to the three total-energy parameters.
            if (FeatureVersion >= 2)
            {
                ActiveEnergyConsumption.Unit = unit;
                ApparentEnergyConsumption.Unit = unit;
                ActiveEnergyLoadsideConsumption.Unit = unit;
            }
            else
            {
                // Below version 2, only ActiveEnergyResettableConsumption receives this unit.
                ActiveEnergyResettableConsumption.Unit = unit;
            }
        }

        /// <summary> [Version 2] Set the Unit for the power parameters to the given unit </summary>
        /// <param name="energyConsumedUnit">The unit (value map defined by DefaultValues)</param>
        public void SetUnitForPower(System.SByte energyConsumedUnit)
        {
            // Power codes go through the power table, not the energy table. A code outside that
            // table gives unit_undefined for all three power parameters.
            string unit = GetPowerConsumedUnitFromEnum(energyConsumedUnit);

            // Unlike the energy setters, this one does not check FeatureVersion. The three power
            // parameters always receive the unit.
            ActivePowerConsumption.Unit = unit;
            ApparentPowerConsumption.Unit = unit;
            ActivePowerLoadsideConsumption.Unit = unit;
        }

        /// <summary> [Version 1] Set the unit the "energy total" is sent to from device </summary>
        /// <param name="energyConsumedUnit">The unit (value map defined by DefaultValues)</param>
        public void SetEnergyConsumedTotalUnit(System.SByte energyConsumedUnit)
        {
            EnergyTotal.Unit = GetEnergyConsumedUnitFromEnum(energyConsumedUnit);
        }

        /// <summary> [Version 1][Version 2] Get the unit used for "Energy" from a device </summary>
        /// <returns> The unit string </returns>
        public string GetEnergyConsumedUnit()
        {
            return Energy.Unit;
        }

        /// <summary> [Version 1][Version 2] Get the unit used for "Energy Total" from a device </summary>
        /// <returns> The unit string </returns>
        public string GetEnergyConsumedTotalUnit()
        {
            return EnergyTotal.Unit;
        }

        /// <summary> [Version 2] Set the Unit for all parameters containing "EnergyResettable" in it's name to the given unit </summary>
        /// <param name="energyConsumedUnit">The unit (value map defined by DefaultValues)</param>
        public void SetUnitForEnergyResettable(System.SByte energyConsumedUnit)
        {
            string unit = GetEnergyConsumedUnitFromEnum(energyConsumedUnit);

            // From version 2 on, the resettable unit goes to the three resettable-energy
            // parameters.
            if (FeatureVersion >= 2)
            {
                ActiveEnergyResettableConsumption.Unit = unit;
                ApparentEnergyResettableConsumption.Unit = unit;
                ActiveEnergyLoadsideResettableConsumption.Unit = unit;
            }
            else
            {
                // Below version 2, only ActiveEnergyConsumption receives this unit.
                // SetUnitForEnergy and SetUnitForEnergyResettable therefore write to each other's
                // active parameter on those versions.
                ActiveEnergyConsumption.Unit = unit;
            }
        }

        /// <summary> [Version 2] Get the unit used for "ActiveEnergyResettable" from a device </summary>
        /// <returns> The unit string </returns>
        public string GetActiveEnergyResettableUnit()
        {
            return ActiveEnergyResettableConsumption.Unit;
        }

        /// <summary> [Version 2] Get the unit used for "ActiveEnergy" from a device </summary>
        /// <returns> The unit string </returns>
        public string GetActiveEnergyUnit()
        {
            return ActiveEnergyConsumption.Unit;
        }

        /// <summary> [Version 2] Get the unit used for "ActivePower" from a device </summary>
        /// <returns> The unit string </returns>
        public string GetActivePowerUnit()
        {
            return ActivePowerConsumption.Unit;
        }

        /// <summary> [Version 2] Get the unit used for "ApparentEnergy" from a device </summary>
        /// <returns> The unit string </returns>
        public string GetApparentEnergyUnit()
        {
            return ApparentEnergyConsumption.Unit;
        }

        /// <summary> [Version 2] Get the unit used for "ApparentEnergyResettable" from a device </summary>
        /// <returns> The unit string </returns>
        public string GetApparentEnergyResettableUnit()
        {
            return ApparentEnergyResettableConsumption.Unit;
        }

        /// <summary> [Version 2] Get the unit used for "ApparentPower" from a device </summary>
        /// <returns> The unit string </returns>
        public string GetApparentPowerUnit()
        {
            return ApparentPowerConsumption.Unit;
        }

        /// <summary> [Version 2] Get the unit used for "ActiveEnergyLoadside" from a device </summary>
        /// <returns> The unit string </returns>
        public string GetActiveEnergyLoadsideUnit()
        {
            return ActiveEnergyLoadsideConsumption.Unit;
        }

        /// <summary> [Version 2] Get the unit used for "ActiveEnergyLoadsideResettable" from a device </summary>
        /// <returns> The unit string </returns>
        public string GetActiveEnergyLoadsideResettableUnit()
        {
            return ActiveEnergyLoadsideResettableConsumption.Unit;
        }

        /// <summary> [Version 2] Get the unit used for "ActivePowerLoadside" from a device </summary>
        /// <returns> The unit string </returns>
        public string GetActivePowerLoadsideUnit()
        {
            return ActivePowerLoadsideConsumption.Unit;
        }

        /// <summary> Make a deepcopy of viewmodel instance </summary>
        /// <returns>DeepCopy of the viewmodel</returns>
        public override object Clone()
        {
            // The private copy constructor builds a fresh Parameters dictionary, so the clone does
            // not share the dictionary instance with this object.
            return new EnergyMeterViewModelData(this);
        }

        /// <summary>Compare this instance to another viewmodel instance of the same type</summary>
        /// <param name="other">The other instance</param>
        /// <param name="compareEnable">true means include HasEnabled in comparison</param>
        /// <param name="compareConfiguration">ignored for this feature</param>
        /// <returns>True if the instances are considered equal (any FeatureId is ignored )</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // If other is of a different viewmodel type, the cast gives null and the method
            // returns false instead of throwing.
            var o = other as EnergyMeterViewModelData;

            if (o == null)
                return false;

            // Only HasEnabled and FeatureVersion are compared. Parameter values, units and
            // HasActualPowerConsumption never affect the result, HasEnabled is only compared when
            // compareEnable is true, and the compareConfiguration argument is not read.
            bool res = !compareEnable || HasEnabled == o.HasEnabled;
            res = res && FeatureVersion == o.FeatureVersion;

            return res;
        }

        /// <summary> Copy from another instance of this viewmodel feature type (used for mandatory deep-copy) </summary>
        /// <param name="model">The other instance</param>
        public override void Copy(FeatureViewModel model)
        {
            // The as-cast turns a wrong type into null, which is then reported as an
            // ArgumentException. A null model is reported the same way.
            var m = model as EnergyMeterViewModelData;

            if (m == null)
                throw new ArgumentException(StringsViewModel.type_error);

            // The base class copies its own state first, and the field specific to this type
            // follows.
            base.Copy(model);

            // The change notification goes out last, after all of the state has been copied, so
            // listeners see the finished copy.
            HasActualPowerConsumption = m.HasActualPowerConsumption;

            // False is passed through to InvokeViewModelChanged unchanged.
            InvokeViewModelChanged(false);
        }

        /// <summary> Create all parameters </summary>
        public override sealed void InitializeParameterDictionary()
        {
            // A new dictionary replaces any earlier one, so parameters added or changed before
            // this call are lost. The collection initializer uses Add, which throws
            // ArgumentException if two key properties return equal strings.
            Parameters = new Dictionary<string, Parameter>
            {
                // v1
                { EnergyParameterKeys.EnergyKey, new Parameter<ulong>(EnergyParameterKeys.EnergyKey, StringsViewModel.Energy) { Unit = StringsViewModel.unit_dummy } },
                { EnergyParameterKeys.EnergyTotalKey, new Parameter<ulong>(EnergyParameterKeys.EnergyTotalKey, StringsViewModel.EnergyTotal) { Unit = StringsViewModel.unit_dummy } },
                { EnergyParameterKeys.ActualPowerConsumptionKey, new Parameter<ulong>(EnergyParameterKeys.ActualPowerConsumptionKey, StringsViewModel.ActualPowerConsumption) { Unit = StringsViewModel.unit_dummy } },

                // v2
                { EnergyParameterKeys.ActiveEnergyConsumptionKey, new Parameter<ulong>(EnergyParameterKeys.ActiveEnergyConsumptionKey, StringsViewModel.ActiveEnergyConsumption) { Unit = StringsViewModel.unit_dummy } },
                { EnergyParameterKeys.ActiveEnergyResettableConsumptionKey, new Parameter<ulong>(EnergyParameterKeys.ActiveEnergyResettableConsumptionKey, StringsViewModel.ActiveEnergyResettable) { Unit = StringsViewModel.unit_dummy } },
                { EnergyParameterKeys.ActivePowerConsumptionKey, new Parameter<ulong>(EnergyParameterKeys.ActivePowerConsumptionKey, StringsViewModel.ActivePowerConsumption) { Unit = StringsViewModel.unit_deviceSpecific } },
                { EnergyParameterKeys.ApparentEnergyConsumptionKey, new Parameter<ulong>(EnergyParameterKeys.ApparentEnergyConsumptionKey, StringsViewModel.ApparentEnergy) { Unit = StringsViewModel.unit_dummy } },
                { EnergyParameterKeys.ApparentEnergyResettableConsumptionKey, new Parameter<ulong>(EnergyParameterKeys.ApparentEnergyResettableConsumptionKey, StringsViewModel.ApparentEnergyResettable) { Unit = StringsViewModel.unit_dummy } },
                { EnergyParameterKeys.ApparentPowerConsumptionKey, new Parameter<ulong>(EnergyParameterKeys.ApparentPowerConsumptionKey, StringsViewModel.ApparentPower) { Unit = StringsViewModel.unit_deviceSpecific } },
                { EnergyParameterKeys.ActiveEnergyLoadsideConsumptionKey, new Parameter<ulong>(EnergyParameterKeys.ActiveEnergyLoadsideConsumptionKey, StringsViewModel.ActiveEnergyLoadside) { Unit = StringsViewModel.unit_dummy } },
                { EnergyParameterKeys.ActiveEnergyLoadsideResettableConsumptionKey, new Parameter<ulong>(EnergyParameterKeys.ActiveEnergyLoadsideResettableConsumptionKey, StringsViewModel.ActiveEnergyLoadsideResettable) { Unit = StringsViewModel.unit_dummy } },
                { EnergyParameterKeys.ActivePowerLoadsideConsumptionKey, new Parameter<ulong>(EnergyParameterKeys.ActivePowerLoadsideConsumptionKey, StringsViewModel.ActivePowerLoadside) { Unit = StringsViewModel.unit_deviceSpecific } },
                { EnergyParameterKeys.ResetEnabledKey, new Parameter<bool>(EnergyParameterKeys.ResetEnabledKey, StringsViewModel.ResetEnabled) }
            };
        }

        /// <summary> Get a list of the total count of energy values for this feature </summary>
        public List<EnergyMeterValue> GetValues()
        {
            // The builder is chosen by FeatureVersion, so the list's contents and order depend on
            // the version rather than on which units have been set.
            return EnergyMeterValuesBuilderFactory.CreateBuilder(FeatureVersion).BuildMeterValues(this);
        }

        // private methods
        #region Min/max
        private void SetMinMaxSettings()
        {
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.EnergyTotalKey]).Min = 0;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.EnergyTotalKey]).Max = ulong.MaxValue;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.EnergyTotalKey]).Value = 0;

            ((Parameter<ulong>)Parameters[EnergyParameterKeys.EnergyKey]).Min = 0;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.EnergyKey]).Max = ulong.MaxValue;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.EnergyKey]).Value = 0;

            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActualPowerConsumptionKey]).Min = 0;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActualPowerConsumptionKey]).Max = ulong.MaxValue;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActualPowerConsumptionKey]).Value = 0;

            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyConsumptionKey]).Min = 0;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyConsumptionKey]).Max = ulong.MaxValue;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyConsumptionKey]).Value = 0;

            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyResettableConsumptionKey]).Min = 0;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyResettableConsumptionKey]).Max = ulong.MaxValue;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyResettableConsumptionKey]).Value = 0;

            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActivePowerConsumptionKey]).Min = 0;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActivePowerConsumptionKey]).Max = ulong.MaxValue;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActivePowerConsumptionKey]).Value = 0;

            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ApparentEnergyConsumptionKey]).Min = 0;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ApparentEnergyConsumptionKey]).Max = ulong.MaxValue;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ApparentEnergyConsumptionKey]).Value = 0;

            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ApparentEnergyResettableConsumptionKey]).Min = 0;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ApparentEnergyResettableConsumptionKey]).Max = ulong.MaxValue;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ApparentEnergyResettableConsumptionKey]).Value = 0;

            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ApparentPowerConsumptionKey]).Min = 0;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ApparentPowerConsumptionKey]).Max = ulong.MaxValue;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ApparentPowerConsumptionKey]).Value = 0;

            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyLoadsideConsumptionKey]).Min = 0;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyLoadsideConsumptionKey]).Max = ulong.MaxValue;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyLoadsideConsumptionKey]).Value = 0;

            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyLoadsideResettableConsumptionKey]).Min = 0;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyLoadsideResettableConsumptionKey]).Max = ulong.MaxValue;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActiveEnergyLoadsideResettableConsumptionKey]).Value = 0;

            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActivePowerLoadsideConsumptionKey]).Min = 0;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActivePowerLoadsideConsumptionKey]).Max = ulong.MaxValue;
            ((Parameter<ulong>)Parameters[EnergyParameterKeys.ActivePowerLoadsideConsumptionKey]).Value = 0;

            ((Parameter<bool>)Parameters[EnergyParameterKeys.ResetEnabledKey]).Min = false;
            ((Parameter<bool>)Parameters[EnergyParameterKeys.ResetEnabledKey]).Max = true;
            ((Parameter<bool>)Parameters[EnergyParameterKeys.ResetEnabledKey]).Value = false;

            // This flag is not stored in Parameters, so it is reset here alongside the parameter
            // defaults.
            HasActualPowerConsumption = false;
        }
        #endregion Min/max

        #region Get Units
        /// <summary>
        /// Device codes are shifted by the communication enum offset before matching. A code equal
        /// to the offset plus a member's value maps to that member; for example, offset +
        /// EnergyConsumedUnit.eWh gives eWh.
        /// </summary>
        private string GetEnergyConsumedUnitFromEnum(sbyte energyConsumedUnit)
        {
            // The sbyte is promoted to int before the subtraction, so the difference cannot wrap.
            // A code below the offset gives a negative value that falls through to default.
            switch (energyConsumedUnit - Utility.DefaultValues.GetCommunicationEnumOffset())
            {
                case (sbyte)EnergyConsumedUnit.eWh:
                    return StringsViewModel.eWh;

                case (sbyte)EnergyConsumedUnit.eVAh:
                    return StringsViewModel.eVAh;

                case (sbyte)EnergyConsumedUnit.eVArh:
                    return StringsViewModel.eVArh;

                case (sbyte)EnergyConsumedUnit.eWh_MWh:
                    return StringsViewModel.eWh_MWh;

                case (sbyte)EnergyConsumedUnit.eVAh_MVAh:
                    return StringsViewModel.eVAh_MVAh;

                case (sbyte)EnergyConsumedUnit.eVArh_MVArh:
                    return StringsViewModel.eVArh_MVArh;

                // Any unlisted code, including one from a newer device, gives unit_undefined
                // rather than an exception.
                default:
                    return StringsViewModel.unit_undefined;
            }
        }

        /// <summary>
        /// This uses the same offset rule as the energy mapping, but matches against the
        /// PowerConsumedUnit members.
        /// </summary>
        private string GetPowerConsumedUnitFromEnum(sbyte energyConsumedUnit)
        {
            switch (energyConsumedUnit - Utility.DefaultValues.GetCommunicationEnumOffset())
            {
                case (sbyte)PowerConsumedUnit.ePowerW:
                    return StringsViewModel.ePowerW;

                case (sbyte)PowerConsumedUnit.ePowerVA:
                    return StringsViewModel.ePowerVA;

                case (sbyte)PowerConsumedUnit.ePowerVAr:
                    return StringsViewModel.ePowerVAr;

                case (sbyte)PowerConsumedUnit.ePowerW_kW:
                    return StringsViewModel.ePowerW_kW;

                case (sbyte)PowerConsumedUnit.ePowerVA_kVA:
                    return StringsViewModel.ePowerVA_kVA;

                case (sbyte)PowerConsumedUnit.ePowerVAr_kVAr:
                    return StringsViewModel.ePowerVAr_kVAr;

                // An unknown power code maps to unit_undefined, so the caller never gets an
                // exception.
                default:
                    return StringsViewModel.unit_undefined;
            }
        }
        #endregion Get Units

        /// <summary> Names for parameters and settings </summary>
        private static class EnergyParameterKeys
        {
            // Specific. See Parameters for description
            public static string EnergyTotalKey { get { return StringsViewModel.Energy; } }
            /// <summary>
            /// The keys are the display strings themselves. Parameters can only be found again
            /// while these strings match the ones used in InitializeParameterDictionary.
            /// </summary>
            public static string EnergyKey { get { return StringsViewModel.EnergyTotal; } }
            public static string ActualPowerConsumptionKey { get { return StringsViewModel.ActualPowerConsumption; } }

            // Version 2
            public static string ActiveEnergyConsumptionKey { get { return StringsViewModel.ActiveEnergyConsumption; } }
            /// <summary>
            /// Each key is read from StringsViewModel on every access. Every lookup therefore
            /// depends on that resource returning the same text each time it is read.
            /// </summary>
            public static string ActiveEnergyResettableConsumptionKey { get { return StringsViewModel.ActiveEnergyResettable; } }
            public static string ActivePowerConsumptionKey { get { return StringsViewModel.ActivePowerConsumption; } }
            public static string ResetEnabledKey { get { return StringsViewModel.ResetEnabled; } }
            public static string ApparentEnergyResettableConsumptionKey { get { return StringsViewModel.ApparentEnergyResettable; } }
            public static string ApparentEnergyConsumptionKey { get { return StringsViewModel.ApparentEnergy; } }
            public static string ActiveEnergyLoadsideConsumptionKey { get { return StringsViewModel.ActiveEnergyLoadside; } }
            public static string ApparentPowerConsumptionKey { get { return StringsViewModel.ApparentPower; } }
            public static string ActivePowerLoadsideConsumptionKey { get { return StringsViewModel.ActivePowerLoadside; } }
            public static string ActiveEnergyLoadsideResettableConsumptionKey { get { return StringsViewModel.ActiveEnergyLoadsideResettable; } }
        }
    }
}
