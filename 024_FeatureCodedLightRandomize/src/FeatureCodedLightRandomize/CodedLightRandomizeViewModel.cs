using FeatureGenerics.ViewModel;
using System;
using System.Diagnostics.CodeAnalysis;

namespace FeatureCodedLightRandomize
{
    /// <summary>
    /// Class representing the ViewModel for the coded light randomize feature.
    /// </summary>
    public sealed class CodedLightRandomizeViewModel : CodedLightRandomizeViewModelData
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="featureId">Feature unique ID</param>
        /// <param name="readableName">Feature readable name</param>
        /// <param name="featureVersion">Version of the feature. Default 1.</param>
        /// <param name="featureIdExtension">Extension Id for feature versioning. Null if not needed.</param>
        public CodedLightRandomizeViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Events are subscribed here rather than in the base data class, so only this sealed
            // type listens for model changes.
            SubscribeEvents();
        }

        /// <summary>
        /// Copy the information from another view model
        /// </summary>
        /// <param name="model">view model to copy from</param>
        /// <exception cref="System.ArgumentNullException">if the model is null</exception>
        /// <exception cref="System.ArgumentException">if the model is not same type</exception>
        public override void Copy(FeatureViewModel model)
        {
            // Unsubscribe events from model.
            this.UnsubscribeEvents();

            // Call inherited Copy method.
            base.Copy(model);

            // Invoke event to notify other objects that Feature has been changed
            base.InvokeViewModelChanged();

            // Re-subscribe events from model.
            this.SubscribeEvents();
        }
    }
}
