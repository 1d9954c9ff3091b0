using FeatureGenerics.ViewModel;
using System;
using System.Diagnostics.CodeAnalysis;

namespace FeatureCodedLightRandomize
{
    /// <summary>
    /// Class representing the data of the ViewModel for the coded light randomize feature.
    /// </summary>
    public class CodedLightRandomizeViewModelData: FeatureViewModel
    {        
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="featureId">Feature unique ID</param>
        /// <param name="readableName">Feature readable name</param>
        /// <param name="featureVersion">Version of the feature. Default 1.</param>
        /// <param name="featureIdExtension">Extension Id for feature versioning. Null if not needed.</param>
        public CodedLightRandomizeViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // New models start with randomization off until a copy or the user changes it.
            _enabled = false;
        }

        /// <summary>
        /// Constructor as a copy
        /// </summary>
        /// <param name="model">model to copy from</param>
        private CodedLightRandomizeViewModelData(CodedLightRandomizeViewModelData model) :
            base (model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // Calls the virtual Copy, which raises ViewModelChanged even while the clone is still
            // being built.
            Copy(model);
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            // Returns the plain data type, not CodedLightRandomizeViewModel, so clones carry no
            // event subscriptions.
            return new CodedLightRandomizeViewModelData(this);
        }

        /// <inheritdoc/>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // Any other view model type compares as unequal rather than throwing.
            CodedLightRandomizeViewModelData otherModel = other as CodedLightRandomizeViewModelData;

            return otherModel == null ? false : base.EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Inherited Copy method from FeatureViewModel base class.
        /// </summary>
        /// <param name="model"></param>
        /// <exception cref="System.ArgumentNullException">if the model is null</exception>
        /// <exception cref="System.ArgumentException">if the model is not same type</exception>
        public override void Copy(FeatureViewModel model)
        {
            // Call inherited Copy method.
            base.Copy(model);

            // Invoke event to notify other objects that Feature has been changed
            base.InvokeViewModelChanged();
        }

        /// <inheritdoc/>
        public override void InitializeParameterDictionary()
        { }
    }
}
