/*
 * Holds the settings of one device feature as two typed parameters, an int power limit and a byte
 * minimum lamp detection dim level, kept in a dictionary keyed by FeatureSet names. Every
 * constructor first builds that dictionary, and the properties read from it. A new instance then
 * sets default ranges and values. A copied instance takes its values from the source instead.
 * Copying and comparing only accept this same view model type.
 */
using System.Collections.Generic;
using Utility;
using FeatureGenerics.ViewModel;

namespace FeatureSrBridgeLoadSpecification
{
    public class SrBridgeLoadSpecificationViewModelData : FeatureViewModel
    {
        public SrBridgeLoadSpecificationViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) :
            base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The dictionary must exist before the bounds are set, because ResetParameterBounds
            // reaches the parameters through properties that index into it.
            InitializeParameterDictionary();
            ResetParameterBounds();
        }
        public SrBridgeLoadSpecificationViewModelData(SrBridgeLoadSpecificationViewModelData model) :
            base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            // Calling base.Copy directly skips the override, so no change notification is raised
            // while the object is still being built.
            base.Copy(model);
        }

        public Parameter<int> PowerLimit
        {
            // This cast must match the generic type created in InitializeParameterDictionary, or
            // reading the property throws InvalidCastException.
            get { return (Parameter<int>)Parameters[FeatureSet.SrBridgeLoadSpecification.PowerLimit]; }
        }
        public Parameter<byte> MinimumLampDetectionDimLevel
        {
            get { return (Parameter<byte>)Parameters[FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel]; }
        }

        #region Public m
        public override object Clone()
        {
            return new SrBridgeLoadSpecificationViewModelData(this);
        }
        public override void Copy(FeatureViewModel model)
        {
            // A null model also fails this check and throws.
            if (!(model is SrBridgeLoadSpecificationViewModelData))
            {
                throw (new System.ArgumentException("SrBridgeLoadSpecificationViewModelData - Throw"));
            }
            base.Copy(model);

            // Listeners are notified only after all parameter values have been copied.
            InvokeViewModelChanged(true);
        }
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            SrBridgeLoadSpecificationViewModelData srBridgeLoadSpecificationViewModelData = other as SrBridgeLoadSpecificationViewModelData;
            if (srBridgeLoadSpecificationViewModelData == null)
                throw (new System.ArgumentException("SrBridgeLoadSpecificationViewModelData - Throw"));

            return this.EqualsWithParams(srBridgeLoadSpecificationViewModelData, compareEnable, compareConfiguration);
        }
        #endregion

        #region Private/Protected m
        /// <summary>
        /// Each call replaces the whole dictionary, so any earlier parameter values and bounds are
        /// lost.
        /// </summary>
        public override sealed void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>()
            {
                { FeatureSet.SrBridgeLoadSpecification.PowerLimit, new Parameter<int>(FeatureSet.SrBridgeLoadSpecification.PowerLimit, Strings.PowerLimitDescription) },
                { FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel, new Parameter<byte>(FeatureSet.SrBridgeLoadSpecification.MinimumLampDetectionDimLevel, Strings.MinimumLampDetectionDimLevelDescription) }
            };
        }

        private void ResetParameterBounds()
        {
            HasEnabled = true;
            // The power limit defaults to the range 0 to 8 with value 0, but
            // ViewModelPropertyMapper can later raise the maximum from device data.
            PowerLimit.Max = 8;
            PowerLimit.Min = 0;
            PowerLimit.Value = 0;
            MinimumLampDetectionDimLevel.Max = 9;
            MinimumLampDetectionDimLevel.Min = 0;
            MinimumLampDetectionDimLevel.Value = 0;
        }
        #endregion Private/Protected m
    }
}
