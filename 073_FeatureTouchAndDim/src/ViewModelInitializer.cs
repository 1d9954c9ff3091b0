using System;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureTouchAndDim;

/// <summary>
/// Prepares a touch-and-dim view model for a device. The device reports no limits for this
/// feature, so only the model is checked.
/// </summary>
internal static class ViewModelInitializer
{
    /// <summary>
    /// A null model throws ArgumentException, and a model of another type throws
    /// InvalidCastException.
    /// </summary>
    internal static void Initialize(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model == null)
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);

        if (!(model is TouchAndDimViewModelData))
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
    }
}
