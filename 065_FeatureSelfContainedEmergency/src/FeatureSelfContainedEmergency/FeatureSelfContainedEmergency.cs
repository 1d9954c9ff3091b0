/*
 * Plugin entry point through which the feature framework gets the self-contained emergency
 * feature's view model, data handler and device script. GetViewModel ignores its optional id and
 * name arguments and always uses the feature set's own id and short name. InitializeViewModel
 * hands the device properties and view model to SelfContainedPropertyWriter.
 */
using NetworkLayout;
using CommLayer;
using DeviceLayerInterface;
using Utility;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Scripts;
using FeatureGenerics.Interfaces;

namespace FeatureSelfContainedEmergency
{
  public class FeatureSelfContainedEmergency : IFeaturePlugin
  {
    public string FeatureId
    {
      get
      {
        return FeatureSet.SelfContainedEmergency.FeatureId;
      }
    }

    public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
    {
      // The `as` cast passes null to the handler when the view model is of another type;
      // featureSet and privilegesData are not used.
      return new SelfContainedEmergencyDataHandler(viewModel as SelfContainedEmergencyViewModel);
    }

    public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
    {
      // Only this one catalog script id yields a script; any other id returns null.
      if (scriptId == MessageCatalog.cq(9045))
      {
        return new BatteryMemoryHandler(commManager);
      }
      return null;
    }

    public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
    {
      return new SelfContainedEmergencyViewModel(FeatureSet.SelfContainedEmergency.FeatureId, FeatureSet.SelfContainedEmergency.ShortName, featureVersion);
    }

    public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
    {
      SelfContainedPropertyWriter.PushViewModelToDevice(properties, viewModel);
    }
  }
}
