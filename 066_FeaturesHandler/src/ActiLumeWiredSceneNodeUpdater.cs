using System;
using NetworkLayout;
using FeatureGenerics.ViewModel;
using FeaturesHandler.FileHandler;
using FeaturesHandler.ViewModel;
using DeviceLayerInterface;


internal static class ActiLumeWiredSceneNodeUpdater
{

    /// <summary>
    /// This checks the feature model's type, then sets wired scene defaults chosen by node name and
    /// device version. A wrong model throws. A node that is not a DeviceNode is left unchanged.
    /// </summary>
    public static void ApplyWiredSceneDefaults(FeatureViewModel model, NetworkNode networkNode)
    {
        if (!(model is ActiLumeWiredSceneViewModelData))
        {
            throw new InvalidCastException("Wrong viewmodel in ActiLumeModeViewModelDataFactory");
        }

        ApplyWiredSceneDefaults((ActiLumeWiredSceneViewModelData)model,
            networkNode);

    }

    private static void ApplyWiredSceneDefaults(ActiLumeWiredSceneViewModelData model, NetworkNode networkNode)
    {
        if (!(networkNode is DeviceNode deviceNode))
        {
            return;
        }

        model.DeviceSpecificDefaults = ActiLumeWiredSceneDefaultsSelector.ResolveDefaults(networkNode.Name, deviceNode.Version);
    }
}
