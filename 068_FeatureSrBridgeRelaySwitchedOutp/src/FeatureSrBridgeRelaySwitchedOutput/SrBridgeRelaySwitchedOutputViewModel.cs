/*
 * Holds the feature's single setting, a relay behavior byte, as a typed parameter in the base
 * class's Parameters dictionary. The public constructor builds the dictionary and applies
 * defaults, while Clone goes through a private constructor that builds the dictionary and copies
 * from the source. The sealed subclass wraps construction and Copy with event subscription. The
 * defaults table's smallest and largest keys set the parameter's Min and Max.
 */
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureSrBridgeRelaySwitchedOutput
{
    public sealed class SrBridgeRelaySwitchedOutputViewModel : SrBridgeRelaySwitchedOutputViewModelData
    {
        public SrBridgeRelaySwitchedOutputViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            // base.Copy here is the data class's Copy, which already raises
            // InvokeViewModelChanged(false) while events are detached, so the call after
            // resubscribing raises it a second time.
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }
    }

    public class SrBridgeRelaySwitchedOutputViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Initialize the SrBridgeRelaySwitchedOutput feature with new featureId and version
        /// </summary>
        public SrBridgeRelaySwitchedOutputViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            InitializeParameterDictionary();
            SetParameterDefaultValues();
        }

        /// <summary>
        /// Only Clone calls this constructor. Unlike the public constructor, it builds the
        /// dictionary and then copies the source's values instead of applying defaults.
        /// </summary>
        private SrBridgeRelaySwitchedOutputViewModelData(SrBridgeRelaySwitchedOutputViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            base.Copy(model);
        }

        public Parameter<byte> RelayBehavior
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior]; }
        }

        public override object Clone()
        {
            return new SrBridgeRelaySwitchedOutputViewModelData(this);
        }

        /// <summary>
        /// Null or any type other than this data class throws ArgumentException instead of
        /// returning false; the two flags pass straight to EqualsWithParams.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable,
            bool compareConfiguration)
        {
            var that = other as SrBridgeRelaySwitchedOutputViewModelData;
            if (that == null)
            {
                throw new System.ArgumentException("unable to cast data for comparison");
            }
            return EqualsWithParams(that, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// It replaces the whole dictionary and is called from constructors, and sealing it keeps
        /// subclasses from overriding a method that runs before their own constructors.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                { FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior, new Parameter<byte>(FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior, Strings.RelayBehaviorLabel) }
            };
        }

        private void SetParameterDefaultValues()
        {
            // The keys 0x00 and 0x01 give Min 0 and Max 1, so the default value 0x01 sits at Max.
            HasEnabled = false;
            ((Parameter<byte>)Parameters[FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior]).Value = 0x01;
            ((Parameter<byte>)Parameters[FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior]).Min =
                SrBridgeRelaySwitchedOutputViewModelDefaults.RelayBehavior.Keys.Min();
            ((Parameter<byte>)Parameters[FeatureSet.SrBridgeRelaySwitchedOutput.RelayBehavior]).Max =
                SrBridgeRelaySwitchedOutputViewModelDefaults.RelayBehavior.Keys.Max();
        }
    }

    public static class SrBridgeRelaySwitchedOutputViewModelDefaults
    {
        public static Dictionary<byte, string> RelayBehavior
        {
            get
            {
                // A new dictionary is built on every get, so callers cannot alter a shared table.
                return new Dictionary<byte, string>
                {
                    { 0x00, Strings.RelayOptionFirstLabel },
                    { 0x01, Strings.RelayOptionSecondLabel }
                };
            }
        }
    }
}
