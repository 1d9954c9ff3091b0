/*
 * Plugs the quick lamp start feature into the generic feature framework by handing out its device
 * script, a view model built from FeatureSet values and a data handler wrapping that view model.
 * The caller creates each piece separately and links them.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureQuickLampStart
{
    public class FeatureQuickLampStart : IFeaturePlugin
    {
        public string FeatureId => FeatureSet.QuickLampStart.FeatureId;

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Only the one known script id yields a script. Any other id, null included, falls to
            // the discard arm and returns null.
            return scriptId switch
                   {
                       QuickLampStartScript.FluoZentevikIntelliluxVer0103Id => new QuickLampStartScript(commManager),
                       _ => null
                   };
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored, so id and name always come
            // from FeatureSet.
            return new QuickLampStartViewModel(FeatureSet.QuickLampStart.FeatureId, FeatureSet.QuickLampStart.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null) { }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The as cast gives null for any other view model type, and that null is passed
            // straight to the handler.
            return new QuickLampStartDataHandler(viewModel as QuickLampStartViewModel);
        }
    }
}
