/*
 * Applies device defaults to a wireless mode view model. The wrong model type throws
 * InvalidCastException naming the parameter, and non-device nodes are skipped. For a device,
 * defaults resolved by node name and version are assigned to DeviceSpecificDefaults.
 */
using System;
using NetworkLayout;

internal static class ModeDeviceBinder
{
    public static void ApplyModeDeviceDefaults(FeatureGenerics.ViewModel.FeatureViewModel model, NetworkNode networkNode)
    {
        var viewModel = model as FeaturesHandler.ViewModel.ActiLumeWirelessModeViewModelData;
        if (viewModel == null)
        {
            throw new InvalidCastException(nameof(model));
        }

        ApplyModeDeviceDefaults(viewModel, networkNode);
    }

    private static void ApplyModeDeviceDefaults(FeaturesHandler.ViewModel.ActiLumeWirelessModeViewModelData model, NetworkNode networkNode)
    {
        var deviceNode = networkNode as DeviceNode;
        if (deviceNode == null)
        {
            return;
        }

        model.DeviceSpecificDefaults = WirelessDefaultsResolver.ResolveDefaults(networkNode.Name, deviceNode.Version);
    }
}
