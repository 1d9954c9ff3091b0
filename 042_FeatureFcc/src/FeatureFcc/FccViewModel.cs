#region using_clause
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
using Utility.Types;
#endregion using_clause

namespace FeatureFcc
{
    /// <summary>
    /// Part of the <see cref="FccViewModel" />, which inherits FccViewModelData in FeatureFcc_FccViewModelData
    /// 
    /// Feature used to enable the fcc scripts
    /// </summary>
    public sealed class FccViewModel : FccViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FccViewModel"/> class.
        /// </summary>
        /// <param name="featureId">The FeatureId of this Feature.</param>
        /// <param name="readableName">Readable name for this Feature.</param>
        /// <param name="featureVersion">The FeatureVersion of this Feature, 1 if not present.</param>
        /// <param name="featureIdExtension">The FeatureIdExtension of this Feature, 0 if not present.</param>
        public FccViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Subscribes after the base constructor has finished, so the handlers attach to the
            // fully initialized data of this instance.
            this.SubscribeEvents();
        }

        /// <summary>
        /// Copies the specified FeatureGenerics.ViewModel.FeatureViewModel.
        /// </summary>
        /// <param name="model">The FeatureGenerics.ViewModel.FeatureViewModel.</param>
        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            // Handlers are detached while the base copy overwrites the data, so the copy does not
            // raise change handling for each field it touches.
            this.UnsubscribeEvents();
            base.Copy(model);
            // Handlers are reattached to the copied state before the change notification below, so
            // subscribers see the result of the whole copy at once.
            this.SubscribeEvents();
            // One notification after the copy, flagged as an options change, so listeners refresh
            // their option lists as well as their values.
            base.InvokeViewModelChanged(true);
        }
    }
}
