/*
 * Connects the Lanralin feature to the feature framework. It turns a script id into one of four
 * script objects built on the given communication manager, creates the feature's view model, has
 * the binder fill it from device properties, and wraps it in a data handler.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureLanralin
{
    public partial class FeatureLanralin : FeatureGenerics.Interfaces.IFeaturePlugin
    {
        public string FeatureId => FeatureSet.Lanralin.FeatureId;

        /// <summary>
        /// The id is checked against the four script-id constants in turn and the first match wins.
        /// Any other id, including null, gives null, so callers must check the result.
        /// </summary>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            if (scriptId == ScriptIdGetLanralin)
            {
                return new ValueFeature(commManager);
            }

            if (scriptId == ScriptIdGetLanralinPwm)
            {
                return new LanralinEnableFeature(commManager);
            }

            if (scriptId == ScriptIdSetLanralin)
            {
                return new IndicatorFeature(commManager);
            }

            if (scriptId == ScriptIdSetLanralinPwm)
            {
                return new PwmController(commManager);
            }

            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the id and name always come
            // from FeatureSet.Lanralin.
            return new LanralinViewModel(FeatureSet.Lanralin.FeatureId, FeatureSet.Lanralin.ShortName, featureVersion);
        }

        /// <summary>
        /// readNode is not used. LanralinViewModelBinder does all the work and throws when
        /// viewModel is null or of a type it cannot bind.
        /// </summary>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkLayout.NetworkNode readNode = null)
        {
            LanralinViewModelBinder.BindViewModel(properties, viewModel);
        }

        /// <summary>
        /// The as-cast gives null instead of throwing when viewModel is not a LanralinViewModel, so
        /// the handler then receives null. featureSet and privilegesData are not used.
        /// </summary>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            return new LanralinDataHandler(viewModel as LanralinViewModel);
        }
    }
}
