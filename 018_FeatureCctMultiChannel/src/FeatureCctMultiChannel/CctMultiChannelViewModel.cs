/*
 * Concrete CCT multi-channel view model that subscribes to its events when built. Copy detaches
 * those handlers while the base data is copied, reattaches them, then raises one change
 * notification with false.
 */
using FeatureGenerics.ViewModel;
using System;
namespace FeatureCctMultiChannel
{
  public sealed class CctMultiChannelViewModel : CctMultiChannelViewModelData
  {
    public CctMultiChannelViewModel(
      string featureId,
      string readableName,
      int featureVersion = 1,
      int? featureIdExtension = null)
      : base(featureId, readableName, featureVersion, featureIdExtension)
    {
      this.SubscribeEvents();
    }

    public override void Copy(FeatureViewModel model)
    {
      this.UnsubscribeEvents();
      // Any model that is not a CctMultiChannelViewModelData, null included, throws
      // ArgumentException.
      if (!(model as CctMultiChannelViewModelData is CctMultiChannelViewModelData concreteViewModel))
        throw new ArgumentException("CctMultiChannelViewModelData");
      base.Copy(model);
      this.SubscribeEvents();
      this.InvokeViewModelChanged(false);
    }
  }
}
