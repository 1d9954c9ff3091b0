using DeviceLayerInterface.FeatureProperties;
using FeatureClo;

internal static partial class DevicePropertiesApplier
{
    /// <summary>
    /// Gives the model the default schedule for the limits just applied.
    /// </summary>
    private static void InitializeSchedule(IPropertiesClo properties, CLOViewModelData model)
    {
        model.DefaultSchedule();
    }
}
