/*
 * Validates three settings of a wired general view model in turn: the current mode against the
 * available modes, the presence sensor sensitivity against the standalone value, and the night
 * mode prolong time against the configured minute limits. A failing check marks only its own
 * parameter with an error status and message, and a failure does not stop the later checks.
 */
using System;
using FeatureGenerics.ViewModel;
using FeaturesHandler.FileHandler;
using FeaturesHandler.Validator;
using FeaturesHandler.ViewModel;

internal static class NightModeValidator
{
    internal static void CheckNightModeSettings(FeatureViewModel viewModel)
    {
        ActiLumeWiredGeneralViewModelData actilumeWiredGeneralViewModelData =
            viewModel as ActiLumeWiredGeneralViewModelData;
        if (actilumeWiredGeneralViewModelData == null)
        {
            throw new ArgumentException(string.Format(StringsValidator.ValidatorMessage6,
                nameof(NightModeValidator)));
        }

        // This one should already be there.
        if (!actilumeWiredGeneralViewModelData.AvailableModes.Contains(actilumeWiredGeneralViewModelData.Mode.Value))
        {
            actilumeWiredGeneralViewModelData.Mode.Status = ParameterStatus.Error;
            actilumeWiredGeneralViewModelData.Mode.StatusMessage = StringsViewModel.CurrentModeNotPresent;
        }

        // Only a value equal to the standalone sensitivity is rejected, whatever the other
        // settings are.
        if (actilumeWiredGeneralViewModelData.PresenceSensorSensitivity.Value ==
            ConfigData.PresenceSensorSensitivityStandaloneValue)
        {
            actilumeWiredGeneralViewModelData.PresenceSensorSensitivity.Status = ParameterStatus.Error;
            actilumeWiredGeneralViewModelData.PresenceSensorSensitivity.StatusMessage =
                StringsViewModel.IncorrectPresenceSensorSensitivityNoStandalone;
        }

        // Timer too high or too low
        if (actilumeWiredGeneralViewModelData.NightModeProlongTime.Value > ConfigData.MaxProlongTimerLimitInMinutes ||
            actilumeWiredGeneralViewModelData.NightModeProlongTime.Value < ConfigData.MinProlongTimerLimitInMinutes)
        {
            // Reached when the time is outside the inclusive range from
            // MinProlongTimerLimitInMinutes to MaxProlongTimerLimitInMinutes; a value equal to
            // either limit passes.
            actilumeWiredGeneralViewModelData.NightModeProlongTime.Status = ParameterStatus.Error;
            actilumeWiredGeneralViewModelData.NightModeProlongTime.StatusMessage =
                StringsViewModel.TooHighProlongNightTimer;
        }
    }

    internal static void CheckNightMode(FeatureViewModel viewModel)
    {
        CheckNightModeSettings(viewModel);
    }
}
