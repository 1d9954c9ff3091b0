/*
 * Transfers optional values from a device's properties onto a line switch view model. The internal
 * entry point checks the model's type and narrows the properties to IPropertiesLineSwitch. It then
 * passes both to the private overload, which applies version rules and then any value the device
 * supplies.
 */
using System;

using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;

using FeatureGenerics;
using FeatureGenerics.ViewModel;

using FeatureLineSwitch;

/// <summary>
/// Applies the device properties to the line switch view model.
/// </summary>
static internal class LineSwitchPropertyMapper
{
    /// <summary>
    /// A null model throws ArgumentException, another model type throws InvalidCastException, and
    /// properties that do not implement IPropertiesLineSwitch reach the overload as null.
    /// </summary>
    internal static void ApplyDeviceProperties(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        LineSwitchViewModelData data = model as LineSwitchViewModelData;
        if (data == null)
        {
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        ApplyDeviceProperties(properties as IPropertiesLineSwitch, data);
    }


    private static void ApplyDeviceProperties(IPropertiesLineSwitch properties, LineSwitchViewModelData model)
    {
        int featureVersion = model.FeatureVersion;

        // This version rule applies even when properties are null, but a supplied
        // LineSwitchShowFadeOptions below overrides it.
        if (featureVersion > 1)
        {
            model.HasFadeValues = false;
        }

        if (properties != null)
        {
            // Each property is applied only when set, so unset ones leave the model's current
            // value in place.
            if (properties.LineSwitchHasEnabled != null)
            {
                model.HasEnabled = properties.LineSwitchHasEnabled.Value;
            }
            if (properties.LineSwitchNote1HighVoltageMaxValue != null)
            {
                model.Note1HighVoltageMaxValue = properties.LineSwitchNote1HighVoltageMaxValue.Value;
            }
            if (properties.LineSwitchShowNote2 != null)
            {
                model.ShowNote2 = properties.LineSwitchShowNote2.Value;
            }
            if (properties.LineSwitchShowFadeOptions != null)
            {
                model.HasFadeValues = properties.LineSwitchShowFadeOptions.Value;
            }
           
            // From version 2 the second level defaults to on unless the device says otherwise; for
            // example, version 2 with LineSwitchHasLevelTwo unset gives HasSecondEnabled true.
            if (model.FeatureVersion >= 2)
            {
                model.HasSecondEnabled = true;
                var hasLevelTwo = properties.LineSwitchHasLevelTwo;
                if (hasLevelTwo != null)
                {
                    model.HasSecondEnabled = hasLevelTwo.Value;
                }
            }
        }
    }
}
