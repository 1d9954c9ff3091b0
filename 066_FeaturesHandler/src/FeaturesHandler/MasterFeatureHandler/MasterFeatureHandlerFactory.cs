/*
 * Picks and fills a master feature handler from a list of feature infos. A list containing AloMin
 * yields no handler. A list containing Alo gets an AloAloMinMasterFeatureHandler paired with the
 * AloMin entry from a second list. Any other list gets a MasterFeatureHandlerBase holding every
 * entry in list order.
 */
using System.Collections.Generic;
using System.Linq;
using Utility;

namespace FeaturesHandler.MasterFeatureHandler {
    public static class MasterFeatureHandlerFactory {
        public static IMasterFeatureHandler CreateMasterFeatureHandler(List<IFeatureInfo> featureInfo, List<IFeatureInfo> featureList) {
            // This check runs before the Alo check, so a list holding both AloMin and Alo returns
            // null.
            if (featureInfo.Any(x => x.FeatureSettings.FeatureId == FeatureSet.AloMin.FeatureId))
                return null;

            if (featureInfo.Any(x => x.FeatureSettings.FeatureId == FeatureSet.Alo.FeatureId)) {
                return CreateAloAloMinMasterFeaturerHandler(featureInfo, featureList);
            }

            IMasterFeatureHandler masterFeatureHandlerBase = new MasterFeatureHandlerBase();
            foreach (var feature in featureInfo)
                masterFeatureHandlerBase.AddFeatureInfo(feature);
            return masterFeatureHandlerBase;
        }

        private static IMasterFeatureHandler CreateAloAloMinMasterFeaturerHandler(List<IFeatureInfo> featureInfo, List<IFeatureInfo> featureList) {

            IMasterFeatureHandler masterHandler = new AloAloMinMasterFeatureHandler();
            // nextFeature and masterHandler are the same object, so both AddFeatureInfo calls fill
            // one handler.
            IMasterFeatureHandler nextFeature = masterHandler;
            IFeatureInfo aloMinInfo = featureInfo.Find(x => x.FeatureSettings.FeatureId == FeatureSet.Alo.FeatureId);
            nextFeature.AddFeatureInfo(aloMinInfo);

            // FirstOrDefault gives null when featureList has no AloMin entry, and that null is
            // still passed to AddFeatureInfo.
            var aloInfo = featureList.FirstOrDefault(f => f.FeatureSettings.FeatureId == FeatureSet.AloMin.FeatureId);
            masterHandler.AddFeatureInfo(aloInfo);

            return masterHandler;
        }
    }
}
