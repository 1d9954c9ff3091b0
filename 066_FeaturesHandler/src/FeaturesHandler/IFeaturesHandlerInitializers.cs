using System.Collections.Generic;
using DatabaseHandler.CalmeVio;
using DeviceLayerInterface;
using NetworkLayout;

namespace FeaturesHandler
{
    /// <summary>
    /// Sets up the view models and data handlers of a device's features
    /// (<see cref="FeaturesHandlerInitializers"/>).
    /// </summary>
    public interface IFeaturesHandlerInitializers
    {
        void InitDataHandlerScript(IDevice deviceToInit, IFeatureInfo featureInfo, string script);

        void InitViewModelsAndDataHandlers(IDevice deviceToInit, List<IFeatureInfo> featuresInfos, ICloudDatabaseHandler cloudDbHandler = null);

        void InitViewModelsAndDataHandlers(IDevice deviceToInit, List<IFeatureInfo> featuresInfos, NetworkNode readNode, NetworkNode writeNode, ICloudDatabaseHandler cloudDbHandler = null);
    }
}
