/*
 * Checks and corrects the dimming schedule of the indoor view model, whose start-dim, stop-dim and
 * turn-off points are held as NTC resistances but compared as temperatures. ValidateViewModel only
 * marks bad parameters with an Error status and message. ValidateAndApplyViewModel sets the Min
 * and Max limits of the points, rewrites their values so the rules hold, and then calls the
 * model's Validate. Both entry points reject a model of the wrong type and do nothing while
 * IsValid is false. The mode depends on whether light engines are present and enabled: in that
 * mode start and stop must equal fixed resistances; otherwise start, stop and turn-off
 * temperatures must rise in that order, at least MinValueDistance apart.
 */
using System;
using String = System.String;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureMtpIndoor
{
    internal static class MtpIndoorScheduleValidator
    {
        /// <summary>
        /// Fixed start-dim and stop-dim resistances for light-engine mode. Input validation flags
        /// any other value, and the output step overwrites the values with these.
        /// </summary>
        private const int DEFAULT_LLE_START_DIM = 2263;
        private const int DEFAULT_LLE_STOP_DIM = 1757;

        /// <summary>
        /// Validates input parameters view model.
        /// </summary>
        /// <param name="viewModel">View model to be validated. The type must be <see cref="MTPIndoorViewModelData"/>.</param>
        internal static void ValidateViewModel(FeatureViewModel viewModel)
        {
            var castedViewModel = viewModel as MTPIndoorViewModelData;
            // The null case covers both a null argument and a view model of another type, because
            // the "as" cast yields null for either.
            switch (castedViewModel)
            {
                case null:
                    // The message is formatted with the name of the expected view model type.
                    throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, nameof(MTPIndoorViewModelData)));
                default:
                    // An invalid model is left as it is, and no parameter status is changed.
                    if (!castedViewModel.IsValid)
                    {
                        return;
                    }

                    // The && short-circuits, so LightEnginesEnabled.Value is read only when the
                    // model has LED light engines.
                    if (castedViewModel.HasLedLightEngines && castedViewModel.LightEnginesEnabled.Value)
                    {
                        ValidateInputParametersWithLightEngines(castedViewModel);
                    }
                    else
                    {
                        ValidateInputParametersWithoutLightEngines(castedViewModel);
                    }
                    break;
            }
        }

        /// <summary>
        /// Validates output parameters view model.
        /// Sets limits of the schedule parameters, corrects output parameters and validates the view model.
        /// </summary>
        /// <param name="viewModel">View model to be validated. The type must be <see cref="MTPIndoorViewModelData"/>.</param>
        internal static void ValidateAndApplyViewModel(FeatureViewModel viewModel)
        {
            var castedViewModel = viewModel as MTPIndoorViewModelData;

            switch (castedViewModel)
            {
                case null:
                    throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, nameof(MTPIndoorViewModelData)));
                default:
                    if (!castedViewModel.IsValid)
                    {
                        return;
                    }

                    // Limits are recomputed on every call before any correction, because they
                    // depend on the NTC values currently selected in the model.
                    SetParameterLimits(castedViewModel.Schedule, CreateResistanceFromViewModel(castedViewModel));
                    switch (castedViewModel.HasLedLightEngines && castedViewModel.LightEnginesEnabled.Value)
                    {
                        case true:
                            ValidateOutputParametersWithLightEngines(castedViewModel);
                            break;
                        default:
                            ValidateOutputParametersWithoutLightEngines(castedViewModel);
                            break;
                    }
                    // Validate runs last, so it sees the values as corrected above.
                    castedViewModel.Validate();
                    break;
            }
        }

        #region PRIVATE method

        /// <summary>
        /// Validates input parameters for version with light engines.
        /// </summary>
        /// <param name="model">The model.</param>
        private static void ValidateInputParametersWithLightEngines(MTPIndoorViewModelData model)
        {
            // Exact equality is required, so any deviation from the fixed value is flagged with no
            // tolerance.
            if (model.Schedule.RStartDim.Value != DEFAULT_LLE_START_DIM)
            {
                model.Schedule.RStartDim.Status = ParameterStatus.Error;
                model.Schedule.RStartDim.StatusMessage = FeatureGenericStrings.DefaultStartStopDim_Error;
            }

            if (model.Schedule.RStopDim.Value != DEFAULT_LLE_STOP_DIM)
            {
                model.Schedule.RStopDim.Status = ParameterStatus.Error;
                model.Schedule.RStopDim.StatusMessage = FeatureGenericStrings.DefaultMinMaxTemperatureMinMaxDimLevel_Error;
            }

            // In this mode only the turn-off point can change. It is clipped but not checked
            // against start or stop, which are fixed.
            if (model.HasTurnOffPoint.Value)
            {
                model.Schedule.RTurnOff.Clip();
            }
        }

        /// <summary>
        /// Validates input parameters for version without light engines.
        /// </summary>
        /// <param name="model">The model.</param>
        private static void ValidateInputParametersWithoutLightEngines(MTPIndoorViewModelData model)
        {
            var resistance = CreateResistanceFromViewModel(model);
            // Each point is turned into a temperature with the same beta, nominal resistance and
            // series resistor, so the ordering rules are applied in degrees rather than ohms.
            var startTemperature = Calculation.ResistanceToTemperature(model.Schedule.RStartDim.Value, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);
            var stopTemperature = Calculation.ResistanceToTemperature(model.Schedule.RStopDim.Value, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);
            var turnOffTemperature = Calculation.ResistanceToTemperature(model.Schedule.RTurnOff.Value, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);

            // Start must lie below stop. The else-if means a reversed pair gets only the ordering
            // message, and only a correctly ordered pair is tested for the gap. With
            // MinValueDistance 5, start 40 and stop 43 fail because 3 < 5.
            if (startTemperature > stopTemperature)
            {
                model.Schedule.RStartDim.Status = ParameterStatus.Error;
                model.Schedule.RStopDim.Status = ParameterStatus.Error;
                model.Schedule.RStartDim.StatusMessage = FeatureGenericStrings.DefaultStartDim_Error;
                model.Schedule.RStopDim.StatusMessage = model.Schedule.RStartDim.StatusMessage;
            }
            else if (stopTemperature - startTemperature < model.MinValueDistance.Value)
            {
                model.Schedule.RStartDim.Status = ParameterStatus.Error;
                model.Schedule.RStopDim.Status = ParameterStatus.Error;
                model.Schedule.RStartDim.StatusMessage = string.Format(FeatureGenericStrings.MinimalValueDistance_Error, model.MinValueDistance.Value, FeatureGenericStrings.Units_Temperature);
                model.Schedule.RStopDim.StatusMessage = model.Schedule.RStartDim.StatusMessage;
            }

            // Without a turn-off point, any earlier error on RTurnOff is cleared and the turn-off
            // checks are skipped.
            if (model.HasTurnOffPoint.Value == false)
            {
                model.Schedule.RTurnOff.Status = ParameterStatus.Normal;
                return;
            }

            // A turn-off below the stop temperature is flagged, and the early return keeps the gap
            // message from replacing the ordering message.
            if (stopTemperature > turnOffTemperature)
            {
                model.Schedule.RStopDim.Status = ParameterStatus.Error;
                model.Schedule.RTurnOff.Status = ParameterStatus.Error;
                model.Schedule.RStopDim.StatusMessage = FeatureGenericStrings.OutOfTemperatureRange_Error;
                model.Schedule.RTurnOff.StatusMessage = model.Schedule.RStopDim.StatusMessage;
                return;
            }

            if (turnOffTemperature - stopTemperature < model.MinValueDistance.Value)
            {
                model.Schedule.RStopDim.Status = ParameterStatus.Error;
                model.Schedule.RTurnOff.Status = ParameterStatus.Error;
                model.Schedule.RStopDim.StatusMessage = String.Format(FeatureGenericStrings.MinimalValueDistance_Error, model.MinValueDistance.Value, FeatureGenericStrings.Units_Temperature);
                model.Schedule.RTurnOff.StatusMessage = model.Schedule.RStopDim.StatusMessage;
            }
        }

        /// <summary>
        /// Sets min and max values of the schedule parameters according to the allowed temperature range.
        /// </summary>
        /// <param name="schedule">The schedule.</param>
        /// <param name="resistance">The NTC resistance.</param>
        private static void SetParameterLimits(MTPIndoorSchedule schedule, MtpIndoorResistance resistance)
        {
            // Higher temperature gives lower resistance here, so the minimum temperature yields
            // the maximum resistance. All three points share the same limits.
            var maxResistance = Calculation.TemperatureToResistance(FeatureConstants.MIN_TEMPERATURE_CELSIUS, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);
            var minResistance = Calculation.TemperatureToResistance(FeatureConstants.MAX_TEMPERATURE_CELSIUS, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);

            schedule.RStartDim.Min = minResistance;
            schedule.RStartDim.Max = maxResistance;
            schedule.RStopDim.Min = minResistance;
            schedule.RStopDim.Max = maxResistance;
            schedule.RTurnOff.Min = minResistance;
            schedule.RTurnOff.Max = maxResistance;
        }

        /// <summary>
        /// Sets default dimming values for version with light engines.
        /// </summary>
        /// <param name="model">The model.</param>
        private static void ValidateOutputParametersWithLightEngines(MTPIndoorViewModelData model)
        {
            model.Schedule.RStartDim.Value = DEFAULT_LLE_START_DIM;
            model.Schedule.RStopDim.Value = DEFAULT_LLE_STOP_DIM;

            if (model.HasTurnOffPoint.Value)
            {
                model.Schedule.RTurnOff.Clip();
            }
        }

        /// <summary>
        /// Rewrites start, stop and turn-off resistances so their temperatures stay within the
        /// allowed range and keep MinValueDistance between neighbours. Each correction converts a
        /// temperature back to a resistance.
        /// </summary>
        private static void ValidateOutputParametersWithoutLightEngines(MTPIndoorViewModelData tempModel)
        {
            var resistance = CreateResistanceFromViewModel(tempModel);
            // The Double conversion is used here, while the input checks use
            // ResistanceToTemperature.
            var temperatureMin = Calculation.ResistanceToTemperatureDouble(tempModel.Schedule.RStartDim.Value, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);
            var temperatureMax = Calculation.ResistanceToTemperatureDouble(tempModel.Schedule.RStopDim.Value, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);

            // A negative start or stop temperature ends the method with no correction at all,
            // including the turn-off point.
            if (temperatureMin < 0)
            {
                return;
            }
            if (temperatureMax < 0)
            {
                return;
            }
            // A start below the range is raised to the minimum. A start above the range goes
            // MinValueDistance below the maximum to leave room for stop: with a maximum of 100 and
            // a distance of 5, start becomes 95.
            if (temperatureMin < FeatureConstants.MIN_TEMPERATURE_CELSIUS)
            {
                temperatureMin = FeatureConstants.MIN_TEMPERATURE_CELSIUS;
                tempModel.Schedule.RStartDim.Value = Calculation.TemperatureToResistance(temperatureMin, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);
            }
            if (temperatureMin > FeatureConstants.MAX_TEMPERATURE_CELSIUS)
            {
                temperatureMin = FeatureConstants.MAX_TEMPERATURE_CELSIUS - tempModel.MinValueDistance.Value;
                tempModel.Schedule.RStartDim.Value = Calculation.TemperatureToResistance(temperatureMin, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);
            }
            // Only an over-range stop is clamped here. A stop below the minimum is handled only
            // through the gap correction below.
            if (temperatureMax > FeatureConstants.MAX_TEMPERATURE_CELSIUS)
            {
                temperatureMax = FeatureConstants.MAX_TEMPERATURE_CELSIUS;
                tempModel.Schedule.RStopDim.Value = Calculation.TemperatureToResistance(temperatureMax, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);
            }

            // This is the missing part of the required gap, rounded to whole degrees. Math.Round
            // rounds halves to even by default, so 2.5 becomes 2. With start 40, stop 42 and
            // distance 5, the result is 3.
            var temperatureDistance = temperatureMin - temperatureMax + tempModel.MinValueDistance.Value;
            temperatureDistance = Math.Round(temperatureDistance);
            if (temperatureDistance > 0)
            {
                // Moving start down is preferred if it stays at or above the minimum, e.g. 40 to
                // 37. Otherwise stop moves up by the same amount, e.g. 42 to 45.
                if (temperatureMin - FeatureConstants.MIN_TEMPERATURE_CELSIUS >= temperatureDistance)
                {
                    tempModel.Schedule.RStartDim.Value = Calculation.TemperatureToResistance(temperatureMin - temperatureDistance, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);
                }
                else
                {
                    tempModel.Schedule.RStopDim.Value = Calculation.TemperatureToResistance(temperatureMax + temperatureDistance, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);
                }
            }
            // With no turn-off point, RTurnOff is only clipped and the turn-off spacing is
            // skipped.
            if (tempModel.HasTurnOffPoint.Value == false)
            {
                tempModel.Schedule.RTurnOff.Clip();
                return;
            }

            // Stop is read again from its resistance, because the gap correction above may have
            // changed it. Unlike the start/stop gap, this distance is not rounded.
            temperatureMax = Calculation.ResistanceToTemperatureDouble(tempModel.Schedule.RStopDim.Value, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);
            var temperatureTurnOff = Calculation.ResistanceToTemperatureDouble(tempModel.Schedule.RTurnOff.Value, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);
            temperatureDistance = temperatureMax - temperatureTurnOff + tempModel.MinValueDistance.Value;
            // With stop 45, turn-off 47 and distance 5, the shortfall is 3. Turn-off moves up to
            // 50 if that stays within the maximum; otherwise stop moves down to 42.
            if (temperatureDistance > 0)
            {
                if (FeatureConstants.MAX_TEMPERATURE_CELSIUS - temperatureTurnOff >= temperatureDistance)
                {
                    tempModel.Schedule.RTurnOff.Value = Calculation.TemperatureToResistance(temperatureTurnOff + temperatureDistance, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);
                }
                else
                {
                    tempModel.Schedule.RStopDim.Value = Calculation.TemperatureToResistance(temperatureMax - temperatureDistance, resistance.BetaValue, resistance.ResistanceValue, resistance.SeriesResistor);
                }
            }
        }

        /// <summary>
        /// Create NTC resistance value based on resistance set in view model.
        /// </summary>
        /// <param name="model">View model.</param>
        /// <returns>NTC resistance based on resistance set in view model.</returns>
        private static MtpIndoorResistance CreateResistanceFromViewModel(MTPIndoorViewModelData model)
        {
            // An index at or past the end of the list means a custom entry. Beta and resistance
            // then come from the model's own fields, with the default series resistor.
            var options = model.AvailableResistances;
            var selectedOption = model.SelectedResistanceIndex.Value;
            if (selectedOption >= options.Count)
            {
                return new MtpIndoorResistance(MTPIndoorViewModelData.NtcOptions.USER, model.BetaValue.Value, model.ResistanceValue.Value,
                    FeatureConstants.SERIES_RESISTANCE, FeatureConstants.NTC_VCC_TYPE);
            }
            var userCustomPredefinedOptions = options.ElementAt(selectedOption);
            // A listed option named USER also takes beta and resistance from the model with the
            // default series resistor; any other option supplies its own three values. Either way,
            // the result is built with the USER name.
            var selectedBeta = userCustomPredefinedOptions?.Name == MTPIndoorViewModelData.NtcOptions.USER ? model.BetaValue.Value : userCustomPredefinedOptions.BetaValue;
            var selectedResistance = userCustomPredefinedOptions?.Name == MTPIndoorViewModelData.NtcOptions.USER ? model.ResistanceValue.Value : userCustomPredefinedOptions.ResistanceValue;
            var serialResistance = userCustomPredefinedOptions?.Name == MTPIndoorViewModelData.NtcOptions.USER ?  FeatureConstants.SERIES_RESISTANCE : userCustomPredefinedOptions.SeriesResistor;

            return new MtpIndoorResistance(MTPIndoorViewModelData.NtcOptions.USER, selectedBeta, selectedResistance,
                serialResistance, FeatureConstants.NTC_VCC_TYPE);
        }

        #endregion
    }
}
