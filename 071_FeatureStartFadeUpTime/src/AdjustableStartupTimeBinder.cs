using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureStartFadeUpTime;
using System;

/// <summary>
/// Provides methods for validating the adjustable start up time <see cref="FeatureViewModel"/>.
/// </summary>
internal static class AdjustableStartupTimeBinder
{
    /// <summary>
    /// Validates the specified view model.
    /// </summary>
    /// <param name="properties">The device properties.</param>
    /// <param name="model">The view model to validate.</param>
    /// <exception cref="System.ArgumentException">Thrown when specified model is null.</exception>
    /// <exception cref="System.InvalidCastException">Thrown when specified model is not type of <see cref="AdjustableStartupTimeViewModelData"/>.</exception>
    internal static void ApplyViewModel(IDeviceProperties properties, FeatureViewModel model)
    {
        // Null is rejected before the type check so the caller gets the specific null message.
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        AdjustableStartupTimeViewModelData viewModel = model as AdjustableStartupTimeViewModelData;
        if (viewModel == null)
        {
            throw new InvalidCastException(String.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        // If the device properties do not implement IPropertiesStartFadeUpTime, null is passed on
        // and only HasEnabled is reset.
        ApplyViewModel(properties as IPropertiesStartFadeUpTime, viewModel);
    }

    /// <summary>
    /// Validates the specified view model.
    /// </summary>
    /// <param name="properties">The device properties.</param>
    /// <param name="model">The view model to validate.</param>
    private static void ApplyViewModel(IPropertiesStartFadeUpTime properties, AdjustableStartupTimeViewModelData model)
    {
        // Set before the null check so it is false even when no limits are available.
        model.HasEnabled = false;

        if (properties == null)
        {
            return;
        }

        // Each limit is optional; an absent one keeps the previous bound, initially 0 or
        // Int32.MaxValue.
        if (properties.MinimumAstValue != null)
        {
            model.AstValue.Min = properties.MinimumAstValue.Value;
        }

        if (properties.MaximumAstValue != null)
        {
            model.AstValue.Max = properties.MaximumAstValue.Value;
        }
    }
}
