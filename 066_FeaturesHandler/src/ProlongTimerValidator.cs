/*
 * Checks a mode view model's prolong timer against the configured minute limits and its group
 * daylight offset against zero. Each failing parameter gets its own error status and message. The
 * offset rule is the same one the daylight offset check applies to wired mode view models.
 */
using System;
using FeatureGenerics.ViewModel;
using FeaturesHandler.FileHandler;
using FeaturesHandler.Validator;
using FeaturesHandler.ViewModel;

internal static class ProlongTimerValidator
{
    internal static void CheckProlongTimerAndDaylightOffset(FeatureViewModel viewModel)
    {
        ActiLumeModeViewModelData actilumeModeViewModelData = viewModel as ActiLumeModeViewModelData;
        if (actilumeModeViewModelData == null)
        {
            throw new ArgumentException(string.Format(StringsValidator.ValidatorMessage6,
                nameof(ProlongTimerValidator)));
        }
        
        // Prolong timer
        if (actilumeModeViewModelData.ProlongTimer.Value > ConfigData.MaxProlongTimerLimitInMinutes ||
            actilumeModeViewModelData.ProlongTimer.Value < ConfigData.MinProlongTimerLimitInMinutes)
        {
            // Values equal to MinProlongTimerLimitInMinutes or MaxProlongTimerLimitInMinutes are
            // accepted.
            actilumeModeViewModelData.ProlongTimer.Status = ParameterStatus.Error;
            actilumeModeViewModelData.ProlongTimer.StatusMessage = StringsViewModel.TooHighProlongTimer;
        }

        // Daylight offset
        int actualOffset = actilumeModeViewModelData.GroupData.Parameters[ConfigData.defaultValueAfterInitialisation].DaylightOffset.Value;
        // The offset check runs even when the timer has failed; only exactly zero is flagged.
        if (actualOffset == 0)
        {
            actilumeModeViewModelData.GroupData.Parameters[ConfigData.defaultValueAfterInitialisation].DaylightOffset.Status = ParameterStatus.Error;
            actilumeModeViewModelData.GroupData.Parameters[ConfigData.defaultValueAfterInitialisation].DaylightOffset.StatusMessage = StringsViewModel.TooLowDaylightOffset;
        }
    }

    internal static void CheckProlongTimer(FeatureViewModel viewModel)
    {
        // Forwards unchanged to the combined check.
        CheckProlongTimerAndDaylightOffset(viewModel);
    }
}
