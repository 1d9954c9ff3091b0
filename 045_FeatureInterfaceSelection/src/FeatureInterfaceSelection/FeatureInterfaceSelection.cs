/*
 * Plugs the interface-selection feature into the host's feature framework. It hands out the
 * feature's view model, its data handler and the script that talks to the device, and it copies
 * device properties onto a view model.
 */
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureInterfaceSelection
{
    public class FeatureInterfaceSelection : IFeaturePlugin
    {
        public string FeatureId
        {
            get { return FeatureSet.InterfaceSelection.FeatureId; }
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The as cast gives the handler null if a view model of another type is passed; the
            // feature set and privileges arguments are not used.
            return new InterfaceSelectionDataHandler(viewModel as InterfaceSelectionViewModel);
        }

        public FeatureScript GetScript(string scriptId, CommLayer.ICommunicationManager commManager)
        {
            // Only one script id is recognised; any other id returns null, so callers must cope
            // with a missing script.
            if (scriptId == StringResourceLoader.LookupString(29498))
            {
                return new InterfaceSelectionScript(commManager);
            }

            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the id and short name come
            // from the feature set entry.
            return new InterfaceSelectionViewModel(FeatureSet.InterfaceSelection.FeatureId, FeatureSet.InterfaceSelection.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            FeaturePropertyBinder.ApplyProperties(properties, viewModel);
        }
    }
}
