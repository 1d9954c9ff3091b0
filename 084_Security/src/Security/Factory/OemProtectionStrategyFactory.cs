/*
 * Chooses protection strategies from the connection's current CommType alone. For OWP, HARMONY_USB
 * gets OwpAccessStrategy, IP gets a FeatureVersionStrategy built from featureVersion and
 * featureInfos, and every other type gets NullOwpStrategy.
 */
using System.Collections.Generic;
using CommLayerInterface;
using Utility;
using CommLayer;
using FeaturesHandler;
using SecurityInterface;

namespace Security.Factory
{
    public static class OemProtectionStrategyFactory
    {
        public static OwpStrategy GetOwpStrategy(ICommunicationManager commManager, int featureVersion, List<IFeatureInfo> featureInfos) {
            var commType = commManager.CurrentCommType;
            switch (commType) {
                case CommType.HARMONY_USB:
                    return new OwpAccessStrategy();
                case CommType.IP:
                    return new FeatureVersionStrategy(featureVersion, featureInfos);
                case CommType.SPS_USB:
                case CommType.BUS:
                    return new NullOwpStrategy();
                default:
                    return new NullOwpStrategy();
            }
            
        }

        /// <summary>
        /// Only HARMONY_USB yields OemAccessStrategy; every other type gets NullOrpStrategy.
        /// </summary>
        public static OrpStrategy GetOrpStrategy(ICommunicationManager commManager) {
            var commType = commManager.CurrentCommType;
            if (commType == CommType.HARMONY_USB)
                return new OemAccessStrategy();
            return new NullOrpStrategy();
        }
    }
}
