namespace FeatureSrPowerSupply
{
    /// <summary>
    /// View-model of the SR power supply feature used during application runtime.
    /// It should be suitable for both GUI and non GUI applications.
    /// </summary>    
    public sealed class SrPowerSupplyViewModel : SrPowerSupplyViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the SrPowerSupplyViewModel.
        /// </summary>
        public SrPowerSupplyViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) :
            base(featureId, readableName, featureVersion, featureIdExtension)
        {
            this.SubscribeEvents();
        }
        
        /// <summary>
        /// Events are unsubscribed while copying so that the property changes made by the copy do
        /// not each raise handlers; one change notification is sent afterwards instead.
        /// </summary>
        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            this.UnsubscribeEvents();
            base.Copy(model);
            this.InvokeViewModelChanged(true);
            this.SubscribeEvents();
        }


    }
}
