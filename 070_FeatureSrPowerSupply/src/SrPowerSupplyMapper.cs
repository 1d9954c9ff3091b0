using System;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureSrPowerSupply;

/// <summary>
/// This class provides all SR Power Supply Controller operations.
/// </summary>
internal static class SrPowerSupplyMapper
{
    /// <summary>
    /// Updates the specified view model from the specified properties.
    /// </summary>
    /// <param name="properties">The properties object to get values from.</param>
    /// <param name="model">The view model to be updated.</param>
    /// <exception cref="ArgumentException">Thrown when the view model is null.</exception>
    /// <exception cref="InvalidCastException">Thrown when the view model is not compatible.</exception>
    internal static void ApplyProperties(IDeviceProperties properties, FeatureViewModel model)
    {
        // A null model is reported as ArgumentException, while a model of the wrong type is
        // reported as InvalidCastException.
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        SrPowerSupplyViewModelData srViewModel = model as SrPowerSupplyViewModelData;
        if (srViewModel == null)
        {
            throw new InvalidCastException(
                string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        // If the properties do not implement IPropertiesSrPowerSupply, the cast gives null and the
        // update further down skips silently instead of throwing.
        UpdateViewModelFromProperties(properties as IPropertiesSrPowerSupply, srViewModel);
    }

    /// <summary>
    /// Updates the specified view model from the specified properties.
    /// </summary>
    /// <param name="properties">The properties object to get values from.</param>
    /// <param name="viewModel">The view model to be updated.</param>
    private static void UpdateViewModelFromProperties(IPropertiesSrPowerSupply properties, SrPowerSupplyViewModelData viewModel)
    {
        // Nothing is updated when the properties are missing or the feature version is zero or
        // negative; the view model then keeps its current Has flags.
        if (properties != null && viewModel.FeatureVersion > 0)
        {
            UpdateSrPowerSupply(properties, viewModel);
        }
    }

    /// <summary>
    /// Updates the SrPowerSupply feature of the specified viewModel given the DTM response
    /// </summary>
    /// <param name="properties">Device properties that contains the results to send</param>
    /// <param name="viewModel">View model to be updated with device response</param>
    private static void UpdateSrPowerSupply(IPropertiesSrPowerSupply properties, SrPowerSupplyViewModelData viewModel)
    {
        // A null value means the device did not report this option, so the flag already stored is
        // kept rather than being reset to false. Each of the four options is handled on its own,
        // so a partial response updates only the options it reports.
        if (properties.HasSrPsuCurrentSelect.HasValue)
        {
            viewModel.HasCurrentSelect = properties.HasSrPsuCurrentSelect.Value;
        }

        if (properties.HasSrPsuAutoDisable.HasValue)
        {
            viewModel.HasAutoDisable = properties.HasSrPsuAutoDisable.Value;
        }

        if (properties.HasSrPsuHeartBeat.HasValue)
        {
            viewModel.HasHeartBeat = properties.HasSrPsuHeartBeat.Value;
        }

        if (properties.HasSrPsuLastGasp.HasValue)
        {
            viewModel.HasLastGasp = properties.HasSrPsuLastGasp.Value;
        }
    }
}
