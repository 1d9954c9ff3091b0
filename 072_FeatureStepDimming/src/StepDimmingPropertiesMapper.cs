/*
 * Copies limits reported by a device onto a step dimming view model. The public overload checks
 * that the model is non-null and is a StepDimmingViewModelData. It then passes the properties,
 * cast to IPropertiesStepDimming, to the private overload. Each nullable property overrides the
 * model only when it has a value, so absent ones keep the values set in InitializeDefaultValues.
 * Mode and the parameter values themselves are never changed.
 */
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics.ViewModel;
using FeatureStepDimming;
using System;
using static Utility.FeatureSet;

internal static class StepDimmingPropertiesMapper
{
    internal static void ApplyDeviceProperties(IDeviceProperties properties, FeatureViewModel model)
    {
        // Verification of input parameters.
        if (model == null)
        {
            throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        var stepDimmingModel = model as StepDimmingViewModelData;
        if (stepDimmingModel == null)
        {
            throw new InvalidCastException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        // The as cast yields null both for null properties and for objects of another type, and
        // the private overload treats both as nothing to apply.
        ApplyDeviceProperties(properties as IPropertiesStepDimming, stepDimmingModel);
    }

    private static void ApplyDeviceProperties(IPropertiesStepDimming properties, StepDimmingViewModelData model)
    {
        if (properties is null)
        {
            return;
        }

        // Min and Max are set independently, with no check that Min stays at or below Max or that
        // the current Value lies inside the new range.
        if (properties.BiMinDimLevel.HasValue)
        {
            // Properties are applied in order, so if Convert.ToByte throws for a value outside
            // 0–255, the limits set before it remain changed.
            model.BiLevelActiveDimLevel.Min = Convert.ToByte(properties.BiMinDimLevel.Value);
        }
        if (properties.BiMaxDimLevel.HasValue)
        {
            model.BiLevelActiveDimLevel.Max = Convert.ToByte(properties.BiMaxDimLevel.Value);
        }


        if (properties.TriLine1MinDimLevel.HasValue)
        {
            model.TriLevelLine1ActiveDimLevel.Min = Convert.ToByte(properties.TriLine1MinDimLevel.Value);
        }
        if (properties.TriLine1MaxDimLevel.HasValue)
        {
            model.TriLevelLine1ActiveDimLevel.Max = Convert.ToByte(properties.TriLine1MaxDimLevel.Value);
        }

        if (properties.TriLine2MinDimLevel.HasValue)
        {
            model.TriLevelLine2ActiveDimLevel.Min = Convert.ToByte(properties.TriLine2MinDimLevel.Value);
        }
        if (properties.TriLine2MaxDimLevel.HasValue)
        {
            model.TriLevelLine2ActiveDimLevel.Max = Convert.ToByte(properties.TriLine2MaxDimLevel.Value);
        }
        if (properties.StepDimmingHasEnabled.HasValue)
        {
            // HasEnabled is part of the comparison in EqualsViewModelFromDevice, so setting it
            // here affects whether a model matches the device.
            model.HasEnabled = properties.StepDimmingHasEnabled.Value;
        }
    }
}
