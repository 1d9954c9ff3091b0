namespace FeatureCodedLightPwm
{
    using System.Linq;
    using System.Xml.Serialization;
    using FeatureGenerics.ViewModel;


    // ==========================================================================
    //
    // FeatureBase view and view model
    //
    // ==========================================================================
    public sealed class CodedLightPwmViewModel : CodedLightPwmViewModelData
    {
        /// <summary>
        /// MVVM viewmodel constructor
        /// </summary>
        /// <param name="featureId">unique identifier for this feature</param>
        /// <param name="readableName">human readable name for this feature (plain text)</param>
        /// <param name="featureVersion">version of the class (default is 1)</param>
        /// <param name="featureIdExtension">count number
        /// This parameter is useful when the number of instances of this specific Class exceed 1.
        /// Use null for singleton classes.
        /// </param>
        public CodedLightPwmViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The base constructor has already run and set the initial property values, so
            // subscribing last avoids reacting to that setup.
            this.SubscribeEvents();
        }

        /// <summary>
        /// Uses incoming model to set all important class members, then subscribes to all fields.
        /// You may want to repair broken links here.
        /// </summary>
        /// <param name="model">A <see cref="CodedLightPwmViewModel"/> to copy from</param>
        public override void Copy(FeatureViewModel model)
        {
            // Unsubscribe before copying so the bulk property writes in base.Copy do not fire
            // per-field handlers against a half-copied state.
            this.UnsubscribeEvents();
            base.Copy(model);
            // One aggregate change notification replaces the per-property ones suppressed during
            // the copy; handlers are re-attached only afterwards, so they never see this
            // notification.
            this.InvokeViewModelChanged(false);
            this.SubscribeEvents();
        }

        
        // The following region is the place for custom methods (place all designer annotated code sections above)!
        #region Custom Code
        #endregion
    }
}
