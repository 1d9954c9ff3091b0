using System;
using System.Linq;
using FeatureFieldTaskTuning;
using FeatureGenerics.ViewModel;
using FeatureOccupancyDaylight;
using FeaturesHandler;
using FeaturesHandler.Validator;
using FeaturesHandler.ViewModel;
using Utility;

/// <summary>
/// Represents status updates of the factory link luminaire data
/// </summary>
internal static class LuminaireStatusUpdater
{
    #region Method

    /// <summary>
    /// Perform input validation for factory link
    /// </summary>
    /// <param name="viewModel">Factory link view model data</param>
    internal static void UpdateLuminaireStatus(FeatureViewModel viewModel)
    {
        // Any other view model type, or null, is rejected, because the checks need the factory
        // link fields.
        FactoryLinkViewModelData concreteViewModel = viewModel as FactoryLinkViewModelData;

        if (concreteViewModel == null)
        {
            throw new ArgumentException(string.Format(StringsValidator.ValidatorMessage6, Constants.ViewModel));
        }

        // Check whether factory link feature is enabled or not
        if (concreteViewModel.IsValid)
        {
            // The character checks run first. The combination check below may then replace the
            // luminaire message but never clears a warning.
            if (!LuminaireStatusUpdater.ValidateWildCard(concreteViewModel.Luminaire.Value))
            {
                // Luminaire is invalid
                concreteViewModel.Luminaire.Status = ParameterStatus.Warning;
                concreteViewModel.Luminaire.StatusMessage = Strings.ResourceText08;
            }

            // Check whether luminaire version is valid or not
            if (!LuminaireStatusUpdater.ValidateWildCard(concreteViewModel.LuminaireVersion.Value))
            {
                // Luminaire version is invalid
                concreteViewModel.LuminaireVersion.Status = ParameterStatus.Warning;
                concreteViewModel.LuminaireVersion.StatusMessage = Strings.ResourceText08;
            }

            // A known list means the pair must match one entry exactly, with ordinal comparison.
            // An empty list therefore always warns.
            if (concreteViewModel.Luminaires != null)
            {
                // Check whether a combination of luminaire and its version is valid or not
                if (concreteViewModel.Luminaires.Any(x => x.Item1 == concreteViewModel.Luminaire.Value && x.Item2 == concreteViewModel.LuminaireVersion.Value))
                {
                    // Luminaire and luminaire version are known
                    return;
                }
            }
            else if (string.IsNullOrEmpty(concreteViewModel.Luminaire.Value)
                && string.IsNullOrEmpty(concreteViewModel.LuminaireVersion.Value))
            {
                // No luminaire and no luminaire version specified
                return;
            }

            // Luminaire and/or luminaire version is invalid
            // Update the parameter status to warning
            concreteViewModel.Luminaire.Status = ParameterStatus.Warning;
            // This overwrites any character warning set above on the luminaire name, but the
            // version's own warning is kept.
            concreteViewModel.Luminaire.StatusMessage = Strings.ResourceText07;
        }
    }

    /// <summary>
    /// Refreshes the luminaire status for factory link
    /// </summary>
    /// <param name="viewModel">Factory link view model data</param>
    internal static void RefreshLuminaireStatus(FeatureViewModel viewModel)
    {
        UpdateLuminaireStatus(viewModel);
    }

    /// <summary>
    /// Checks whether the input contains no special characters
    /// </summary>
    /// <param name="inputStr">Input text</param>
    /// <returns>True if no special character is found</returns>
    private static bool ValidateWildCard(string inputStr)
    {
        // This rejects any character below 32 (control characters) or above 127. An empty string
        // passes; a null value throws.
        return !inputStr.Any(c => c > 127 || c < 32);
    }
    #endregion Method
}

/// <summary>
/// Represents synchronization of occupancy daylight and field task tuning data
/// </summary>
internal static class OccupancyDaylightSynchronizer
{
    #region Method

    /// <summary>
    /// Validates Occupancy input parameters.
    /// </summary>
    /// <param name="viewModel">Master view model</param>
    internal static void SynchronizeOccupancyDaylight(FeatureViewModel viewModel)
    {
        MasterViewModel masterViewModel = viewModel as MasterViewModel;

        if (masterViewModel == null)
        {
            throw new ArgumentException(string.Format(StringsValidator.ValidatorMessage6, Constants.MasterViewModel));
        }

        //Background light level check against Eco level
        OccupancyDaylightViewModel occupancyDaylightViewModel = masterViewModel.ViewModels.FirstOrDefault(x => x is OccupancyDaylightViewModel) as OccupancyDaylightViewModel;
        if (occupancyDaylightViewModel == null)
        {
            throw new InvalidCastException(string.Format(StringsValidator.ValidatorMessage6, Constants.OccupancyDaylightViewModel));
        }

        //Fild task tuning 
        FieldTaskTuningViewModel fieldTaskTuningViewModel = masterViewModel.ViewModels.FirstOrDefault(x => x is FieldTaskTuningViewModel) as FieldTaskTuningViewModel;
        if (fieldTaskTuningViewModel == null)
        {
            throw new InvalidCastException(string.Format(StringsValidator.ValidatorMessage6, Constants.FieldTaskTuningViewModel));
        }
        // Warnings are set only while the feature is enabled. Statuses are never cleared here, so
        // an earlier warning stays until something else resets it.
        if (occupancyDaylightViewModel.FeatureEnabled)
        {
            // Only the message text depends on the order of these two checks; the second check
            // reads the status set by the first.
            if (occupancyDaylightViewModel.BackgroundLightLevel.Value > occupancyDaylightViewModel.EcoLevel.Value)
            {
                occupancyDaylightViewModel.BackgroundLightLevel.Status = ParameterStatus.Warning;
                occupancyDaylightViewModel.BackgroundLightLevel.StatusMessage = string.Format(StringsValidator.ValidatorMessage1, occupancyDaylightViewModel.EcoLevel.Value);
                occupancyDaylightViewModel.EcoLevel.Status = ParameterStatus.Warning;
                occupancyDaylightViewModel.EcoLevel.StatusMessage = string.Format(StringsValidator.ValidatorMessage4, occupancyDaylightViewModel.BackgroundLightLevel.Value);
            }
            if (occupancyDaylightViewModel.EcoLevel.Value > fieldTaskTuningViewModel.FieldTaskTuningValue.Value)
            {
                // Eco may already carry a warning from the background check above. Its message is
                // then replaced by one that names both the task-tuning and background values, so
                // neither conflict is lost.
                if (occupancyDaylightViewModel.EcoLevel.Status == ParameterStatus.Warning)
                {
                    occupancyDaylightViewModel.EcoLevel.StatusMessage = string.Format(StringsValidator.ValidatorMessage2, fieldTaskTuningViewModel.FieldTaskTuningValue.Value, occupancyDaylightViewModel.BackgroundLightLevel.Value);
                }
                else
                {
                    occupancyDaylightViewModel.EcoLevel.Status = ParameterStatus.Warning;
                    occupancyDaylightViewModel.EcoLevel.StatusMessage = string.Format(StringsValidator.ValidatorMessage3, fieldTaskTuningViewModel.FieldTaskTuningValue.Value);
                }

                //Fild task tuning condition
                fieldTaskTuningViewModel.FieldTaskTuningValue.Status = ParameterStatus.Warning;
                fieldTaskTuningViewModel.FieldTaskTuningValue.StatusMessage = string.Format(StringsValidator.ValidatorMessage5, occupancyDaylightViewModel.EcoLevel.Value);
            }
        }
    }

    /// <summary>
    /// Perform defaults check for OccupancyDaylight
    /// </summary>
    /// <param name="viewModel">Master view model</param>
    internal static void SynchronizeFieldTaskTuning(FeatureViewModel viewModel)
    {
        MasterViewModel masterViewModel = viewModel as MasterViewModel;

        if (masterViewModel == null)
        {
            throw new ArgumentException(string.Format(StringsValidator.ValidatorMessage6, typeof(FttOsDhViewModel).Name), nameof(viewModel));
        }

        //Background light level check against Eco level
        OccupancyDaylightViewModel occupancyDaylightViewModel = masterViewModel.ViewModels.FirstOrDefault(x => x is OccupancyDaylightViewModel) as OccupancyDaylightViewModel;
        if (occupancyDaylightViewModel == null)
        {
            throw new InvalidCastException(string.Format(StringsValidator.ValidatorMessage6, Constants.OccupancyDaylightViewModel));
        }

        //Fild task tuning 
        FieldTaskTuningViewModel fieldTaskTuningViewModel = masterViewModel.ViewModels.FirstOrDefault(x => x is FieldTaskTuningViewModel) as FieldTaskTuningViewModel;
        if (fieldTaskTuningViewModel == null)
        {
            throw new InvalidCastException(string.Format(StringsValidator.ValidatorMessage6, Constants.FieldTaskTuningViewModel));
        }

        // A reset happens when background exceeds eco or eco exceeds task tuning. It sets task
        // tuning to its maximum and background to its minimum, so the ordering holds again as long
        // as the eco midpoint sits between those bounds.
        if (occupancyDaylightViewModel.BackgroundLightLevel.Value > occupancyDaylightViewModel.EcoLevel.Value
            || occupancyDaylightViewModel.EcoLevel.Value > fieldTaskTuningViewModel.FieldTaskTuningValue.Value)
        {
            fieldTaskTuningViewModel.FieldTaskTuningValue.Value = fieldTaskTuningViewModel.FieldTaskTuningValue.Max;
            occupancyDaylightViewModel.BackgroundLightLevel.Value = occupancyDaylightViewModel.BackgroundLightLevel.Min;
            // Eco is reset to the midpoint of its range, with integer division; for example Min 10
            // and Max 90 give 10 + 80 / 2 = 50.
            occupancyDaylightViewModel.EcoLevel.Value = (byte)(occupancyDaylightViewModel.EcoLevel.Min + ((occupancyDaylightViewModel.EcoLevel.Max - occupancyDaylightViewModel.EcoLevel.Min) / 2));
        }

        // The warning pass runs after any reset, so warnings reflect the corrected values and not
        // the ones that were replaced.
        SynchronizeOccupancyDaylight(masterViewModel);
    }
    #endregion Method
}
