using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;

namespace FeatureStartFadeUpTime
{
    /// <summary>
    /// ViewModelData used to create AST feature information packet
    /// </summary>
    public class AdjustableStartupTimeViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdjustableStartupTimeViewModelData"/> class.
        /// </summary>
        /// <param name="featureId">Identifies the feature information packet represented by the ViewModel.</param>
        /// <param name="readableName">ViewModel name</param>
        /// <param name="featureVersion">Feature version number</param>
        /// <param name="featureIdExtension">Extension of the info block for controlling features</param>
        public AdjustableStartupTimeViewModelData(string featureId, string readableName, int featureVersion = 1, Int32? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The dictionary must exist before the casts below index it by name.
            this.InitializeParameterDictionary();

            ((Parameter<Int32>)this.Parameters[ASTParameters.FadeTime]).Min = 0;
            ((Parameter<Int32>)this.Parameters[ASTParameters.FadeTime]).Max = Int32.MaxValue;
            ((Parameter<Int32>)this.Parameters[ASTParameters.FadeTime]).Value = 0;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="model">a AdjustableStartupTimeViewModelData Model object.</param>
        private AdjustableStartupTimeViewModelData(AdjustableStartupTimeViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // The copy constructor skips the public constructor, so the dictionary is built here
            // before base.Copy fills it from the source model.
            this.InitializeParameterDictionary();
            base.Copy(model);
        }

        /// <summary>
        /// Gets the config type and startup time value.
        /// </summary>
        public Parameter<Int32> AstValue
        {
            // Throws if the dictionary was replaced without this key.
            get { return (Parameter<Int32>)Parameters[ASTParameters.FadeTime]; }
        }

        #region FeatureViewModel Members

        /// <summary>
        /// Creates an exact copy of ViewModelData.
        /// </summary>
        /// <returns>Exact copy of ViewModelData</returns>
        public override Object Clone()
        {
            // Goes through the private copy constructor so the clone gets its own parameter
            // dictionary rather than sharing the source's.
            return new AdjustableStartupTimeViewModelData(this);
        }

		/// <summary>
        /// Checks, if the specified model have the same values for the controls, as equals then EqualsWith(FeatureViewModel)
        /// </summary>
        /// <param name="other"><see cref="AdjustableStartupTimeViewModelData"/> object whose values are checked its valid received from device.</param>
        /// <param name="compareEnable">if the model's enabled state should be checked.</param>
        /// <param name="compareConfiguration">if the models configuration params should be checked.</param>
        /// <returns>Returns true if specified model is equal.
        /// Returns false if specified model is not equal.
        /// </returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            AdjustableStartupTimeViewModelData otherModel = other as AdjustableStartupTimeViewModelData;

            // A model of another type never compares equal; only matching types reach the shared
            // parameter comparison.
            return otherModel == null ? false : base.EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Copies the specified feature model into ViewModelData.
        /// </summary>
        /// <param name="model">Feature ViewModelData which should be copied to this model.</param>
        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            // Notifies listeners once after all values are copied.
            this.InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Initialize parameter dictionary and its values
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // Sealed because constructors call it; a derived override would run before the derived
            // constructor body.
            this.Parameters = new Dictionary<string, Parameter>
            {
                {       ASTParameters.FadeTime,
              new Parameter<Int32>(ASTParameters.FadeTime, Strings.LocalizedText)
                {Unit = FeatureGenericStrings.ViewModel_MilliSeconds } }
            };
        }

        #endregion FeatureViewModel Members
    }
}
