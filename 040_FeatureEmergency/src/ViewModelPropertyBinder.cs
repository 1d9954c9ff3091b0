/*
 * Copies the device-reported emergency capabilities into an emergency view model. The public
 * overload checks the model for null and for its type. The private overload returns silently when
 * the properties object does not implement IPropertiesEmergency, and it sets only those members
 * whose nullable source values are present, so absent ones keep their current values.
 */
using System;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureEmergency;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

internal static class ViewModelPropertyBinder
{
    internal static void BindToViewModel(IDeviceProperties properties, FeatureViewModel model)
    {
        // A null model is reported as an ArgumentException, and a model of the wrong type as an
        // InvalidCastException naming its FeatureId.
        if (model == null)
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);

        var emergencyModel = model as EmergencyViewModelData;
        if (emergencyModel == null)
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));

        BindToViewModel(properties as IPropertiesEmergency, emergencyModel);
    }

    private static void BindToViewModel(IPropertiesEmergency properties, EmergencyViewModelData model)
    {
        if (properties == null)
            return;

        if (properties.EmergencyHasEnabled != null)
            model.HasEnabled = properties.EmergencyHasEnabled.Value;

        if (properties.EmergencyAllowDimmingAvailable != null)
            model.HasDimmingOption = properties.EmergencyAllowDimmingAvailable.Value;

        if (properties.EmergencyMin != null)
            model.EmergencyLevel.Min = properties.EmergencyMin.Value;
        if (properties.EmergencyMax != null)
            model.EmergencyLevel.Max = properties.EmergencyMax.Value;

        if (properties.EmergencyLevelUnit != null)
            model.LevelInArcPower = (int)properties.EmergencyLevelUnit.Value == ResourceAccess.GetInt(0);
    }
}
