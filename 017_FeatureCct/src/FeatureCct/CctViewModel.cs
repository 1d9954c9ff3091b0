/*
 * Adds event subscription to the CCT view model data. The constructor subscribes. Copy detaches
 * the events while the other model is applied, then reattaches them and raises a change.
 */
using FeatureCct.Languages;
using FeatureGenerics.ViewModel;
using DeviceLayerInterface.FeatureProperties;
using System;
using DeviceLayerInterface;

namespace FeatureCct
{
    public sealed class CctViewModel : CctViewModelData
    {
        public CctViewModel(
            string featureId,
            string readableName,
            int featureVersion = 1,
            int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();

            base.Copy(model);

            // A model that is not CctViewModelData raises ArgumentException.
            if (!(model is CctViewModelData cct))
                throw new ArgumentException(Strings.ViewModel_CastingProblem_Copy);

            SubscribeEvents();

            InvokeViewModelChanged(false);
        }
    }
}
