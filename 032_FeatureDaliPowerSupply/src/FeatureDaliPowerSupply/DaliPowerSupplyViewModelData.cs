using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureDaliPowerSupply
{
    /// <summary>
    /// Holds the enabled state of the feature; there are no further configuration parameters.
    /// </summary>
    public class DaliPowerSupplyViewModelData : FeatureViewModel
    {
        #region Constructor

        public DaliPowerSupplyViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) :
                                                base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // A new feature starts out enabled.
            _enabled = true;
        }

        /// <summary>
        /// Private constructor to support the clone of this view model
        /// </summary>
        private DaliPowerSupplyViewModelData(DaliPowerSupplyViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // Copies through the base so the clone does not raise InvokeViewModelChanged as the
            // public Copy would.
            base.Copy(model);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Clone the view model
        /// </summary>
        public override object Clone()
        {
            return new DaliPowerSupplyViewModelData(this);
        }

        /// <summary>
        /// Checks if the view model is equal to the other, using the parameters
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // Any other view model type, or null, is never equal.
            var devOther = other as DaliPowerSupplyViewModelData;

            if (devOther == null)
            {
                return false;
            }

            return base.EqualsWithParams(devOther, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Copy all the properties from the other view model
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            InvokeViewModelChanged();
        }

        /// <summary>
        /// Initializes the enumerators dictionaries
        /// </summary>
        public override void InitializeParameterDictionary()
        {
        }
        #endregion
    }
}
