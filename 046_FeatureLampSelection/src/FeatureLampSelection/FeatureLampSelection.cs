/*
 * Plugs lamp selection into the feature framework. It returns a read or write script for a script
 * id, builds a view model for a feature version, and wraps that view model in a data handler that
 * also gets the feature set.
 */
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using CommLayer;
using Utility;

namespace FeatureLampSelection
{
    public class FeatureLampSelection : IFeaturePlugin
    {
        public virtual string FeatureId => Utility.FeatureSet.LampSelection.FeatureId;

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Any script id other than the read and write constants gives null, so callers must
            // check the result.
            switch (scriptId)
            {
                case Script.SCRIPT_READ_LAMP_SELECTION: return new LampSelectionScript(commManager);
                case Script.SCRIPT_WRITE_LAMP_SELECTION: return new LampSelectionFeature(commManager);
                default: return null;
            }
        }

        /// <summary>
        /// It is virtual so that a subclass can give its own id and short name while the scripts
        /// stay shared.
        /// </summary>
        public virtual FeatureViewModel GetViewModel(int featureVersion, string featureId, string readableName)
        {
            return new LampSelectionViewModel(Utility.FeatureSet.LampSelection.FeatureId, Utility.FeatureSet.LampSelection.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet, PrivilegesData privilegesData = null)
        {
            // If the view model is not a LampSelectionViewModel, the `as` cast gives null, and
            // that null goes to the handler.
            LampSelectionViewModel dataViewModel = viewModel as LampSelectionViewModel;
            return new LampSelectionDataHandler(dataViewModel,featureSet);
        }
    }


}
