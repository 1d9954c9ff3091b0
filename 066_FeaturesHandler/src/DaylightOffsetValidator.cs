/*
 * Flags a zero daylight offset on a wired mode view model as an error. The offset is read from the
 * group parameter entry keyed by ConfigData.defaultValueAfterInitialisation.
 */
using System;
using FeatureGenerics.ViewModel;
using FeaturesHandler.FileHandler;
using FeaturesHandler.Validator;
using FeaturesHandler.ViewModel;

internal static class DaylightOffsetValidator
{
    internal static void CheckDaylightOffset(FeatureViewModel viewModel)
    {
        ActiLumeWiredModeViewModelData actilumeWiredModeViewModelData = viewModel as ActiLumeWiredModeViewModelData;
        if (actilumeWiredModeViewModelData == null)
        {
            throw new ArgumentException(string.Format(StringsValidator.ValidatorMessage6,
                nameof(DaylightOffsetValidator)));
        }
        
        // Daylight offset
        int actualOffset = actilumeWiredModeViewModelData.GroupData.Parameters[ConfigData.defaultValueAfterInitialisation].DaylightOffset.Value;
        // Only exactly zero is flagged; any other value, negative ones included, leaves the
        // parameter's status untouched.
        if (actualOffset == 0)
        {
            actilumeWiredModeViewModelData.GroupData.Parameters[ConfigData.defaultValueAfterInitialisation].DaylightOffset.Status = ParameterStatus.Error;
            actilumeWiredModeViewModelData.GroupData.Parameters[ConfigData.defaultValueAfterInitialisation].DaylightOffset.StatusMessage = StringsViewModel.TooLowDaylightOffset;
        }
    }

    internal static void CheckDaylightOffsetEntry(FeatureViewModel viewModel)
    {
        // Forwards unchanged, so both names run the same check.
        CheckDaylightOffset(viewModel);
    }
}
