using System;
using NetworkLayout;
using FeatureGenerics.ViewModel;
using FeaturesHandler.FileHandler;
using FeaturesHandler.ViewModel;
using DeviceLayerInterface;


internal static class ActiLumeSceneNodeUpdater
{

    /// <summary>
    /// This checks the feature model's type, then sets scene defaults resolved from the node name
    /// and device version. A wrong model throws. A non-device node is skipped.
    /// </summary>
    public static void ApplySceneDefaults(FeatureViewModel model, NetworkNode networkNode)
    {
        if (!(model is ActiLumeSceneViewModelData))
        {
            throw new InvalidCastException("Wrong viewmodel in ActiLumeModeViewModelDataFactory");
        }

        ApplySceneDefaults((ActiLumeSceneViewModelData)model,
            networkNode);

    }

    private static void ApplySceneDefaults(ActiLumeSceneViewModelData model, NetworkNode networkNode)
    {
        if (!(networkNode is DeviceNode deviceNode))
        {
            return;
        }

        model.DeviceSpecificDefaults = ActiLumeSceneDefaultsResolver.ResolveSceneDefaults(networkNode.Name, deviceNode.Version);
    }
}
