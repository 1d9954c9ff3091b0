namespace FeatureLcu2070
{
    /// <summary>
    /// View model that contains pertinent info for Lcu2070.
    /// </summary>
    public sealed class Lcu2070ViewModel : Lcu2070ViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the Lcu2070ViewModel class.
        /// </summary>
        /// <param name="featureId">The identifier associated with the feature.</param>
        /// <param name="readableName">The name of the Feature that will be displayed to the user.</param>
        /// <param name="featureVersion">The version number of the Feature.</param>
        /// <param name="featureIdExtension">Identifier associated with the device that is using the feature.</param>
        public Lcu2070ViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Subscriptions are made only after the base constructor has built and defaulted the
            // parameters, so the handlers see complete data.
            this.SubscribeEvents();
        }

        /// <summary>
        /// Copies the data in the <paramref name="model"/> to this model.
        /// </summary>
        /// <param name="model">View model whose values are to be copied.</param>
        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            // Handlers are detached during the copy, so per-parameter changes raise no events. A
            // single change notification is raised once all values are in place.
            this.UnsubscribeEvents();
            base.Copy(model);
            this.SubscribeEvents();
            this.InvokeViewModelChanged(false);
        }
    }
}
