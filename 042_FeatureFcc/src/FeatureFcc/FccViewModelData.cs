/*
 * Holds the FCC test settings as four integer parameters (test id, ZigBee channel, transmit power
 * and light level), keyed in the base class's Parameters dictionary. Both constructors rebuild
 * that dictionary first. The public one then fills in ranges and starting values, while the
 * private one, used by Clone, takes its values from another model instead. Validation and
 * correction are handed to FccViewModelHelper through delegates set in each constructor.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using FeatureGenerics.ViewModel;
using DeviceLayerInterface;

namespace FeatureFcc
{
    public class FccViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Order matters here: InitializeDefaultValues casts dictionary entries, so
        /// InitializeParameterDictionary must run first or those lookups fail with
        /// KeyNotFoundException.
        /// </summary>
        public FccViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            ValidateModelDelegate = FccViewModelHelper.UpdateParameterStatuses;
            CorrectModelDelegate = FccViewModelHelper.ResetParametersToDefaults;
            InitializeParameterDictionary();
            InitializeDefaultValues();
        }

        /// <summary>
        /// Calls base.Copy directly rather than the override, so building a clone raises no
        /// InvokeViewModelChanged notification. No defaults are set, since the values come from the
        /// source model through base.Copy.
        /// </summary>
        private FccViewModelData(FccViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            ValidateModelDelegate = FccViewModelHelper.UpdateParameterStatuses;
            CorrectModelDelegate = FccViewModelHelper.ResetParametersToDefaults;
            InitializeParameterDictionary();
            base.Copy(model);
        }

        /// <summary>
        /// Sets these ranges and starting values: test id 0 to 5, starting at 0; channel 6 to 7,
        /// starting at 6; transmit power 1 to 15, starting at 14; light level 1 to 8, starting at
        /// 8. The feature starts enabled.
        /// </summary>
        private void InitializeDefaultValues()
        {
            FeatureEnabled = true;
            ((Parameter<int>)Parameters[Utility.FeatureSet.Fcc.TestId]).Max = 5;
            ((Parameter<int>)Parameters[Utility.FeatureSet.Fcc.TestId]).Min = 0;
            ((Parameter<int>)Parameters[Utility.FeatureSet.Fcc.TestId]).Value = 0;

            ((Parameter<int>)Parameters[Utility.FeatureSet.Fcc.ZigBeeChannel]).Max = 7;
            ((Parameter<int>)Parameters[Utility.FeatureSet.Fcc.ZigBeeChannel]).Min = 6;
            ((Parameter<int>)Parameters[Utility.FeatureSet.Fcc.ZigBeeChannel]).Value = 6;

            ((Parameter<int>)Parameters[Utility.FeatureSet.Fcc.TxPower]).Max = 15;
            ((Parameter<int>)Parameters[Utility.FeatureSet.Fcc.TxPower]).Min = 1;
            ((Parameter<int>)Parameters[Utility.FeatureSet.Fcc.TxPower]).Value = 14;

            ((Parameter<int>)Parameters[Utility.FeatureSet.Fcc.LightLevel]).Max = 8;
            ((Parameter<int>)Parameters[Utility.FeatureSet.Fcc.LightLevel]).Min = 1;
            ((Parameter<int>)Parameters[Utility.FeatureSet.Fcc.LightLevel]).Value = 8;
        }

        /// <summary>
        /// Must match the channel default set in InitializeDefaultValues, or resetting would give a
        /// different value from a new model.
        /// </summary>
        /// <summary>
        /// Memory bank of the FCC test-mode values (its number is not given in the sources).
        /// </summary>
        public const ushort FMB_FCC_TEST_MODE = 0xC8;

        public int ZigBeeChannelDefaultValue => 6;
        public int TxPowerDefaultValue => 14;
        /// <summary>
        /// Each accessor looks up and casts the entry on every read, and the cast throws
        /// InvalidCastException if that entry is not a Parameter&lt;int&gt;.
        /// </summary>
        public Parameter<int> TestId => (Parameter<int>)Parameters[Utility.FeatureSet.Fcc.TestId];
        public Parameter<int> ZigBeeChannel => (Parameter<int>)Parameters[Utility.FeatureSet.Fcc.ZigBeeChannel];
        public Parameter<int> TxPower => (Parameter<int>)Parameters[Utility.FeatureSet.Fcc.TxPower];
        public Parameter<int> LightLevel => (Parameter<int>)Parameters[Utility.FeatureSet.Fcc.LightLevel];

        /// <summary>
        /// Only Value changes; Min and Max keep what InitializeDefaultValues set, so 14 stays
        /// inside the 1 to 15 range.
        /// </summary>
        public void SetTxPowerToDefaultValue()
        {
            TxPower.Value = TxPowerDefaultValue;
        }

        public void SetZigBeeChannelToDefault()
        {
            ZigBeeChannel.Value = ZigBeeChannelDefaultValue;
        }

        public override object Clone()
        {
            return new FccViewModelData(this);
        }

        /// <summary>
        /// When other is null or of another type, the as-cast yields null and the method reports
        /// the models as equal.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var model = other as FccViewModelData;
            if (model != null)
            {
                return EqualsWithParams(model, compareEnable, compareConfiguration);
            }

            return true;
        }

        /// <summary>
        /// Null or any other FeatureViewModel type throws ArgumentException. On success the base
        /// copy runs before the change notification, so listeners see the new values.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            var m = model as FccViewModelData;
            if (m != null)
            {
                base.Copy(model);
                InvokeViewModelChanged(true);
            }
            else
            {
                throw new System.ArgumentException("Wrong type");
            }
        }

        /// <summary>
        /// Each call replaces the whole dictionary with four new Parameter&lt;int&gt; objects that
        /// carry only an id and a label, which discards earlier values and ranges.
        /// InitializeDefaultValues or base.Copy must follow to fill them.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                { Utility.FeatureSet.Fcc.TestId, new Parameter<int>(Utility.FeatureSet.Fcc.TestId, Strings.TestIdLabel) },
                { Utility.FeatureSet.Fcc.ZigBeeChannel, new Parameter<int>(Utility.FeatureSet.Fcc.ZigBeeChannel, Strings.ZigBeeChannelLabel) },
                { Utility.FeatureSet.Fcc.TxPower, new Parameter<int>(Utility.FeatureSet.Fcc.TxPower, Strings.TxPowerLabel) },
                { Utility.FeatureSet.Fcc.LightLevel, new Parameter<int>(Utility.FeatureSet.Fcc.LightLevel, Strings.LightLevelLabel) }
            };
        }
    }
}
