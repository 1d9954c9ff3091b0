using System;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureControlsInterfaceSelection;
using FeatureGenerics.ViewModel;

/// <summary>
/// Contains a method validation overload for device layer properties and view model.
/// </summary>
internal static partial class ControlsInterfaceSelectionValidator
{
    /// <summary>
    /// Validates the view model against the device properties.
    /// </summary>
    /// <param name="properties">Device layer properties object.</param>
    /// <param name="model">View model to be validated.</param>
    internal static void ValidateViewModel(IDeviceProperties properties, FeatureViewModel model)
    {
        // A null model is reported with the generic validator message before the type is checked.
        if (model == null)
        {
            throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        // The type is checked here so the cast below cannot throw.
        if (!(model is ControlsInterfaceSelectionViewModelData))
        {
            throw new InvalidCastException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        // If properties is not an IPropertiesInterfaceSelection, the typed overload receives null.
        ValidateViewModel(properties as IPropertiesInterfaceSelection, (ControlsInterfaceSelectionViewModelData)model);
    }
}
