/*
 * Exposes the coded-light PWM feature to the host's feature framework by building its script, view
 * model and data handler on request. Each object is created from the fixed CodedLightPwm
 * identifiers, and the optional id, name, feature-set, privilege and node arguments go unused.
 */
using CommLayer;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using Utility;
using static Utility.FeatureSet;

namespace FeatureCodedLightPwm
{
    public class FeatureCodedLightPwm : IFeaturePlugin
    {
        #region IFeaturePlugin implementation

        public string FeatureId
        {
            get { return CodedLightPwm.FeatureId; }
        }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Only this one script id is served; any other id returns null.
            if (scriptId == FeatureGenerics.Strings.CodedLightPwmScript.FeatureId_CodedLightPwm)
            {
                return new PwmConfigurationBank(commManager);
            }
            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored, so every view model gets the
            // feature's own id and short name.
            return new CodedLightPwmViewModel(CodedLightPwm.FeatureId, CodedLightPwm.ShortName, featureVersion);
        }

        public void InitializeViewModel(DeviceLayerInterface.IDeviceProperties properties, FeatureViewModel viewModel, NetworkLayout.NetworkNode readNode = null)
        {
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The handler is built around the given view model alone.
            return new CodedLightPwmDataHandler(viewModel);
        }
        #endregion
    }
}
