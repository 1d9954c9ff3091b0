/*
 * Checks that a feature view model is the driver temperature protection type, then fills its
 * limits and values from device properties. Initialize rejects null or wrongly typed models.
 * InitializeDtp sets the shutdown ceiling and copies any device-supplied limits. For feature
 * versions above 1 it moves the shutdown, stop-dim and start-dim values to their maxima. Last, it
 * tells the shutdown parameter whether shutdown exists.
 */
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureDriverTemperatureProtection;
using FeatureGenerics.ViewModel;
using System;
using Utility;

/// <summary>
/// Binds the device properties to the temperatureprotection viewmodel
/// </summary>
internal static class DriverTemperatureProtectionBinder
{
    /// <summary>
    /// Differentiates the correct model
    /// </summary>
    /// <param name="properties">The properties.</param>
    /// <param name="model">The mode.</param>
    /// <exception cref="ArgumentException">model is null</exception>
    /// <exception cref="InvalidCastException">model is not a DriverTemperatureProtectionViewModelData</exception>
    internal static void Initialize(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model == null)
        {
            throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        DriverTemperatureProtectionViewModelData model1 = model as DriverTemperatureProtectionViewModelData;
        if (model1 == null)
        {
            throw new InvalidCastException(
                string.Format(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        // A properties object of another type becomes null here, so the model keeps its
        // constructor defaults apart from the steps that follow.
        InitializeDtp(properties as IPropertiesDriverTemperatureProtection, model1);
    }

    /// <summary>
    /// Initializes the Dtp.
    /// </summary>
    /// <param name="properties">The properties.</param>
    /// <param name="model">The model.</param>
    private static void InitializeDtp(IPropertiesDriverTemperatureProtection properties,
                            DriverTemperatureProtectionViewModelData model)
    {
        model.ShutDown.Max = (byte)Defaults.DriverTemperatureProtection.MaxShutDown;
        AssignPropertiesToViewModel(properties, model);
        // Runs after the device limits are copied, so the values below take the device maxima when
        // present.
        if (model.FeatureVersion > 1)
        {
            model.ShutDown.Value = model.ShutDownMaxValue;
            model.StopDim.Value = model.StopDim.Max;
            model.StartDim.Value = model.StartDim.Max;
        }
        // Runs after the version block, so a ShutDown.Value set there keeps the maximum as it was
        // before this reset.
        if (model.ShutDownMaxValue == Defaults.DriverTemperatureProtection.MaxShutDown)
        {
            model.ShutDownMaxValue = (byte)Defaults.DriverTemperatureProtection.MaxStopDim;
        }
        // Comes after the value writes: ShutDownParameter ignores writes while its flag is off, so
        // those writes depended on the flag's earlier state.
        model.ShutDown.SetHasShutdown(model.HasShutdown);
    }

    /// <summary>
    /// Assign new properties to Viewmodel
    /// </summary>
    /// <param name="properties">Properties</param>
    /// <param name="model">ViewModel</param>
    private static void AssignPropertiesToViewModel(IPropertiesDriverTemperatureProtection properties, DriverTemperatureProtectionViewModelData model)
    {
        if (properties == null)
        {
            return;
        }

        // Each nullable property is applied only when present; a hidden flag of true means the
        // model lacks that option.
        if (properties.HideEnable != null)
            model.HasEnabled = properties.HideEnable == false;

        if (properties.DtlHideShutdown != null)
            model.HasShutdown = (bool)properties.DtlHideShutdown == false;

        if (properties.MaxStartDim != null)
        {
            // Convert.ToByte throws OverflowException for device values above 255.
            model.StartDim.Max = Convert.ToByte((uint)properties.MaxStartDim);
        }

        if (properties.MaxStopDim != null)
        {
            model.StopDim.Max = Convert.ToByte((uint)properties.MaxStopDim);
        }
        if (properties.MaxShutDown != null)
        {
            model.ShutDownMaxValue = Convert.ToByte((uint)properties.MaxShutDown);
        }

        if (properties.MinimumDimLevel != null)
        {
            model.DimLevel.Min = Convert.ToByte((uint)properties.MinimumDimLevel);
        }
    }
}
