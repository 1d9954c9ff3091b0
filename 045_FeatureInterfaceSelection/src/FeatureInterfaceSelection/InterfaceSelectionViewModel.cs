/*
 * Adds event subscription handling on top of the interface-selection view model data. Events are
 * wired once on construction and re-wired around each copy.
 */
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;

namespace FeatureInterfaceSelection {
    public sealed class InterfaceSelectionViewModel : InterfaceSelectionViewModelData {
        public InterfaceSelectionViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : 
                base(featureId, readableName, featureVersion, featureIdExtension) {
            SubscribeEvents();
        }

        /// <summary>
        /// Subscriptions are dropped while the base copy runs and restored afterwards. A change
        /// notification is raised again after resubscribing, on top of the one the base copy
        /// raises.
        /// </summary>
        public override void Copy(FeatureViewModel model) {
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            base.InvokeViewModelChanged(ConstantTable.bv(0) != 0);
        }
    }
}
