/*
 * Plugin entry point for the dwell-time feature, handing out its script, view model and data
 * handler.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureDwellTime
{
	public class FeatureDwellTime : IFeaturePlugin
	{
		public string FeatureId => FeatureSet.DwellTime.FeatureId;

		public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
		{
			switch (scriptId)
			{
				// Only the main script id yields a script; any other id returns null.
				case DwellTimeFeatures.Script.MainScript: return new DwellTimeMemoryScript(commManager);
				default: return null;
			}
		}

		public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
		{
			// Id and name come from FeatureSet.DwellTime, not from the featureId and readableName
			// arguments.
			return new DwellTimeViewModel(FeatureSet.DwellTime.FeatureId, FeatureSet.DwellTime.ShortName, featureVersion);
		}

		/// <summary>
		/// Does nothing; the view model keeps the defaults set by its constructor.
		/// </summary>
		public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
		{
		}


		public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
		{
			// Only the view model is passed on to the handler.
			var dataHandler = new DwellTimeDataHandler(viewModel);

			return dataHandler;
		}
	}
}
