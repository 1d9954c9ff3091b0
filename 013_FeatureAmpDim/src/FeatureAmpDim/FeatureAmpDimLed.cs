/*
 * Plugin entry point for the LED variant of AmpDim. It creates the same AmpDimViewModel type as
 * the plain plugin, but pairs it with an LED data handler and a single script. Initialization
 * passes the model to EnsureAmpDimViewModel, which rejects a model that isn't AmpDimViewModelData
 * and otherwise resets it to its defaults.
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
	public class FeatureAmpDimLed : IFeaturePlugin
	{
		public string FeatureId
		{
			get
			{
				return FeatureSet.AmpDimLed.FeatureId;
			}
		}

		public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet, PrivilegesData privilegesData = null)
		{
			return new AmpDimLedDataHandler(viewModel as AmpDimViewModel);
		}

		public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
		{
			// This is the only script id recognized; any other returns null.
			if (scriptId == StringLookup.cw(31120))
			{
				return new AmpDimScript(commManager);
			}

			return null;
		}

		public FeatureViewModel GetViewModel(int featureVersion, string featureId, string readableName)
		{
			return new AmpDimViewModel(FeatureSet.AmpDimLed.FeatureId, FeatureSet.AmpDimLed.ShortName, featureVersion);
		}

		public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
		{
			// The properties and readNode arguments are ignored, so every device gets the same
			// default reset.
			AmpDimViewModelConfigurator.EnsureAmpDimViewModel(viewModel);
		}
	}
}
