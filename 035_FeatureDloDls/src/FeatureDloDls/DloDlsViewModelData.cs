using FeatureGenerics;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Utility;

namespace FeatureDloDls
{
    /// <summary>
    /// View model data of the override and switching feature.
    /// </summary>
    public class DloDlsViewModelData : FeatureViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DloDlsViewModelData"/> class. The initializer contains
        /// everything that is common for all instances of FeatureVersion 0.0.1.
        /// </summary>
        /// <param name="featureId">The id of the feature.</param>
        /// <param name="readableName">Title of the copy.</param>
        /// <param name="featureVersion">Current feature version number.</param>
        /// <param name="featureIdExtension">Extension to the feature ID, indicating a specific variant of the feature.</param>
        public DloDlsViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) :
            base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Parameters must be created before SetDefaultValue, which casts and writes them by
            // key.
            this.InitializeParameterDictionary();

            this.SetDefaultValue();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DloDlsViewModelData"/> class.
        /// This is a copy constructor, that creates a deep copy of the parameter.
        /// This should be overridden by every instance of the feature.
        /// </summary>
        /// <param name="model">Model to copy.</param>
        public DloDlsViewModelData(DloDlsViewModelData model) :
            base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // The parameter dictionary must exist before base.Copy, because Copy fills values into
            // the existing parameters. No defaults are set here, since the copy overwrites them.
            this.InitializeParameterDictionary();
            base.Copy(model);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the override parameter.
        /// </summary>
        public Parameter<bool> Override
        {
            get { return (Parameter<bool>)this.Parameters[FeatureSet.DloDls.Override]; }
        }

        /// <summary>
        /// Gets the switching parameter.
        /// </summary>
        public Parameter<bool> Switching
        {
            get { return (Parameter<bool>)this.Parameters[FeatureSet.DloDls.Switching]; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Clone this instance. Uses the copy constructor.
        /// </summary>
        /// <returns>New DloDlsViewModelData.</returns>
        public override object Clone()
        {
            return new DloDlsViewModelData(this);
        }

        /// <summary>
        /// Create a copy of the feature instance. This method is used by the data handler
        /// and performs a deep copy of the feature instance.
        /// </summary>
        /// <param name="model">Feature to be copied.</param>
        public override void Copy(FeatureViewModel model)
        {
            // Only this model type, or a type derived from it, can be copied. Other types throw
            // ArgumentException.
            DloDlsViewModelData dataModel = model as DloDlsViewModelData;
            if (dataModel == null)
            {
                throw new ArgumentException(BackendResources.Shared_Error_ModelIsNotOfCorrectType);
            }

            base.Copy(model);

            this.InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Checks equality between two FeatureViewModels from a read/write from device event.
        /// </summary>
        /// <param name="other">FeatureViewModel to compare to this instance.</param>
        /// <param name="compareEnable">Compare enable property.</param>
        /// <param name="compareConfiguration">Compare configuration properties.</param>
        /// <returns>True if equal, otherwise false.</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // Any other model type throws instead of returning false.
            DloDlsViewModelData otherModel = other as DloDlsViewModelData;
            if (otherModel == null)
            {
                throw new ArgumentException(BackendResources.Shared_Error_ModelIsNotOfCorrectType);
            }

            return this.EqualsWithParams(otherModel, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Initializes ParameterDictionary with new Dictionary
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // The dictionary keys are the same FeatureSet names used for file tables and script
            // tables. The Override and Switching properties cast by these keys.
            this.Parameters = new Dictionary<string, Parameter>
            {
                { FeatureSet.DloDls.Override, new Parameter<bool>(FeatureSet.DloDls.Override, Strings.OverrideLabel) },
                { FeatureSet.DloDls.Switching, new Parameter<bool>(FeatureSet.DloDls.Switching, Strings.SwitchingLabel) },
            };
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the default value of every parameter to its default value
        /// </summary>
        private void SetDefaultValue()
        {
            // The feature has no enable flag, and both settings default to off.
            this.HasEnabled = false;
            ((Parameter<bool>)this.Parameters[FeatureSet.DloDls.Override]).Value = false;
            ((Parameter<bool>)this.Parameters[FeatureSet.DloDls.Switching]).Value = false;
        }

        #endregion
    }
}
