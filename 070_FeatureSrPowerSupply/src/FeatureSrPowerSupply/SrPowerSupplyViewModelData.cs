namespace FeatureSrPowerSupply
{
    using System.Collections.Generic;
    using Utility;
    using FeatureGenerics.ViewModel;

    /// <summary>
    /// This class provides all view model operations for the SR Power Supply feature.
    /// </summary>
    public class SrPowerSupplyViewModelData : FeatureGenerics.ViewModel.FeatureViewModel
    {
        /// <summary>
        /// Initializes a new instance of the SrPowerSupplyViewModelData class
        /// </summary>
        /// <param name="featureId">The feature ID</param>
        /// <param name="readableName">Readable name of feature</param>
        /// <param name="featureVersion">The feature version</param>
        /// <param name="featureIdExtension">The feature ID extension</param>
        public SrPowerSupplyViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The dictionary must exist before the checkbox defaults are written, because
            // InitializeCheckboxData indexes it by key and would throw KeyNotFoundException on an
            // empty or null dictionary.
            InitializeParameterDictionary();
            InitializeCheckboxData();
        }

        /// <summary>
        /// Initializes a new instance of the SrPowerSupplyViewModelData class
        /// </summary>
        /// <param name="model">The view model to copy from.</param>
        private SrPowerSupplyViewModelData(SrPowerSupplyViewModelData model)
            : base(
                model.FeatureId,
                model.ReadableName,
                model.FeatureVersion,
                model.FeatureIdExtension)
        {
            // A clone gets its own fresh Parameter objects, so changing the copy's parameters
            // leaves the source's parameters untouched; base.Copy then fills them from the source.
            InitializeParameterDictionary();

            // These four flags are copied directly, not through Copy, so cloning does not raise
            // the ViewModelChanged notification that Copy ends with.
            HasCurrentSelect = model.HasCurrentSelect;
            HasAutoDisable = model.HasAutoDisable;
            HasHeartBeat = model.HasHeartBeat;
            HasLastGasp = model.HasLastGasp;
            base.Copy(model);
        }

        /// <summary>
        /// Gets or sets whether the feature is to be visible and usable.
        /// Flag is based on device response only
        /// </summary>
        public bool HasCurrentSelect { get; set; }

        /// <summary>
        /// Gets or sets whether the feature is to be visible and usable.
        /// Flag is based on device response only
        /// </summary>
        public bool HasAutoDisable { get; set; }

        /// <summary>
        /// Gets or sets whether the feature is to be visible and usable.
        /// Flag is based on device response only
        /// </summary>
        public bool HasHeartBeat { get; set; }

        /// <summary>
        /// Gets or sets whether the feature is to be visible and usable.
        /// Flag is based on device response only
        /// </summary>
        public bool HasLastGasp { get; set; }

        /// <summary>
        /// Gets the SET_CURRENTSELECT - enable/disable Current Select feature
        /// </summary>
        public Parameter<bool> CurrentSelect
        {
            // The cast assumes InitializeParameterDictionary stored a Parameter<bool> under this
            // key; a different type under the key would throw InvalidCastException here.
            get { return (Parameter<bool>)this.Parameters[FeatureSet.SrPowerSupply.SrPsuCurrentSelect]; }
        }

        /// <summary>
        /// Gets the SET_AUTODISABLE - enable/disable Auto Disable feature
        /// </summary>
        public Parameter<bool> AutoDisable
        {
            get { return (Parameter<bool>)this.Parameters[FeatureSet.SrPowerSupply.SrPsuAutoDisable]; }
        }

        /// <summary>
        /// Gets the SET_HEARTBEAT - enable/disable Heart Beat feature.
        /// </summary>
        public Parameter<bool> HeartBeat
        {
            get { return (Parameter<bool>)this.Parameters[FeatureSet.SrPowerSupply.SrPsuHeartBeat]; }
        }

        /// <summary>
        /// Gets the SET_LASTGASP - enable/disable Last Gasp feature
        /// </summary>
        public Parameter<bool> LastGasp
        {
            get { return (Parameter<bool>)this.Parameters[FeatureSet.SrPowerSupply.SrPsuLastGasp]; }
        }

        /// <summary>
        /// Create a deep copy of the view model.
        /// </summary>
        /// <returns>The deep copy view model.</returns>
        public override object Clone()
        {
            return new SrPowerSupplyViewModelData(this);
        }

        /// <summary>
        /// Performs a device-to-view-model equality test.
        /// </summary>
        /// <param name="other">The view model being compared to.</param>
        /// <param name="compareEnable">True to compare the enable/disable values, false to ignore them.</param>
        /// <param name="compareConfiguration">True to compare the configuration values, false to ignore them.</param>
        /// <returns>True if the other view model matches the base instance, or false otherwise.</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // A null or a view model of another type is treated as unequal rather than as an
            // error, unlike Copy, which throws for a wrong type.
            SrPowerSupplyViewModelData model = other as SrPowerSupplyViewModelData;

            if (model == null)
            {
                return false;
            }

            return this.EqualsWithParams(model, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Perform shallow copy of a view model.
        /// </summary>
        /// <param name="model">The view model to copy.</param>
        public override void Copy(FeatureViewModel model)
        {
            // Copying across feature types is refused, so the Has flags are never left
            // half-updated from an unrelated model.
            SrPowerSupplyViewModelData other = model as SrPowerSupplyViewModelData;

            if (other == null)
            {
                throw new System.ArgumentException(
                    string.Format(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelTypeIncorrect, nameof(SrPowerSupplyViewModelData)));
            }

            // The Has flags are kept outside the parameter dictionary, so base.Copy does not carry
            // them and they have to be copied here by hand.
            this.HasCurrentSelect = other.HasCurrentSelect;
            this.HasAutoDisable = other.HasAutoDisable;
            this.HasHeartBeat = other.HasHeartBeat;
            this.HasLastGasp = other.HasLastGasp;
            base.Copy(model);
            // The change notification is raised last, after both the flags and the base values are
            // in place, so listeners see the finished state.
            this.InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Initializes the dictionary of parameters.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // This replaces the whole dictionary, so any Parameter object held from earlier no
            // longer belongs to this view model. The four keys are the only ones the typed
            // properties and InitializeCheckboxData read.
            this.Parameters = new Dictionary<string, Parameter>()
            {
                { FeatureSet.SrPowerSupply.SrPsuCurrentSelect, new Parameter<bool>(Utility.FeatureSet.SrPowerSupply.SrPsuCurrentSelect, Strings.CurrentSelectDescription) },
                { FeatureSet.SrPowerSupply.SrPsuAutoDisable, new Parameter<bool>(Utility.FeatureSet.SrPowerSupply.SrPsuAutoDisable, Strings.AutoDisableDescription) },
                { FeatureSet.SrPowerSupply.SrPsuHeartBeat, new Parameter<bool>(Utility.FeatureSet.SrPowerSupply.SrPsuHeartBeat, Strings.HeartBeatDescription) },
                { FeatureSet.SrPowerSupply.SrPsuLastGasp, new Parameter<bool>(Utility.FeatureSet.SrPowerSupply.SrPsuLastGasp, Strings.LastGaspDescription) }
            };
        }

        /// <summary>
        /// Initializes the view-model parameters.
        /// </summary>
        private void InitializeCheckboxData()
        {
            // A new view model starts disabled, with all four options unchecked, until device data
            // or a copy sets them.
            this._enabled = false;

            ((Parameter<bool>)this.Parameters[FeatureSet.SrPowerSupply.SrPsuCurrentSelect]).Value = false;
            ((Parameter<bool>)this.Parameters[FeatureSet.SrPowerSupply.SrPsuAutoDisable]).Value = false;
            ((Parameter<bool>)this.Parameters[FeatureSet.SrPowerSupply.SrPsuHeartBeat]).Value = false;
            ((Parameter<bool>)this.Parameters[FeatureSet.SrPowerSupply.SrPsuLastGasp]).Value = false;
        }
    }
}
