/*
 * Connects the motor control feature to the host by building its view model, its data handler and
 * its communication script. The script is chosen by id, and the data handler expects the view
 * model type that GetViewModel creates.
 */
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using CommLayer;
using DeviceLayerInterface;
using NetworkLayout;
using Utility;

namespace FeatureMotorControl
{
    public class FeatureMotorControl : IFeaturePlugin
    {
        public string FeatureId => FeatureSet.MotorControl.FeatureId;

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null,
            PrivilegesData privilegesData = null)
        {
            // The `as` cast yields null when the view model is of another type, so the handler
            // receives null instead of the cast throwing.
            return new MotorControlDataHandler(viewModel as MotorControlViewModel);
        }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            switch (scriptId)
            {
                // Only this id produces a script; any other id, including null, falls to the
                // default branch and returns null.
                case "MotorControl.v1":
                    return new MotorControlScriptV1(commManager);
                default:
                    return null;
            }
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the id and short name always
            // come from FeatureSet.MotorControl.
            return new MotorControlViewModel(FeatureSet.MotorControl.FeatureId,
                FeatureSet.MotorControl.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }
    }
}
