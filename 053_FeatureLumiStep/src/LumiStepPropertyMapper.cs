/*
 * Pushes device limits and per-device defaults into a LumiStep view model. The public entry
 * rejects a null or non-LumiStep model. The private overload then lowers DimLevel's minimum when
 * the device reports one, and applies defaults resolved from the node name, or from null when
 * there is no node.
 */
using System;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using NetworkLayout;

internal static class LumiStepPropertyMapper
{
    internal static void ApplyFeatureProperties(IDeviceProperties properties, FeatureViewModel model, NetworkNode networkNode)
    {
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        if (!(model is FeatureLumiStep.LumiStepViewModel))
        {
            throw new InvalidCastException(String.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        // The "as" cast gives null properties when the device lacks LumiStep properties; the
        // overload then skips the minimum and only sets defaults.
        ApplyFeatureProperties(properties as IPropertiesLumiStep, model as FeatureLumiStep.LumiStepViewModelData, networkNode);
    }

    private static void ApplyFeatureProperties(IPropertiesLumiStep properties, FeatureLumiStep.LumiStepViewModelData model, NetworkNode networkNode)
    {
        if (properties != null)
        {
            if (properties.MinimumDimLevel != null)
            {
                // Sets the minimum to allow the most mobility.
                model.DimLevel.Min = properties.MinimumDimLevel.Value;
            }
        }

        // Set the defaults.
        model.DeviceDefaults = DeviceDefaultsResolver.ResolveDefaults(networkNode != null ? networkNode.Name : null);
    }
}
