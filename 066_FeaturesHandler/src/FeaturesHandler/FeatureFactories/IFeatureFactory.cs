using System.Collections.Generic;
using DeviceLayerInterface;
using Utility;

namespace FeaturesHandler.FeatureFactories
{
    /// <summary>
    /// Builds the features of a device for a program profile (<see cref="AbstractFeatureFactory"/>).
    /// </summary>
    public interface IFeatureFactory
    {
        List<IFeatureInfo> InitializeFeatures(List<IFeatureSettings> deviceFeatures, IDevice device = null);

        Dictionary<IFeatureSettings, FeatureType> GetFeaturesTypeFromDatabase();
    }
}
