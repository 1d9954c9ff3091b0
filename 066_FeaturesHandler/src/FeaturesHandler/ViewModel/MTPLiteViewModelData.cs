/*
 * View model for a feature whose parameter dictionary starts empty and which is enabled on
 * construction. Clone goes through a private copy constructor that rebuilds the dictionary before
 * base.Copy fills it; Copy and device comparison both defer to the FeatureViewModel base.
 */
namespace FeaturesHandler.ViewModel
{
    using System.Collections.Generic;
    using FeatureGenerics.ViewModel;

    /// <summary>
    ///   The mtp lite viewmodeldata.
    ///   Same values as MTPIndoor, but is actually a seperate class/feature that is easier to maintain over time.
    /// </summary>
    public class MTPLiteViewModelData : FeatureViewModel
    {
        public MTPLiteViewModelData(string featureId, 
                                    string readableName, 
                                    int featureVersion = 1, 
                                    int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            InitializeParameterDictionary();
            _enabled = true;
        }

        /// <summary>
        /// The dictionary must exist before base.Copy runs; base.Copy is called directly, so
        /// ViewModelChanged is not raised for the clone.
        /// </summary>
        private MTPLiteViewModelData(MTPLiteViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            base.Copy(model);
        }

        public override object Clone()
        {
            return new MTPLiteViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, 
                                                       bool compareEnable,
                                                       bool compareConfiguration)
        {
            MTPLiteViewModelData viewModel = other as MTPLiteViewModelData;
            // Any other type, or null, makes the models unequal before parameters are compared.
            if (viewModel == null)
                return false;

            return EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Sealed, so the constructors always run this body, even when called on MTPLiteViewModel.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>();
        }
    }
}
