namespace FeaturesHandler.ViewModel
{
    /// <summary>
    /// ActiLume_Mode ViewModel.
    /// </summary>
    public sealed class ActiLumeModeViewModel : ActiLumeModeViewModelData
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiLumeModeViewModel"/> class.
        /// </summary>
        /// <param name="featureId">Feature identifier.</param>
        /// <param name="readableName">Feature user-readable name.</param>
        /// <param name="mode">Current light mode.</param>
        /// <param name="fullFunctionality">Flag to indicate full functionality.</param>
        /// <param name="featureVersion">Version number of the feature.</param>
        /// <param name="featureIdExtension">Possible feature id extension.</param>
        public ActiLumeModeViewModel(string featureId, string readableName, int mode, bool fullFunctionality, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, mode, fullFunctionality, featureVersion, featureIdExtension)
        {
            // The subscription is made after the base constructor has finished, so events raised
            // while the base sets up its values do not reach these handlers.
            this.SubscribeEvents();
        }
        #endregion

        /// <summary>
        /// Copies all configuration values from the provided instance.
        /// </summary>
        /// <param name="model">Model to copy.</param>
        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            // Unsubscribing first keeps the handlers from reacting to each value as it is copied.
            this.UnsubscribeEvents();
            base.Copy(model);
            // Subscribing again before the notification lets the handlers see the one final
            // ViewModelChanged event.
            this.SubscribeEvents();
            base.InvokeViewModelChanged(false);
        }
    }
}
