using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureInterfaceSelection;
using System;
using System.Linq;

/// <summary>
/// Feature interface:
/// 
///     Interface selection settings
/// 
/// </summary>
internal static class FeaturePropertyBinder
{
    /// <summary>
    /// Populate the model with the appropriate view model data
    /// </summary>
    /// <param name="properties">The properties from the device</param>
    /// <param name="model">The view model to populate</param>
    internal static void ApplyProperties(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        // A model of another feature's type is a caller error, reported with its feature id rather
        // than left to fail later as a null reference.
        var viewModel = model as InterfaceSelectionViewModelData;
        if (viewModel == null)
        {
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        // The cast may yield null when the device reports no interface-selection properties; the
        // private overload then leaves the model unchanged.
        ApplyProperties(properties as IPropertiesInterfaceSelection, viewModel);
    }

    /// <summary>
    /// Do the actual updating of the view model object
    /// </summary>
    /// <param name="properties">The properties from the device</param>
    /// <param name="model">The view model to populate</param>
    private static void ApplyProperties(IPropertiesInterfaceSelection properties, InterfaceSelectionViewModelData model)
    {
        if (properties == null)
        {
            // The properties are null - there is not much we can do
            return;
        }

        // Does the device support AmpDim
        if (properties.SupportsAmpDim != null)
        {
            // A null flag means the device did not report it, so the model keeps its current value
            // instead of being forced to false.
            model.HasAmpDim = properties.SupportsAmpDim.Value;
        }

        // Does the device support 1-10V Min dimming
        if (properties.SupportsMinDimLevel != null)
        {
            model.Has1To10V = properties.SupportsMinDimLevel.Value;

            // If we support Min Dimming then set the Min Dim as the selection
            if (model.Has1To10V)
            {
                // Only set when 1-10V is reported as supported; false leaves any earlier selection
                // in place.
                model.SelectedInterface.Value = ConstantTable.bv(1);
            }
        }

        // Does the device support Relay
        if (properties.SupportsLineSwitch != null)
        {
            model.HasLineSwitch = properties.SupportsLineSwitch.Value;
        }
    }
}
