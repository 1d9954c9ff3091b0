/*
 * Creates master feature handlers, always as WorkflowMasterFeatureHandler. The one-argument
 * overload passes the same collection as both the handled features and the full set. The
 * two-argument form builds a handler for a subset that still sees every feature.
 */
using FeaturesHandler.MasterFeatureHandler.WorkFlowMasterFeatureHandler;
using System.Collections.Generic;

namespace FeaturesHandler.MasterFeatureHandler
{
    /// <summary>
    /// Creates a IMasterFeatureHandler
    /// </summary>
    public static class MasterFeatureHandlerFactory
    {
        /// <summary>
        /// Create a IMasterFeatureHandler based on a list of IFeatureInfo.
        /// </summary>
        public static IMasterFeatureHandler CreateMasterFeatureHandler(IReadOnlyCollection<IFeatureInfo> featureInfos)
        {
            return CreateMasterFeatureHandler(featureInfos, featureInfos);
        }
        public static IMasterFeatureHandler CreateMasterFeatureHandler(IReadOnlyCollection<IFeatureInfo> featureInfos,
            IReadOnlyCollection<IFeatureInfo> allFeatures)
        {
            // This method never returns null.
            return new WorkflowMasterFeatureHandler(featureInfos, allFeatures);
        }
    }
}
