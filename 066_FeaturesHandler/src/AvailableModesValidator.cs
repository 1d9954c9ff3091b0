/*
 * Checks that a wireless general view model's current mode is one of its available modes, and
 * flags the mode parameter with an error status and message when it is not.
 */
using System;
using System.Linq;
using FeatureGenerics.ViewModel;
using FeaturesHandler.Validator;
using FeaturesHandler.ViewModel;

internal static class AvailableModesValidator
{
    internal static void CheckAvailableModes(FeatureViewModel viewModel)
    {
        ActiLumeWirelessGeneralViewModelData actilumeWirelessGeneralViewModelData =
            viewModel as ActiLumeWirelessGeneralViewModelData;
        // A null argument or any other view model type fails the as-cast and ends here with an
        // ArgumentException.
        if (actilumeWirelessGeneralViewModelData == null)
        {
            throw new ArgumentException(string.Format(StringsValidator.ValidatorMessage6,
                nameof(AvailableModesValidator)));
        }
        
        // An empty mode list skips the check, so the mode is left as it was.
        if (actilumeWirelessGeneralViewModelData.AvailableModes.Any())
        {
            // This one should already be there.
            if (!actilumeWirelessGeneralViewModelData.AvailableModes.Contains(actilumeWirelessGeneralViewModelData.Mode.Value))
            {
                actilumeWirelessGeneralViewModelData.Mode.Status = ParameterStatus.Error;
                actilumeWirelessGeneralViewModelData.Mode.StatusMessage = StringsViewModel.CurrentModeNotPresent;
            }
        }
    }

    internal static void CheckAvailableModesEntry(FeatureViewModel viewModel)
    {
        CheckAvailableModes(viewModel);
    }
}
