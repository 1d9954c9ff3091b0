using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureCodedMains
{
	/// <summary>
	/// Class FeatureCodedMains.
	/// </summary>
	/// <seealso cref="FeatureGenerics.Interfaces.IFeaturePlugin" />
	public class FeatureCodedMains : IFeaturePlugin
	{
		/// <summary>
		/// Gets the feature unique guid.
		/// </summary>
		/// <value>The feature unique guid.</value>
		public string FeatureId
		{
			get
			{
				return FeatureSet.CodedMains.FeatureId;
			}
		}

		/// <summary>
		/// Gets the script.
		/// </summary>
		/// <param name="scriptId">Id of the script.</param>
		/// <param name="commManager">The comm manager.</param>
		/// <returns>FeatureScript.</returns>
		public FeatureScript GetScript(string scriptId, CommLayer.ICommunicationManager commManager)
		{
			// Only the DefaultCredentials id yields a script, built on the given comm manager; any
			// other id, including null, returns null, so callers must check the result.
			switch (scriptId)
			{
				case ScriptId.DefaultCredentials:
					return new CodedMainsHandler(commManager);
				default:
					return null;
			};
		}

		/// <summary>
		/// Gets the view model.
		/// </summary>
		/// <returns>FeatureViewModel.</returns>
		public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
		{
			// The id and short name always come from FeatureSet.CodedMains, the same source as
			// FeatureId, so the view model matches this plugin whatever featureId or readableName
			// is passed.
			return new CodedMainsViewModel(FeatureSet.CodedMains.FeatureId, FeatureSet.CodedMains.ShortName, featureVersion);
		}

		/// <summary>
		/// Initializes the view model.
		/// </summary>
		public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
		{
		}

		/// <summary>
		/// Gets the data handler.
		/// </summary>
		/// <param name="viewModel">The view model.</param>
		/// <returns>FeatureDataHandlerBase.</returns>
		public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
		{
			// The handler is built from the view model alone; featureSet and privilegesData are
			// not passed on.
			return new CodedMainsDataHandler(viewModel);
		}
	}
}
