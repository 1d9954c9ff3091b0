/*
 * Turns feature settings to write into one master feature handler per feature, based on a read
 * device. The workflow feature factory initializes both the device's full feature list and the
 * requested settings. The two are merged by feature id and id extension, and requested features
 * are marked selected. Each feature is wrapped in its own handler that also sees the merged list.
 * AdjustFeatureSettings changes the caller's list in place.
 */
using DeviceLayerInterface;
using FeaturesHandler;
using FeaturesHandler.FeatureFactories;
using FeaturesHandler.MasterFeatureHandler;
using System.Collections.Generic;
using System.Linq;
using Utility;

internal static class WriteFeatureSelector
{
    public static LinkedList<IMasterFeatureHandler> BuildMasterFeatureHandlers(List<IFeatureSettings> featuresToWrite,
        IDevice readDevice)
    {
        IFeatureFactory featureFactory = FeatureFactoryFactory.GetWorkflowFeatureFactory();
        List<IFeatureInfo> allFeatures = featureFactory.InitializeFeatures(readDevice.Features, readDevice).ToList();
        List<IFeatureInfo> initializedFeatures = featureFactory.InitializeFeatures(featuresToWrite, readDevice);

        // Runs after initializedFeatures is built, because the factory builds the combined feature
        // only from the two separate settings; the combined setting added here then selects it.
        AdjustFeatureSettings(featuresToWrite);

        // Filters against the adjusted list, so the two settings replaced by FttOsdh no longer
        // appear in it.
        List<IFeatureInfo> selectedFeatures = initializedFeatures
            .Where(f => featuresToWrite.Contains(f.FeatureSettings)).ToList();
        // Union keeps the first of any equal pair. A feature present in both lists therefore comes
        // from allFeatures, and duplicates inside allFeatures are dropped too.
        List<IFeatureInfo> combinedFeatures = new List<IFeatureInfo>(
            allFeatures.Union(selectedFeatures, new FeatureInfoComparer()).ToList());

        LinkedList<IMasterFeatureHandler> masterFeatureHandlers = new LinkedList<IMasterFeatureHandler>();
        foreach (IFeatureInfo info in combinedFeatures)
        {
            // Matches on id and extension rather than on identity, so the allFeatures instance
            // kept by Union is still marked selected.
            info.Selected = selectedFeatures.Any(f => f.Feature.FeatureId == info.Feature.FeatureId &&
                                                      f.FeatureSettings.FeatureIdExtension == info.FeatureSettings.FeatureIdExtension);
            IMasterFeatureHandler masterFeatureHandler =
                MasterFeatureHandlerFactory.CreateMasterFeatureHandler(new List<IFeatureInfo> { info }, combinedFeatures);
            if (masterFeatureHandler != null)
            {
                masterFeatureHandlers.AddLast(masterFeatureHandler);
            }
        }
        return masterFeatureHandlers;
    }

    public static void AdjustFeatureSettings(List<IFeatureSettings> features)
    {
        // For example, OccupancyDaylight version 3 with FieldTaskTuning version 2 becomes a single
        // FttOsdh version 2. OccupancyDaylight version 2 would leave the list unchanged.
        IFeatureSettings occupancyDaylight = features.FirstOrDefault(f =>
            f.FeatureId == FeatureSet.OccupancyDaylight.FeatureId && f.FeatureVersion >= 3);
        IFeatureSettings fieldTaskTuning = features.FirstOrDefault(f =>
            f.FeatureId == FeatureSet.FieldTaskTuning.FeatureId && f.FeatureVersion >= 2);

        if (occupancyDaylight == null || fieldTaskTuning == null)
        {
            return;
        }

        // Both features present: replace them with the combined feature
        features.Add(new FeatureSettings(FeatureSet.FttOsdh.FeatureId, 2));
        features.Remove(occupancyDaylight);
        features.Remove(fieldTaskTuning);
    }

    /// <summary>
    /// Two infos are equal when their settings share both FeatureId and FeatureIdExtension. The
    /// hash concatenates those values, so equal infos always hash alike. An id of 1 with extension
    /// 23 and an id of 12 with extension 3 both give "123", but Equals still separates them.
    /// </summary>
    private class FeatureInfoComparer : IEqualityComparer<IFeatureInfo>
    {
        public bool Equals(IFeatureInfo x, IFeatureInfo y)
        {
            return x.FeatureSettings.FeatureId == y.FeatureSettings.FeatureId &&
                   x.FeatureSettings.FeatureIdExtension == y.FeatureSettings.FeatureIdExtension;
        }

        public int GetHashCode(IFeatureInfo obj)
        {
            string key = string.Concat(obj.FeatureSettings.FeatureId, obj.FeatureSettings.FeatureIdExtension);
            return key.GetHashCode();
        }
    }
}
