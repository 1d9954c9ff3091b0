/*
 * Plugin entry point for the device info feature, reporting FeatureSet.DeviceInfo.FeatureId as its
 * id. It hands out a DeviceBankAccessor script, a DeviceInfoViewModel and a DeviceInfoDataHandler.
 */
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using Utility;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using CommLayer;

namespace FeatureDeviceInfo
{
	public class FeatureDeviceInfo : IFeaturePlugin
	{
        public string FeatureId => Utility.FeatureSet.DeviceInfo.FeatureId;

		public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
		{
			// Only this exact id yields a script. Any other id, including null, returns null.
			if (scriptId == "DeviceInfoScript")
			{
				return new DeviceBankAccessor(commManager);
			}
			return null;
		}

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
		{
			// The featureId and readableName arguments are ignored. The fixed id and ShortName are
			// always used.
			FeatureViewModel featureViewModel = new DeviceInfoViewModel(Utility.FeatureSet.DeviceInfo.FeatureId, Utility.FeatureSet.DeviceInfo.ShortName, featureVersion);

			return featureViewModel;
		}

		public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null) 
		{
		}

		public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
		{
			// Because of the "as" cast, a view model of any other type reaches the handler as
			// null.
			return new DeviceInfoDataHandler(viewModel as DeviceInfoViewModel);
		}
    }
}
