using System;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureDali102;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

/// <summary>
/// <c>DaliPropertyBinder</c> Class that packages the initialization method.
/// </summary>
static class DaliPropertyBinder
{

    /// <summary>
    /// Method assigns the parameters for the provided model.
    /// </summary>
    /// <param name="properties">The data point source.</param>
    /// <param name="model">The model to be initialized.</param>
    internal static void ApplyToViewModel(IDeviceProperties properties, FeatureViewModel model)
    {
        // A null model is reported as ArgumentException, not ArgumentNullException, so callers
        // catching by type must expect that.
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        // Only the DALI 102 model type is accepted; any other model fails here and the error names
        // its FeatureId.
        if (!(model is Dali102ViewModelData model102))
        {
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }
        // Properties of another type become null through "as", and the private overload then
        // leaves the model untouched.
        ApplyToViewModel(properties as IPropertiesDali102, model102);
    }

    /// <summary>
    /// Method called by the other <c>ApplyToViewModel</c> once 
    /// it has done the safety checks.
    /// </summary>
    /// <param name="properties">The properties to read from.</param>
    /// <param name="model">The model to convert.</param>
    private static void ApplyToViewModel(IPropertiesDali102 properties, Dali102ViewModelData model)
    {
        // Without DALI 102 properties the model keeps its current limits.
        if (properties == null)
        {
            return;
        }

        if (properties.MinimumDimLevel != null)
        {
            // The lower bound of MinLevel is the device minimum converted through
            // LightLevelToArcPower, and Value below takes the same converted minimum.
            model.MinLevel.Min = (byte)Utility.Dali.LightLevelToArcPower(properties.MinimumDimLevel.Value);
            // MinLevel may not exceed the current maximum level in either branch.
            model.MinLevel.Max = model.MaxLevel.Value;
            model.MinLevel.Value = (byte)Utility.Dali.LightLevelToArcPower(properties.MinimumDimLevel.Value);
        }
        else
        {
            model.MinLevel.Max = model.MaxLevel.Value;
        }

        // This runs after MinLevel is set, so MaxLevel's lower bound follows the freshly applied
        // minimum and the two limits cannot cross.
        model.MaxLevel.Min = model.MinLevel.Value;
    }
}
