/*
 * Plugin entry point for the LANRALIN multi-channel feature, handing out its script, view model
 * and data handler. GetScript knows one script id and returns null for any other. GetViewModel
 * always uses the FeatureSet id and short name, whatever featureId or readableName the caller
 * passes. InitializeViewModel hands the view model to ViewModelBuilder, which throws unless the
 * model is LanralinMultiChannelViewModelData. GetDataHandler casts with "as", so a view model of
 * another type reaches the handler constructor as null.
 */
namespace FeatureLanralinMultiChannel
{
    using CommLayer;
    using DeviceLayerInterface;
    using FeatureGenerics.DataHandler;
    using FeatureGenerics.Interfaces;
    using FeatureGenerics.Scripts;
    using static FeatureGenerics.Scripts.FeatureScript;
    using FeatureGenerics.ViewModel;
    using global::Utility;
    using NetworkLayout;

    /// <summary>
    /// The features class.
    /// </summary>
    public class FeatureLanralinMultiChannel : IFeaturePlugin
    {
        public string FeatureId => FeatureSet.LanralinMultiChannel.FeatureId;

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            switch (scriptId)
            {
                case ScriptIDs.LanralinMultiChannelScript:
                    return new LanralinMultiChannelScriptV1(commManager);
                default:
                    return null;
            }
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            return new LanralinMultiChannelViewModel(FeatureSet.LanralinMultiChannel.FeatureId, FeatureSet.LanralinMultiChannel.ShortName, featureVersion, null);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            ViewModelBuilder.PopulateFromProperties(properties, viewModel);
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            return new LanralinMultiChannelDataHandler(viewModel as LanralinMultiChannelViewModel);
        }
    }
}
