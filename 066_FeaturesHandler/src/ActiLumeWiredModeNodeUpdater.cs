using System;
using DeviceLayerInterface;
using FeatureGenerics.ViewModel;
using FeaturesHandler.FileHandler;
using FeaturesHandler.ViewModel;
using NetworkLayout;

internal static class ActiLumeWiredModeNodeUpdater
{
    /// <summary>
    /// This checks the feature model's type, then sets wired mode defaults chosen by node name and
    /// device version. A wrong model throws. A node that is not a DeviceNode is left unchanged.
    /// </summary>
    public static void ApplyWiredModeDefaults(FeatureViewModel model, NetworkNode networkNode)
    {
        if (!(model is ActiLumeWiredModeViewModelData))
        {
            throw new InvalidCastException("Wrong viewmodel in ActiLumeSensorViewModelDataFactory");
        }

        ApplyWiredModeDefaults((ActiLumeWiredModeViewModelData)model,
            networkNode);
    }

    private static void ApplyWiredModeDefaults(ActiLumeWiredModeViewModelData model, NetworkNode networkNode)
    {
        if (!(networkNode is DeviceNode deviceNode))
        {
            return;
        }

        model.DeviceSpecificDefaults = WiredModeDefaultsResolver.ResolveWiredModeDefaults(networkNode.Name, deviceNode.Version);
    }
}
