/*
 * Copies battery settings reported by the device into a view model. The public entry checks the
 * model, casts the properties to the self-contained emergency interface and passes both to a
 * private overload that sets only the values the device reports.
 */
using DeviceLayerInterface;
using FeatureGenerics.ViewModel;
using FeatureSelfContainedEmergency;
using System;

internal static class SelfContainedPropertyWriter
{
    /// <summary>
    /// A null model throws ArgumentException, and a model of another type throws
    /// InvalidCastException naming its FeatureId.
    /// </summary>
    internal static void PushViewModelToDevice(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model == null)
        {
            throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        var silencedmodel = model as SelfContainedEmergencyViewModelData;
        if (silencedmodel == null)
        {
            throw new InvalidCastException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }
        // The as-cast yields null for properties that lack the interface, and the overload then
        // returns without changing the model.
        PushViewModelToDevice(properties as DeviceLayerInterface.FeatureProperties.IPropertiesSelfContainedEmergency, silencedmodel);
    }

    private static void PushViewModelToDevice(DeviceLayerInterface.FeatureProperties.IPropertiesSelfContainedEmergency properties, SelfContainedEmergencyViewModelData model)
    {
        if (properties == null)
            return;

        // Values the device does not report leave the model unchanged. The battery type goes into
        // both BatteryTypeProperty and the EmBatteryType parameter, and the latter selects the
        // capacity table in GetBatteryCapacityOptions.
        if (properties.SelfContainedEmergencyBatteryType.HasValue)
        {
            model.BatteryTypeProperty = (byte)properties.SelfContainedEmergencyBatteryType.Value;
            model.EmBatteryType.Value = model.BatteryTypeProperty;
        }
        if (properties.SelfContainedEmergencyBatteryTypeConfigurable.HasValue)
            model.BatteryTypeConfigurableProperty = properties.SelfContainedEmergencyBatteryTypeConfigurable.Value;
    }
}
