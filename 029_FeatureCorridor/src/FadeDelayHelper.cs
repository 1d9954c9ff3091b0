/*
 * Checks that a view model is a non-null corridor view model, then sets its fade-delay flag, which
 * is true when FeatureVersion is at least GetRangeValue(0).
 */
using FeatureCorridor;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;

internal static class FadeDelayHelper
{
    internal static void ValidateCorridorModel(DeviceLayerInterface.IDeviceProperties properties, FeatureViewModel model)
    {
        if (model is null)
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        // The exception message includes the model's FeatureId.
        if (!(model is CorridorViewModel corridorViewModel))
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));

        UpdateFadeDelayTime(corridorViewModel);
    }

    private static void UpdateFadeDelayTime(CorridorViewModelData model)
    {
        model.HasFadeDelayTime = !(model.FeatureVersion < ConstantTable.GetRangeValue(0));
    }
}
