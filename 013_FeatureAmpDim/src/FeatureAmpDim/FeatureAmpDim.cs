/*
 * Plugin entry point for the AmpDim feature. It reports the feature id, creates the view model and
 * a file data handler for it, and maps two script ids to the basic and extended AmpDim scripts.
 * Unlike the LED plugin, its view model initialization does nothing.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureAmpDim
{
	public class FeatureAmpDim : IFeaturePlugin
	{
		public string FeatureId
		{
			get
			{
				return FeatureSet.AmpDim.FeatureId;
			}
		}

		public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet, PrivilegesData privilegesData = null)
		{
			// The as cast hands the handler null when the view model is of another type.
			return new AmpDimFileDataHandler(viewModel as AmpDimViewModel);
		}

		public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
		{
			if (scriptId == StringLookup.cw(31090))
			{
				return new AmpDimFeature(commManager);
			}

			if (scriptId == StringLookup.cw(31105))
			{
				return new ExtendedAmpDimFeature(commManager);
			}

			// An unknown script id yields null rather than an error.
			return null;
		}

		public FeatureViewModel GetViewModel(int featureVersion, string featureId, string readableName)
		{
			// The featureId and readableName arguments are ignored; id and short name come from
			// FeatureSet.AmpDim.
			return new AmpDimViewModel(FeatureSet.AmpDim.FeatureId, FeatureSet.AmpDim.ShortName, featureVersion);
		}

		public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
		{
		}
	}
}
