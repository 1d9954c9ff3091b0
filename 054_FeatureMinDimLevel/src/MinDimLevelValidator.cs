/*
 * Checks that a view model is a MinDimLevelViewModelData. When the device properties report a
 * minimum dim level, it raises the parameter's lower bound to that value and marks the model as
 * having a device parameter.
 */
using System;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics;
using FeatureMinDimLevel;

internal static class MinDimLevelValidator
{
    #region Methods

    internal static void ValidateViewModel( DeviceLayerInterface.IDeviceProperties properties, FeatureGenerics.ViewModel.FeatureViewModel model )
    {
        if (model == null)
        {
            // A null model raises ArgumentException, not ArgumentNullException.
            throw new ArgumentException( FeatureGenericStrings.Validator_ViewModelIsNull );
        }

        if (!(model is MinDimLevelViewModelData viewModel))
        {
            throw new InvalidCastException( string.Format( FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId ) );
        }

        // The as cast yields null for properties that do not implement IPropertiesMinDimLevel, and
        // then the model is left unchanged.
        ApplyDeviceProperties( properties as IPropertiesMinDimLevel, viewModel );
    }

    private static void ApplyDeviceProperties( IPropertiesMinDimLevel properties, MinDimLevelViewModelData model )
    {
        if (properties != null && properties.MinimumDimLevel != null)
        {
            // Only Min changes; Max stays 100, and HadDeviceParameter is never set back to false
            // here.
            model.MinDimLevelValue.Min = properties.MinimumDimLevel.Value;
            model.HadDeviceParameter = true;
        }
    }

    #endregion
}
