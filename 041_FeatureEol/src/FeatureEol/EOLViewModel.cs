namespace FeatureEol
{
    /// <summary>
    /// ViewModel class that handles EOL
    /// </summary>
    public sealed class EOLViewModel : EOLViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EOLViewModel" /> class.
        /// </summary>
        /// <param name="featureId">Guid of the current feature.</param>
        /// <param name="readableName">Readable name of the feature.</param>
        /// <param name="featureVersion">
        /// Version of the feature. This can be used to limit the availability of the
        /// feature to a range of device or firmware versions
        /// </param>
        /// <param name="featureIdExtension">
        /// Extension of the current <paramref name="featureId" />.
        /// This will be used by the GUI to navigate to the right view
        /// </param>
        public EOLViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Subscribes only once the base constructor has finished initialising the parameters
            // and delegates.
            this.SubscribeEvents();
        }

        /// <summary>
        /// Copies the feature view model object with all of its properties
        /// </summary>
        /// <param name="model">
        /// A <see cref="FeatureViewModel" /> instance holding all property information of the feature to be copied
        /// </param>
        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            // Unsubscribing during the copy keeps parameter changes made by base.Copy from raising
            // this model's handlers partway through.
            this.UnsubscribeEvents();
            base.Copy(model);
            // Subscriptions have to be restored after the copy, or later edits would go unnoticed.
            this.SubscribeEvents();
            // Runs after the base notification, so listeners are notified again once the handlers
            // are back in place.
            this.InvokeViewModelChanged(false);
        }
    }
}
