namespace FeatureDali202
{
    using System;
    using System.Collections.Generic;
    using FeatureGenerics.ViewModel;
    using Utility;

    /// <summary>
    /// Model of the DALI feature.
    /// </summary>
    public class Dali202ViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Dali202ViewModelData"/> class.
        /// </summary>
        /// <param name="featureId">The feature identifier.</param>
        /// <param name="readableName">The name of the readable.</param>
        /// <param name="featureVersion">The feature version.</param>
        /// <param name="featureIdExtension">The feature identifier extension.</param>
        protected Dali202ViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The enable state is not part of this feature, so comparisons and copies only concern
            // the parameters.
            this.HasEnabled = false;
            // The dictionary must exist before InitializeMinMax, because every parameter property
            // reads its entry from it.
            this.InitializeParameterDictionary();
            // A factor of 1 leaves the prolong time unscaled until a caller sets another factor.
            this.ProlongTimeMultiplyFactor = 1;

            // Bounds and defaults come from Tables and are cast to byte, so a table value above
            // 255 would wrap.
            this.InitializeMinMax();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Dali202ViewModelData" /> class.
        /// </summary>
        /// <param name="model">The model.</param>
        private Dali202ViewModelData(Dali202ViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // The factor is not a parameter, so base.Copy does not carry it and it has to be
            // copied by hand.
            this.ProlongTimeMultiplyFactor = model.ProlongTimeMultiplyFactor;

            // A fresh dictionary gives the clone its own Parameter objects before base.Copy fills
            // in the values, so the two models do not share parameter instances.
            this.InitializeParameterDictionary();
            // The base copy is called directly so the clone skips the type check and the change
            // notification in the override.
            base.Copy(model);
        }

        /// <summary>
        /// Gets or sets the prolong time multiply factor.
        /// </summary>
        /// <value>
        /// The prolong time multiply factor.
        /// </value>
        public double ProlongTimeMultiplyFactor { get; set; }

        /// <summary>
        /// Gets the EmergencyLevel parameter.
        /// </summary>
        public Parameter<byte> EmergencyLevel
        {
            // The cast holds because InitializeParameterDictionary creates every entry as
            // Parameter<byte>; the same applies to the other parameter properties.
            get { return (Parameter<byte>)this.Parameters[FeatureSet.Dali202.EmergencyLevel]; }
        }

        /// <summary>
        /// Gets the ProlongTime parameter.
        /// </summary>
        public Parameter<byte> ProlongTime
        {
            get { return (Parameter<byte>)this.Parameters[FeatureSet.Dali202.ProlongTime]; }
        }

        /// <summary>
        /// Gets the FunctionTestInterval parameter.
        /// </summary>
        public Parameter<byte> FunctionTestInterval
        {
            get { return (Parameter<byte>)this.Parameters[FeatureSet.Dali202.FunctionTestInterval]; }
        }

        /// <summary>
        /// Gets the DurationTestInterval parameter.
        /// </summary>
        public Parameter<byte> DurationTestInterval
        {
            get { return (Parameter<byte>)this.Parameters[FeatureSet.Dali202.DurationTestInterval]; }
        }

        /// <summary>
        /// Gets the TestExecutionTimeout parameter.
        /// </summary>
        public Parameter<byte> TestExecutionTimeout
        {
            get { return (Parameter<byte>)this.Parameters[FeatureSet.Dali202.TestExecutionTimeout]; }
        }

        /// <summary>
        /// Gets the LampEmergencyTime parameter.
        /// </summary>
        public Parameter<byte> LampEmergencyTime
        {
            get { return (Parameter<byte>)this.Parameters[FeatureSet.Dali202.LampEmergencyTime]; }
        }

        /// <summary>
        /// Gets the LampTotalOperationTime parameter.
        /// </summary>
        public Parameter<byte> LampTotalOperationTime
        {
            get { return (Parameter<byte>)this.Parameters[FeatureSet.Dali202.LampTotalOperationTime]; }
        }

        /// <summary>
        /// Creates a deep copy of this instance.
        /// </summary>
        /// <returns>
        /// A new instance of the <see cref="Dali202ViewModelData" /> class.
        /// </returns>
        public override object Clone()
        {
            return new Dali202ViewModelData(this);
        }

        /// <summary>
        /// Copies the data from the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <exception cref="System.ArgumentException">model cannot be casted to Dali202ViewModelData.</exception>
        public override void Copy(FeatureViewModel model)
        {
            // Only a Dali202ViewModelData may be copied in; any other model type is rejected
            // before anything changes.
            var dali202Model = model as Dali202ViewModelData;

            if (dali202Model == null)
            {
                throw new ArgumentException("model cannot be casted to Dali202ViewModelData.");
            }

            // The values are copied first, then listeners are notified once with false.
            base.Copy(model);

            this.InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Returns whether the model is equal to another model coming from device only on specified comparing options.
        /// </summary>
        /// <param name="other">Other model.</param>
        /// <param name="compareEnable">Compare the enable state - true if the enabled state is relevant.</param>
        /// <param name="compareConfiguration">Compare the rest of parameters of the device - True if the parameters are relevant.</param>
        /// <returns>True if the model is equal.</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var dali202Other = other as Dali202ViewModelData;

            // A model of another feature type is never equal to this one, and a null argument also
            // ends up here.
            if (dali202Other == null)
            {
                return false;
            }

            return this.EqualsWithParams(dali202Other, compareEnable, compareConfiguration);
        }

        /// <summary>Fills the Parameters dictionary with the default parameters.</summary>
        public override sealed void InitializeParameterDictionary()
        {
            // Each key is also the parameter's name, so lookups by the FeatureSet.Dali202
            // constants and by name agree; assigning the dictionary again discards any earlier
            // parameters.
            this.Parameters = new Dictionary<string, Parameter>
            {
                {
                    FeatureSet.Dali202.EmergencyLevel,
                    new Parameter<byte>(FeatureSet.Dali202.EmergencyLevel, Strings.LocalizedStringTwo)
                },
                {
                    FeatureSet.Dali202.ProlongTime,
                    new Parameter<byte>(FeatureSet.Dali202.ProlongTime, Strings.LocalizedStringSix)
                },
                {
                    FeatureSet.Dali202.FunctionTestInterval,
                    new Parameter<byte>(FeatureSet.Dali202.FunctionTestInterval, Strings.LocalizedStringThree)
                },
                {
                    FeatureSet.Dali202.DurationTestInterval,
                    new Parameter<byte>(FeatureSet.Dali202.DurationTestInterval, Strings.LocalizedStringOne)
                },
                {
                    FeatureSet.Dali202.TestExecutionTimeout,
                    new Parameter<byte>(FeatureSet.Dali202.TestExecutionTimeout, Strings.LocalizedStringSeven)
                },
                {
                    FeatureSet.Dali202.LampEmergencyTime,
                    new Parameter<byte>(FeatureSet.Dali202.LampEmergencyTime, Strings.LocalizedStringFour)
                },
                {
                    FeatureSet.Dali202.LampTotalOperationTime,
                    new Parameter<byte>(FeatureSet.Dali202.LampTotalOperationTime, Strings.LocalizedStringFive)
                }
            };
        }

        /// <summary>
        /// Initializes the minimum, maximum and default values for parameters.
        /// </summary>
        private void InitializeMinMax()
        {
            // Every minimum is 0; the maxima and non-zero defaults are read from Tables, and
            // DurationTestInterval uses its own entries for both.
            this.EmergencyLevel.Max = (byte)Tables.GetInt(4);
            this.EmergencyLevel.Min = 0;
            this.EmergencyLevel.Value = (byte)Tables.GetInt(5);

            this.ProlongTime.Max = (byte)Tables.GetInt(4);
            this.ProlongTime.Min = 0;
            // Prolong time and both lamp times start at 0 until a value is read from the device.
            this.ProlongTime.Value = 0;

            this.LampEmergencyTime.Max = (byte)Tables.GetInt(4);
            this.LampEmergencyTime.Min = 0;
            this.LampEmergencyTime.Value = 0;

            this.FunctionTestInterval.Max = (byte)Tables.GetInt(4);
            this.FunctionTestInterval.Min = 0;
            this.FunctionTestInterval.Value = (byte)Tables.GetInt(6);

            this.DurationTestInterval.Max = (byte)Tables.GetInt(7);
            this.DurationTestInterval.Min = 0;
            this.DurationTestInterval.Value = (byte)Tables.GetInt(8);

            this.LampTotalOperationTime.Max = (byte)Tables.GetInt(4);
            this.LampTotalOperationTime.Min = 0;
            this.LampTotalOperationTime.Value = 0;

            this.TestExecutionTimeout.Max = (byte)Tables.GetInt(4);
            this.TestExecutionTimeout.Min = 0;
            this.TestExecutionTimeout.Value = (byte)Tables.GetInt(6);
        }
    }
}
