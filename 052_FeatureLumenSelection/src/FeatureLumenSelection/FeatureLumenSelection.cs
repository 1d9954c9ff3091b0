namespace FeatureLumenSelection
{
    using System;
    using System.Data;
    using CommLayer;
    using CommLayerInterface;
    using DeviceLayerInterface;
    using FeatureGenerics;
    using FeatureGenerics.DataHandler;
    using FeatureGenerics.Interfaces;
    using FeatureGenerics.Scripts;
    using FeatureGenerics.ViewModel;
    using NetworkLayout;
    using Utility;

    /// <summary>
    ///     Feature plugin for the Lumen Selection feature.
    /// </summary>
    public class FeatureLumenSelection : IFeaturePlugin
    {
        /// <summary>
        ///     Gets the feature id, Defined in Features from Utilities.
        /// </summary>
        public string FeatureId
        {
            get
            {
                return FeatureSet.LumenSelection.FeatureId;
            }
        }

        /// <summary>
        ///     Gets the concrete feature script for the passed script id.
        /// </summary>
        /// <param name="scriptId">The feature script id.</param>
        /// <param name="commManager">Concrete implementation of the communication manager.</param>
        /// <returns>The concrete feature script.</returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Only the script id matched here gets a controller; any other id returns null, so
            // callers must handle a null script.
            if (scriptId == ResourceStrings.GetString(30386))
            {
                return new LumenBankController(commManager);
            }

            return null;
        }

        /// <summary>
        ///     Gets the view Model for the feature.
        /// </summary>
        /// <param name="featureVersion">The Version of the feature.</param>
        /// <param name="featureId">The feature id.</param>
        /// <param name="readableName">The readable name.</param>
        /// <returns>The concrete view model instance.</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the view model always takes
            // the id and short name of the lumen selection feature set.
            return new LumenSelectionViewModel(FeatureSet.LumenSelection.FeatureId, FeatureSet.LumenSelection.ShortName, featureVersion, null);
        }

        /// <summary>
        ///     Initialize the View Model.
        /// </summary>
        /// <param name="properties">The Device Properties used to configure the View Model properties.</param>
        /// <param name="viewModel">The View Model instance used to set its properties.</param>
        /// <param name="readNode">Node to read configuration from.</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            // The device properties are applied through the binder; the read node is not used
            // here.
            LumenSelectionBinder.ApplyDeviceProperties(properties, viewModel);
        }

        /// <summary>
        ///     Gets the concrete Feature Data Handler instance.
        /// </summary>
        /// <param name="viewModel">The concrete View Model instane for configuration.</param>
        /// <param name="featureSet">The concrete implementation of the Feature Set.</param>
        /// <param name="privilegesData">The privilege data details.</param>
        /// <returns>The concrete instance of the Data Handler.</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The feature set and privilege arguments are ignored; the handler is built from the
            // view model alone.
            return new LumenSelectionDataHandler(viewModel);
        }
    }
}
