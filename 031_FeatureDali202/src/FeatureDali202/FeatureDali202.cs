using System.Diagnostics.CodeAnalysis;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;
using Utility.Types;
using FeatureSet = Utility.FeatureSet;

namespace FeatureDali202
{
    /// <summary>It's the interface class of the feature.</summary>
    public class FeatureDali202 : IFeaturePlugin
    {
        #region IFeaturePlugin implementation

        /// <summary>Gets the feature ID of the feature.</summary>
        public string FeatureId
        {
            // The plug-in is looked up by this ID, so it must match the one the view model is
            // built with.
            get { return FeatureSet.Dali202.FeatureId; }
        }

        /// <summary>Gets a script.</summary>
        /// <param name="scriptId">The script identifier.</param>
        /// <param name="commManager">The comm manager.</param>
        /// <returns>Returns the script, or null if the script ID is not known.</returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // F202Values is the only script this feature supplies; any other ID returns null, and
            // callers must handle that.
            if (scriptId == FeatureScript.ScriptIDs.F202Values)
            {
                return new Dali202Script(commManager);
            }

            return null;
        }

        /// <summary>Gets the View model of the feature.</summary>
        /// <param name="featureVersion">The feature version.</param>
        /// <param name="featureId">The feature identifier.</param>
        /// <param name="readableName">The name of the readable.</param>
        /// <returns>Returns View model object.</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the model always uses the
            // Dali202 ID and short name.
            return new Dali202ViewModel(FeatureSet.Dali202.FeatureId, FeatureSet.Dali202.ShortName, featureVersion);
        }

        /// <summary>
        /// Initializes the view model (if it is needed) before setting it in the main model.
        /// </summary>
        /// <param name="properties">The properties used to initialized the view model.</param>
        /// <param name="viewModel">The view model.</param>
        /// <param name="readNode">The read node.</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }

        /// <summary>Gets the data handler of the feature.</summary>
        /// <param name="viewModel">The View model.</param>
        /// <param name="featureSet">The feature set.</param>
        /// <param name="privilegesData">The privileges data.</param>
        /// <returns>Returns data handler object.</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The feature set and privileges are not used by this handler.
            return new Dali202DataHandler(viewModel);
        }

        #endregion
    }
}
