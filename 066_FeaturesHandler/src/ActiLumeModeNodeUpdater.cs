using System;
using NetworkLayout;
using FeatureGenerics.ViewModel;
using FeaturesHandler.FileHandler;
using FeaturesHandler.ViewModel;
using DeviceLayerInterface;

internal static class ActiLumeModeNodeUpdater
{

    /// <summary>
    /// This checks the feature model's type, then sets mode defaults resolved from the node name
    /// and device version. A wrong model throws. A non-device node is skipped.
    /// </summary>
    public static void ApplyModeDefaults(FeatureViewModel model, NetworkNode networkNode)
    {
        if (!(model is ActiLumeModeViewModelData))
        {
            throw new InvalidCastException("Wrong viewmodel in ActiLumeSensorViewModelDataFactory");
        }

        ApplyModeDefaults((ActiLumeModeViewModelData)model, 
            networkNode);

    }

    private static void ApplyModeDefaults(ActiLumeModeViewModelData model, NetworkNode networkNode)
    {
        if (!(networkNode is DeviceNode deviceNode))
        {
            return;
        }

        model.DeviceSpecificDefaults = ActiLumeModeDefaultsResolver.ResolveModeDefaults(networkNode.Name, deviceNode.Version);
    }
}
