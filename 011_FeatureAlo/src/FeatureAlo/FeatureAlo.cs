/*
 * Plugin entry point for the ALO feature: it reports the feature id and creates the script, view
 * model and data handler the framework asks for, and applies device properties to a view model.
 * GetViewModel always returns an AloViewModel with the fixed ALO id and short name. GetDataHandler
 * casts with as, so a view model of another type reaches AloDataHandler as null.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureAlo
{
    public class FeatureAlo : IFeaturePlugin
    {
        public string FeatureId => FeatureSet.Alo.FeatureId;

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Only two script ids are recognised; any other id yields null.
            if (scriptId == "FeatureAloFY20Vidrio")
                return new TagMemoryBase(commManager);

            if (scriptId == "FeatureAloFY20PlateauFont")
                return new MemoryBankWriter(commManager);

            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            return new AloViewModel(FeatureSet.Alo.FeatureId, FeatureSet.Alo.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkLayout.NetworkNode readNode = null)
        {
            // Throws if the view model is null or not an ALO model; properties that don't
            // implement IPropertiesAlo leave it unchanged.
            ViewModelInitializer.ApplyProperties(properties, viewModel);
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            return new AloDataHandler(viewModel as AloViewModel);
        }
    }
}
