/*
 * Plugs the emergency feature into the host by supplying its device scripts, view model, property
 * binding and data handler. GetScript matches the requested id against three looked-up strings and
 * returns null for any other id. InitializeViewModel hands off to ViewModelPropertyBinder, which
 * requires an EmergencyViewModelData.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureEmergency
{
    public class FeatureEmergency : IFeaturePlugin
    {
        public string FeatureId => Utility.FeatureSet.Emergency.FeatureId;

        public FeatureGenerics.Scripts.FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            if (scriptId == StringLookup.cd(14007))
                return new MemoryBankStatusDevice(commManager);

            if (scriptId == StringLookup.cd(13985))
                return new SimpleControlDevice(commManager);

            if (scriptId == StringLookup.cd(13971))
                return new ExtendedControlDevice(commManager);

            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The id and short name always come from FeatureSet.Emergency, and only featureVersion
            // is taken from the caller.
            return new EmergencyViewModel(Utility.FeatureSet.Emergency.FeatureId,Utility.FeatureSet.Emergency.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            ViewModelPropertyBinder.BindToViewModel(properties, viewModel);
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The `as` cast passes null to the handler when viewModel is not an
            // EmergencyViewModel.
            return new EmergencyDataHandler(viewModel as EmergencyViewModel);
        }
    }
}
