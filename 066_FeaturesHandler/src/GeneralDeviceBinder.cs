/*
 * Applies device-specific general defaults to an ActiLume wireless general view model. A model of
 * any other type throws InvalidCastException, and a node that is not a DeviceNode leaves the model
 * unchanged. Otherwise, defaults resolved from the node's name and device version overwrite its
 * parameter values.
 */
using System;
using FeaturesHandler.ViewModel;
using NetworkLayout;

internal static class GeneralDeviceBinder
{
    public static void ApplyDeviceDefaults(FeatureGenerics.ViewModel.FeatureViewModel model, NetworkNode networkNode)
    {
        var viewModel = model as ActiLumeWirelessGeneralViewModelData;
        if (viewModel == null)
        {
            throw new InvalidCastException(nameof(model));
        }

        ApplyDeviceDefaults(viewModel, networkNode);
    }

    private static void ApplyDeviceDefaults(ActiLumeWirelessGeneralViewModelData model, NetworkNode networkNode)
    {
        var deviceNode = networkNode as DeviceNode;
        if (deviceNode == null)
        {
            return;
        }

        model.DeviceSpecificDefaults = ActiLumeWirelessGeneralDefaultsResolver.ResolveWirelessGeneralDefaults(networkNode.Name, deviceNode.Version);
    }      
}
