using FeatureGenerics;
using FeatureGenerics.ViewModel;

using System;

namespace FeatureSelfContainedEmergency
{
    /// <summary>
    /// The ViewModel for feature SelfContainedEmergency.
    ///
    /// Params and Triggers are initialized to default values in the constructor.
    /// </summary>
    public sealed class SelfContainedEmergencyViewModel : SelfContainedEmergencyViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the ViewModel for feature SelfContainedEmergency.
        ///
        /// Event Handlers are wired from feature dependencies to a parameter in the
        /// SelfContainedEmergencyViewModel this constructor will initialize them.
        /// </summary>
        /// <param name="featureId">
        /// Protocol Machine Name
        /// </param>
        /// <param name="readableName">
        /// Protocol Human-Readable Name
        /// </param>
        /// <param name="featureVersion">
        /// Protocol Version Number
        /// </param>
        /// <param name="featureIdExtension">
        /// Protocol Extension ID
        /// </param>
        public SelfContainedEmergencyViewModel(
            string featureId,
            string readableName,
            int featureVersion = 1,
            int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Event wiring is done after base construction so the handlers see fully initialised
            // parameters.
            this.SubscribeEvents();
        }

        /// <summary>
        /// Copy values from an identically identified view model object into this one.
        /// </summary>
        /// <param name="model">
        /// An identically identified view model object.
        /// </param>
        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            // Events are unhooked while copying, so the parameter updates made by base.Copy don't
            // fire the dependency handlers one by one.
            this.UnsubscribeEvents();

            base.Copy(model);

            SelfContainedEmergencyViewModelData concreteModel = model as SelfContainedEmergencyViewModelData;

            // The type check comes after base.Copy, so on a wrong type the base values have
            // already been copied, and the throw leaves events unsubscribed.
            if (concreteModel == null)
            {
                throw new ArgumentException(Strings.cf);
            }

            this.SubscribeEvents();

            // A single change notice is sent once the copy is complete, in place of one notice per
            // parameter.
            base.InvokeViewModelChanged(false);
        }
    }
}
