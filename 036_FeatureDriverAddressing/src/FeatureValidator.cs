/*
 * Checks that a view model is a DriverAddressingViewModel and sets its personality fields from the
 * device properties.
 */
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureDriverAddressing;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;

internal static class FeatureValidator
{
    private const byte DEFAULT_NR_OF_DMX_PERSONALITIES = 1;

    /// <summary>
    /// Throws ArgumentException for null and InvalidCastException for any other view model type.
    /// Properties that do not implement IPropertiesDriverAddressing are passed on as null.
    /// </summary>
    internal static void ValidateViewModel(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }
        DriverAddressingViewModel item = model as DriverAddressingViewModel;
        if (item == null)
        {
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }
        ValidateViewModel(properties as IPropertiesDriverAddressing, item);
    }

    private static void ValidateViewModel(IPropertiesDriverAddressing properties, DriverAddressingViewModel model)
    {
        // Only models above version 1 are changed. They are marked as having a personality with a
        // count of 1, which the device's count replaces when the properties supply one, e.g. 4
        // when NrOfDmxPersonalities holds 4.
        if (model.FeatureVersion > 1)
        {
            model.NrOfDmxPersonalities = DEFAULT_NR_OF_DMX_PERSONALITIES;
            model.HasPersonality = true;
            if (properties == null)
            {
                return;
            }
            if (properties.NrOfDmxPersonalities.HasValue)
            {
                model.NrOfDmxPersonalities = properties.NrOfDmxPersonalities.Value;
            }
        }
    }
}
