using FeatureGenerics.ViewModel;
using System;

namespace FeatureStartFadeUpTime
{
    /// <summary>
    /// ViewModel used to create AST feature information packet and also inform the values for its controls.
    /// </summary>
    public sealed class AdjustableStartupTimeViewModel : AdjustableStartupTimeViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdjustableStartupTimeViewModel"/> class.
        /// </summary>
        /// <param name="featureId">Identifies the feature information packet represented by the ViewModel.</param>
        /// <param name="readableName">ViewModel name</param>
        /// <param name="featureVersion">Feature version number</param>
        /// <param name="featureIdExtension">Extension of the info block for controlling features</param>
        public AdjustableStartupTimeViewModel(String featureId, String readableName, int featureVersion = 1, Int32? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The base constructor has already run, so subscriptions start only once the
            // parameters exist.
            SubscribeEvents();
        }

        #region FeatureViewModel Members

        /// <summary>
        /// Copies the specified feature model into this view model.
        /// </summary>
        /// <param name="model">Feature view model which should be copied to this view model.</param>
        public override void Copy(FeatureViewModel model)
        {
            // Unsubscribing around the copy keeps each copied value from raising its own change
            // notification; one notification is raised afterwards instead.
            this.UnsubscribeEvents();
            base.Copy(model);
            this.SubscribeEvents();
            // Raised once after the whole copy so listeners see a consistent model.
            this.InvokeViewModelChanged(false);
        }

        #endregion FeatureViewModel Members
    }
}
