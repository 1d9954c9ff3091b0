using System.Collections.Generic;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeDefaults;

namespace FeaturesHandler.ViewModel
{
    public sealed class ActiLumeWirelessGeneralViewModel : ActiLumeWirelessGeneralViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the ActiLumeGeneralViewModel class.
        /// </summary>
        /// <param name="featureId">The unique Id that defines this feature.</param>
        /// <param name="readableName">The human readable name for this
        /// feature.</param>
        /// <param name="availableModes">The available modes.</param>
        /// <param name="featureVersion">The version of the feature</param>
        /// <param name="featureIdExtension">The feature extension</param>
        public ActiLumeWirelessGeneralViewModel(
            string featureId,
            string readableName,
            List<int> availableModes,
            int featureVersion = 1,
            int? featureIdExtension = null)
            : base(featureId, readableName, availableModes, featureVersion, featureIdExtension)
        {
            // The subscription is made only after the base constructor finishes, so the handlers
            // see a fully initialised model.
            SubscribeEvents();
        }

        /// <summary>
        /// Copy the model
        /// </summary>
        /// <param name="model">Model that needs to be copied</param>
        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            // Unsubscribing around base.Copy stops every copied value from firing handlers one at
            // a time. A single ViewModelChanged is raised afterwards instead.
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }
    }
}
