/*
 * Wraps the data model with event wiring: events are subscribed on construction, detached while
 * Copy replaces the values, then reattached before a change notification is raised.
 */
using FeatureGenerics.ViewModel;

namespace FeatureCodedLight
{
    public sealed class CodedLightViewModel : CodedLightViewModelData
    {
        public CodedLightViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            this.SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            // Events stay detached while base.Copy overwrites the values.
            this.UnsubscribeEvents();

            base.Copy(model);

            this.SubscribeEvents();
            this.InvokeViewModelChanged(false);
        }
    }
}
