using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureComBox
{
	/// <summary>
	/// Feature plugin that enables support for ComBox.
	/// </summary>
	public class FeatureComBox : FeatureGenerics.Interfaces.IFeaturePlugin
	{
		/// <summary>
		/// Identifies this plugin by the ComBox entry of the feature set.
		/// </summary>
		public string FeatureId { get { return Utility.FeatureSet.ComBox.FeatureId; } }

		/// <summary>
		/// Gets the script for the specified scriptId.
		/// </summary>
		/// <param name="scriptId">The identifier for the script to get.</param>
		/// <param name="commManager">The CommunicationManager instance that is to be used against the script instance.</param>
		/// <returns>The script instance.</returns>
		public FeatureGenerics.Scripts.FeatureScript GetScript(string scriptId, CommLayer.ICommunicationManager commManager)
		{
			// Only the "ScriptComBox" id is recognised. The comparison is ordinal and
			// case-sensitive.
			if (scriptId == "ScriptComBox")
				return new FeatureComBoxNode(commManager);
			
			// Any other script id returns null, so callers must handle a missing script.
			return null;
		}

		/// <summary>
		/// Gets an instance of the view model for this feature.
		/// </summary>
		/// <param name="featureVersion">The version of the Feature Set to map this feature for.</param>
		/// <param name="featureId">The feature identifier if not default is desired.</param>
		/// <param name="readableName">The name of the feature, if a different feature id as default is used, it is recommended to use a more readable name than the feature id, but not compulsory.</param>
		/// <returns>An instance of the view model containing the feature data.</returns>
		public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
		{
			// The featureId and readableName arguments are not used. The view model always gets
			// the ComBox feature id and short name.
			return new ComBoxViewModel(Utility.FeatureSet.ComBox.FeatureId, Utility.FeatureSet.ComBox.ShortName, featureVersion);
		}

		/// <summary>
		/// Initializes the viewModel with initial data, mostly used if the viewModel contains any data depending on communication over air.
		/// </summary>
		/// <param name="properties">The properties of the device for which this view model applies.</param>
		/// <param name="viewModel">The view model instance to initialize.</param>
		/// <param name="readNode">The Node from which the data should be read during initialization.</param>
		public void InitializeViewModel(DeviceLayerInterface.IDeviceProperties properties, FeatureGenerics.ViewModel.FeatureViewModel viewModel, NetworkLayout.NetworkNode readNode = null)
		{
			/* Not used */
		}

		/* INTERNAL FUNCTIONS *********************************************************************/
		#region INTERNAL FUNCTIONS

		/// <summary>
		/// Gets an instance of a DataHandler compatible with this viewModel.
		/// </summary>
		/// <param name="viewModel">The view model with which the data handler should be compatible.</param>
		/// <param name="featureSet">Optional. The feature set to use.</param>
		/// <param name="privilegesData">Optional. The privileges defined for the user.</param>
		/// <returns>An instance of the DataHandler.</returns>
		public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
		{
			// The "as" cast passes null to the data handler when the view model is not a
			// ComBoxViewModel, instead of throwing here.
			return new ComBoxDataHandler(viewModel as ComBoxViewModel);
		}

		#endregion INTERNAL FUNCTIONS
	}
}
