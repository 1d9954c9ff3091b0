/*
 * Copies device-reported CLO limits onto a CLO view model. The internal entry point rejects a null
 * or non-CLO model. The private overload then sets the step value and the maximum dim level when
 * the device reports them, and finally calls InitializeSchedule with the same properties and
 * model.
 */
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureClo;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;

internal static partial class DevicePropertiesApplier
{
    /// <summary>
    /// Updates the view model.
    /// </summary>
    /// <param name="properties">The device properties.</param>
    /// <param name="model">The view model.</param>
    internal static void ApplyDeviceProperties(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        CLOViewModelData viewModel = model as CLOViewModelData;

        if (viewModel == null)
        {
            throw new InvalidCastException(String.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        // Properties that are not IPropertiesClo become null here, so the overload returns without
        // touching the model.
        ApplyDeviceProperties(properties as IPropertiesClo, viewModel);
    }

    /// <summary>
    /// Updates the view model.
    /// </summary>
    /// <param name="properties">The properties.</param>
    /// <param name="model">The view model.</param>
    private static void ApplyDeviceProperties(IPropertiesClo properties, CLOViewModelData model)
    {
        if (properties == null)
            return;

        if (properties.BurninHoursClipInterval != null )
        {
            model.StepValue = properties.BurninHoursClipInterval.Value;

            // The check runs after the assignment, so a zero interval is already on the model when
            // the exception is thrown.
            if (model.StepValue == 0)
            {
                throw new InvalidOperationException("The burning hours clip interval must not be 0.");
            }
        }

        if (properties.MaxPowerLevel != null)
        {
            model.MaxDimLevel = properties.MaxPowerLevel.Value;
        }

        // Runs last, after StepValue and MaxDimLevel have taken any device-reported values.
        InitializeSchedule(properties, model);
    }
}
