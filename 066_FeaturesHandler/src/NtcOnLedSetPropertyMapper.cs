using System;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeaturesHandler.ViewModel;

/// <summary>
///   This class contains specific Feature info with regards to the NtcOnLedSet feature.
/// </summary>
internal static class NtcOnLedSetPropertyMapper
{
    /// <summary>
    /// Fallback resistor limits used when the device reports no limits of its own.
    /// </summary>
    private const int MIN_RESISTOR_VALUE = 2500;
    private const int MAX_RESISTOR_VALUE = 50000;

    /// <summary>
    ///   Applies the device properties to the model.
    /// </summary>
    /// <param name="properties"> The properties that holds the features characteristics. </param>
    /// <param name="model"> The model. </param>
    internal static void ApplyDeviceProperties(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        NtcOnLedSetViewModelData viewModelData = model as NtcOnLedSetViewModelData;
        if (viewModelData == null)
        {
            throw new InvalidCastException(string.Format(StringsViewModel.NotAllowedModelWrongMessageTables, 
                                           model.FeatureId));
        }

        // Properties that do not implement IPropertiesNtcOnLedSet arrive as null, and the overload
        // then leaves the model unchanged.
        ApplyDeviceProperties(properties as IPropertiesNtcOnLedSet, viewModelData);
    }

    /// <summary>
    ///   Prepares the content of the resistance based on the device properties and the model.
    /// </summary>
    /// <param name="properties"> All properties describing the current device. </param>
    /// <param name="model"> The current configuration. </param>
    private static void ApplyDeviceProperties(IPropertiesNtcOnLedSet properties, 
                                              NtcOnLedSetViewModelData model)
    {
        if (properties == null)
            return;

        if (properties.ShutdownTemperatureMtpConfigurable != null)
        {
            model.HasTurnOffPoint.Value = properties.ShutdownTemperatureMtpConfigurable.Value;
        }

        if (properties.DimStartStopDelta != null)
        {
            model.MinValueDistance.Value = properties.DimStartStopDelta.Value;
        }

        if (properties.ShowLanralinWarningOnNtcOnLedSetTab != null)
        {
            model.ShowLanralinWarning = properties.ShowLanralinWarningOnNtcOnLedSetTab.Value;
        }

        // Device limits are used only when both are given; with just one of them present, both
        // fall back to the constants.
        if (properties.LedSetMinResistorValue != null && properties.LedSetMaxResistorValue != null)
        {
            model.Schedule.RStartDim.Min = properties.LedSetMinResistorValue.Value;
            model.Schedule.RStartDim.Max = properties.LedSetMaxResistorValue.Value;
            model.Schedule.RStopDim.Min = properties.LedSetMinResistorValue.Value;
            model.Schedule.RStopDim.Max = properties.LedSetMaxResistorValue.Value;
            model.Schedule.RStartDim.Value = properties.LedSetMaxResistorValue.Value;
            model.Schedule.RStopDim.Value = properties.LedSetMinResistorValue.Value;
        }
        else
        {
            model.Schedule.RStartDim.Min = MIN_RESISTOR_VALUE;
            model.Schedule.RStartDim.Max = MAX_RESISTOR_VALUE;
            model.Schedule.RStopDim.Min = MIN_RESISTOR_VALUE;
            model.Schedule.RStopDim.Max = MAX_RESISTOR_VALUE;
            model.Schedule.RStartDim.Value = MAX_RESISTOR_VALUE;
            model.Schedule.RStopDim.Value = MIN_RESISTOR_VALUE;
        }
    }
}
