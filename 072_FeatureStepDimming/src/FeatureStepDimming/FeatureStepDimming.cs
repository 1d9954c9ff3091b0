/*
 * Plugs the step-dimming feature into the feature framework: it reports the feature id, builds the
 * device script, the view model and the data handler, and fills a view model from device
 * properties.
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

namespace FeatureStepDimming
{
	public class FeatureStepDimming : IFeaturePlugin
	{
		public string FeatureId
		{
			get
			{
				return FeatureSet.StepDimming.FeatureId;
			}
		}

		public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
		{
			FeatureScript result;
			// Only this one script id yields a script; any other id returns null, so the caller
			// can tell the request is not served here.
			if (scriptId == MessageStrings.GetString(39278))
			{
				result = new StepDimmingFeature(commManager);
			}
			else
			{
				result = null;
			}
			return result;
		}

		public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
		{
			return new StepDimmingViewModel(FeatureSet.StepDimming.FeatureId, FeatureSet.StepDimming.ShortName, featureVersion, default(int?));
		}

		public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
		{
			StepDimmingPropertiesMapper.ApplyDeviceProperties(properties, viewModel);
		}

		public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
		{
			// The as-cast passes null to the handler when the view model is of another type.
			return new StepDimmingDataHandler(viewModel as StepDimmingViewModel);
		}
	}
}
