using System;
using NetworkLayout;
using FeatureGenerics.ViewModel;
using FeaturesHandler.FileHandler;
using FeaturesHandler.ViewModel;
using DeviceLayerInterface;

internal static class ActiLumeWiredGeneralNodeUpdater
{

    /// <summary>
    /// This checks the feature model's type, then sets wired general defaults chosen by node name
    /// and device version. A wrong model throws. A node that is not a DeviceNode is left unchanged.
    /// </summary>
    public static void ApplyWiredGeneralDefaults(FeatureViewModel model, NetworkNode networkNode)
    {
        if (!(model is ActiLumeWiredGeneralViewModelData))
        {
            throw new InvalidCastException("Wrong viewmodel in ActiLumeGeneralViewModelDataFactory");
        }

        ApplyWiredGeneralDefaults((ActiLumeWiredGeneralViewModelData)model,
            networkNode);

    }

    private static void ApplyWiredGeneralDefaults(ActiLumeWiredGeneralViewModelData model, NetworkNode networkNode)
    {
        if (!(networkNode is DeviceNode deviceNode))
        {
            return;
        }

        model.DeviceDefaults = WiredGeneralDefaultsResolver.ResolveWiredGeneralDefaults(networkNode.Name, deviceNode.Version);
    }
}
