/*
 * Runs after validation: it checks that the model is an OccupancyDaylightViewModel, then derives
 * HasScriptV2Values from its feature version.
 */
using DeviceLayerInterface;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;
using FeatureGenerics;
using FeatureOccupancyDaylight;
using System;

internal static class OccupancyDaylightUpdater
{
    internal static void PostValidate(IDeviceProperties properties, FeatureViewModel model)
    {
        OccupancyDaylightViewModel vm = model as OccupancyDaylightViewModel;
        // A model of any other type raises InvalidCastException, and the message carries its
        // FeatureId.
        if (vm == null)
        {
            throw new InvalidCastException(String.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        PostValidateBroadCast(vm as OccupancyDaylightViewModelData);
    }
    private static void PostValidateBroadCast(OccupancyDaylightViewModelData model)
    {
        // The flag is overwritten on every call, so it always follows FeatureVersion.
        model.HasScriptV2Values = (model.FeatureVersion > ValueProvider.dx(0));
    }
}
