namespace FeatureControlsInterfaceSelection
{
    using CommLayer;
    using DeviceLayerInterface;
    using FeatureGenerics.DataHandler;
    using FeatureGenerics.Interfaces;
    using FeatureGenerics.Scripts;
    using FeatureGenerics.ViewModel;
    using NetworkLayout;
    using Utility;

    /// <summary>
    /// Contains all Controls Interface Selection's responsibilities.
    /// </summary>
    public class FeatureControlsInterfaceSelection : IFeaturePlugin
    {
        /// <summary>
        /// Gets the Feature Identifier.
        /// </summary>
        public string FeatureId => FeatureSet.ControlsInterfaceSelection.FeatureId;

        /// <summary>
        /// Returns a new <see cref="FeatureDataHandlerBase"/> encapsulating the corresponding Controls Interface Selection behavior.
        /// </summary>
        /// <param name="viewModel">Controls Interface Selection view model.</param>
        /// <param name="featureSet">Not used.</param>
        /// <param name="privilegesData">Not used.</param>
        /// <returns>New Controls Interface Selection data handler.</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The handler is built from ControlsInterfaceSelectionViewModel. Any other view model
            // type reaches it as null.
            return new ControlsInterfaceSelectionHandler(viewModel as ControlsInterfaceSelectionViewModel);
        }

        /// <summary>
        /// Returns controls interface selection script, depending on the script ID.
        /// </summary>
        /// <param name="scriptId">Controls Interface Selection script ID.</param>
        /// <param name="commManager">ICommunicationManager object.</param>
        /// <returns>Requested feature script.</returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Each script id maps to its own new script instance on every call.
            switch (scriptId)
            {
                case ControlsInterfaceSelectionScripts.ControlsInterfaceConverter:
                    return new InterfaceSelectionFeature2(commManager);
                case ControlsInterfaceSelectionScripts.InterfaceDetection:
                    return new InterfaceSelectionFeature(commManager);
                case ControlsInterfaceSelectionScripts.ControlsInterfaceSelection:
                    return new ControlsInterfaceSelectionLogic(commManager);
                default:
                    // An unknown script id gives null instead of throwing, so callers must check
                    // the result.
                    return null;
            }
        }

        /// <summary>
        /// Gets a new view model of the control interface selection.
        /// </summary>
        /// <param name="featureVersion">Version of the feature to be created.</param>
        /// <param name="featureId">Id of the feature (optional).</param>
        /// <param name="readableName">Name of the feature (optional).</param>
        /// <returns>Control interface selection view model.</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the view model always uses
            // this feature's id and short name.
            return new ControlsInterfaceSelectionViewModel(FeatureSet.ControlsInterfaceSelection.FeatureId, FeatureSet.ControlsInterfaceSelection.ShortName, featureVersion);
        }

        /// <summary>
        /// Validates device properties against controls interface selection view model before performing
        /// any operation over it.
        /// </summary>
        /// <param name="properties">Device properties instance.</param>
        /// <param name="viewModel">Controls interface selection view model.</param>
        /// <param name="readNode">Not used.</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            // Only validates; no values are read from the device properties into the view model
            // here.
            ControlsInterfaceSelectionValidator.ValidateViewModel(properties, viewModel);
        }
    }
}
