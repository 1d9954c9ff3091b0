/*
 * A sealed device-info view model that detaches its event subscriptions while base state is copied
 * in, then raises a change notification.
 */
using static Utility.FeatureSet;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using Utility.Types;

namespace FeatureDeviceInfo
{
  public sealed class DeviceInfoViewModel : DeviceInfoViewModelData
  {
    public DeviceInfoViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
      : base(featureId, readableName, featureVersion, featureIdExtension)
    {
      SubscribeEvents();
    }

    public override void Copy(FeatureViewModel model)
    {
      // Subscriptions are dropped for the duration of base.Copy and restored after it.
      UnsubscribeEvents();
      base.Copy(model);
      SubscribeEvents();
      InvokeViewModelChanged(true);
    }
  }
}
