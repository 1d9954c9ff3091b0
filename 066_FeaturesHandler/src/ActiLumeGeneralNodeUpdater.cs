using System;
using DatabaseHandler.CalmeVio;
using DeviceLayerInterface;
using FeatureGenerics.ViewModel;
using FeaturesHandler.FileHandler;
using FeaturesHandler.ViewModel;
using NetworkLayout;

internal static class ActiLumeGeneralNodeUpdater
{
    /// <summary>
    /// This checks the feature model's type, then applies name- and version-based general defaults.
    /// A wrong model throws. A node that is not a DeviceNode is left unchanged.
    /// </summary>
    public static void ApplyGeneralDefaults(FeatureViewModel model, NetworkNode networkNode)
    {
        if (!(model is ActiLumeGeneralViewModelData))
        {
            throw new InvalidCastException("Wrong viewmodel in ActiLumeGeneralViewModelDataFactory");
        }

        ApplyGeneralDefaults((ActiLumeGeneralViewModelData)model,
            networkNode);
    }

    private static void ApplyGeneralDefaults(ActiLumeGeneralViewModelData model, NetworkNode networkNode)
    {
        if (!(networkNode is DeviceNode deviceNode))
        {
            // Only device nodes carry a version, so other nodes get no defaults.
            return;
        }

        model.ApplyDeviceDefaults(ActiLumeGeneralDefaultsResolver.ResolveGeneralDefaults(networkNode.Name, deviceNode.Version));
    }
}
