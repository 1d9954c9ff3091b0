/*
 * Plugs the coded mains receiver feature into the host. It reports the feature id, builds a view
 * model from the fixed id and short name, and makes a data handler bound to a given view model. It
 * returns a memory-bank script only for the device script id.
 */
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using CommLayer;
using NetworkLayout;

namespace FeatureCodedMainsReceiver
{
  public class FeatureCodedMainsReceiver : IFeaturePlugin
  {
    public string FeatureId
    {
      get
      {
        return Utility.FeatureSet.CodedMainsReceiver.FeatureId;
      }
    }

    public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
    {
      // Any other script id gets null, so no script exists for other targets.
      if (scriptId == Device.Id)
      {
        return new CodedMainsReceiverScript(commManager);
      }
      return null;
    }

    /// <summary>
    /// The featureId and readableName arguments are ignored, and the fixed id and short name are
    /// always used.
    /// </summary>
    public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
    {
      return new CodedMainsReceiverViewModel(Utility.FeatureSet.CodedMainsReceiver.FeatureId, Utility.FeatureSet.CodedMainsReceiver.ShortName, featureVersion);
    }

    public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
    {

    }

    public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, Utility.IFeatures featureSet = null, PrivilegesData privilegesData = null)
    {
      return new CodedMainsReceiverDataHandler(viewModel);
    }
  }
}
