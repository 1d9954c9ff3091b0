/*
 * Copies device-reported MTP indoor properties onto an MTPIndoorViewModelData: first the list of
 * selectable NTC resistances, then the feature-version flags and general settings. Each device
 * property is nullable, and a null value leaves the matching model member as it was. When the
 * device properties are not IPropertiesMtpIndoor, both steps receive null and only the version
 * flags are applied.
 */
using System;
using System.Collections.Generic;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics.ViewModel;
using FeatureMtpIndoor;

internal static class MtpIndoorPropertyMapper
{
    internal static void ApplyProperties(IDeviceProperties properties, FeatureViewModel model)
    {
        // Any other view model type throws InvalidCastException, with a message naming the feature
        // id.
        if (!(model is MTPIndoorViewModelData data))
            throw new InvalidCastException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        ApplyResistances(properties as IPropertiesMtpIndoor, data);
        ApplyGeneralProperties(properties as IPropertiesMtpIndoor, data);
    }

    private static void ApplyGeneralProperties(IPropertiesMtpIndoor properties, MTPIndoorViewModelData model)
    {
        // Reset on every call and set again only by version. Version 2 leaves it false, 3 sets
        // HasEnabled, and 4 or more also sets HasLedLightEngines.
        model.HasEnabled = false;

        // Version handling
        if (model.FeatureVersion > 2)
        {
            model.HasEnabled = true;

            if (model.FeatureVersion > 3)
                model.HasLedLightEngines = true;
        }

        if (properties != null)
        {
            if (properties.ShutdownTemperatureMtpConfigurable != null)
            {
                model.HasTurnOffPoint.Value = (bool)properties.ShutdownTemperatureMtpConfigurable;
            }

            if (properties.DimStartStopDelta != null)
                model.MinValueDistance.Value = (int)properties.DimStartStopDelta;

            // The device value overrides the version-based flag set above, in either direction,
            // and also sets the LightEnginesEnabled parameter.
            if (properties.HasLedLightEngines != null)
            {
                model.HasLedLightEngines = (bool)properties.HasLedLightEngines;
                model.LightEnginesEnabled.Value = model.HasLedLightEngines;
            }

            if (properties.MinimumDimLevel != null)
                model.Schedule.DimLevel.Min = (int)properties.MinimumDimLevel;

            if (properties.MtpEnabled != null)
                model.FeatureEnabled = (bool)properties.MtpEnabled;
        }
    }

    private static void ApplyResistances(IPropertiesMtpIndoor properties, MTPIndoorViewModelData model)
    {
        if (properties != null)
        {
            // A fresh list replaces AvailableResistances on each call, in the order Ntc1, Ntc2,
            // Ntc3. If none is selectable, the model gets an empty list.
            List<MtpIndoorResistance> resistances = new List<MtpIndoorResistance>();

            if (properties.Ntc1Selectable != null)
            {
                if ((bool)properties.Ntc1Selectable)
                {
                    resistances.Add(new MtpIndoorResistance(MTPIndoorViewModelData.NtcOptions.Ntc1, MTPIndoorViewModelData.DefaultViewModelBetaValue, MTPIndoorViewModelData.DefaultViewModelResistanceValue, MTPIndoorViewModelData.DefaultViewModelSeriesResitance, true));
                }
            }
            if (properties.Ntc2Selectable != null && (bool)properties.Ntc2Selectable)
            {
                // Ntc2 takes its own set of constants instead of the default ones shared by Ntc1
                // and Ntc3.
                resistances.Add(new MtpIndoorResistance(MTPIndoorViewModelData.NtcOptions.Ntc2, MTPIndoorViewModelData.SynezaViewModelBetaValue, MTPIndoorViewModelData.SynezaViewModelResistanceValue, MTPIndoorViewModelData.SynezaViewModelSeriesResitance, true));
            }
            if (properties.Ntc3Selectable != null)
            {
                if ((bool)properties.Ntc3Selectable)
                {
                    // Ntc3 is the only option created with readOnly false.
                    resistances.Add(new MtpIndoorResistance(MTPIndoorViewModelData.NtcOptions.Ntc3, MTPIndoorViewModelData.DefaultViewModelBetaValue, MTPIndoorViewModelData.DefaultViewModelResistanceValue, MTPIndoorViewModelData.DefaultViewModelSeriesResitance, false));
                }
            }

            model.AvailableResistances = resistances;
        }
    }
}
