using System;
using System.Linq;
using FeatureActiveCooling;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using Utility;

/// <summary>
/// Validation and correction rules for the Fan Configuration Schedule.
/// </summary>
internal static class FanScheduleRules
{
    /// <summary>
    /// Method to validate Fan Configuration Schedule Values.
    /// </summary>
    /// <param name="viewModel">FeatureViewModel object which stores all parameter values of Tip Active Cooling Configuration Schedule.</param>
    /// <exception cref="ArgumentException">Exception is thrown when viewModel is null or not an ActiveCoolingViewModelData.</exception>
    internal static void ValidateFanLevels(FeatureViewModel viewModel)
    {
        ActiveCoolingViewModelData modelData = viewModel as ActiveCoolingViewModelData;
        if (modelData == null)
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, typeof(ActiveCoolingViewModelData)));
        }

        // An invalid model gets no warnings at all.
        if (!modelData.IsValid)
        {
            return;
        }

        int betaValue = modelData.BetaValue.Value;
        int resistanceValue = modelData.ResistanceValue.Value;
        int startTemperature = Calculation.ResistanceToTemperature(modelData.Schedule.RFanStartTemperature.Value, betaValue, resistanceValue, 0);
        int maxTemperature = Calculation.ResistanceToTemperature(modelData.Schedule.RFanMaxTemperature.Value, betaValue, resistanceValue, 0);
        int minLevel = modelData.Schedule.FanMinLevel.Value;
        int startLevel = modelData.Schedule.FanStartLevel.Value;
        int maxLevel = modelData.Schedule.FanMaxLevel.Value;
        // The order is checked on the converted temperatures, not on the raw resistance values.
        if (startTemperature > maxTemperature)
        {
            modelData.Schedule.RFanStartTemperature.Status = ParameterStatus.Warning;
            modelData.Schedule.RFanMaxTemperature.Status = ParameterStatus.Warning;
            modelData.Schedule.RFanStartTemperature.StatusMessage = Strings.Application_RTFanStartMaxLimitsMessage;
            modelData.Schedule.RFanMaxTemperature.StatusMessage = modelData.Schedule.RFanStartTemperature.StatusMessage;
        }

        // This early return means a start level above the max level is not flagged while min is
        // above start.
        if (minLevel > startLevel)
        {
            modelData.Schedule.FanMinLevel.Status = ParameterStatus.Warning;
            modelData.Schedule.FanStartLevel.Status = ParameterStatus.Warning;
            modelData.Schedule.FanMinLevel.StatusMessage = Strings.Application_FanMinStatusMessage;
            modelData.Schedule.FanStartLevel.StatusMessage = modelData.Schedule.FanMinLevel.StatusMessage;
            return;
        }

        // Equal start and max levels are accepted.
        if (startLevel <= maxLevel)
        {
            return;
        }

        // Reached only when min <= start and start > max.
        modelData.Schedule.FanStartLevel.Status = ParameterStatus.Warning;
        modelData.Schedule.FanMaxLevel.Status = ParameterStatus.Warning;
        modelData.Schedule.FanStartLevel.StatusMessage = Strings.Application_FanStartStatusMessage;
        modelData.Schedule.FanMaxLevel.StatusMessage = modelData.Schedule.FanStartLevel.StatusMessage;
    }

    /// <summary>
    /// Method to recalculate the Fan Configuration schedule when the model is valid.
    /// </summary>
    /// <param name="viewModel">FeatureViewModel object which stores all parameter values of Tip Active Cooling Configuration Schedule.</param>
    /// <exception cref="ArgumentException">Exception is thrown when viewModel is null or not an ActiveCoolingViewModelData.</exception>
    internal static void ValidateAndRecalculate(FeatureViewModel viewModel)
    {
        ActiveCoolingViewModelData modelData = viewModel as ActiveCoolingViewModelData;
        if (modelData == null)
        {
            throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, typeof(ActiveCoolingViewModelData)));
        }

        if (modelData.IsValid)
        {
            RecalculateFanSchedule(modelData);
        }
    }

    /// <summary>
    /// Method to correct Fan Configuration schedule values that are out of order.
    /// </summary>
    /// <param name="model">ActiveCoolingViewModelData object.</param>
    internal static void RecalculateFanSchedule(ActiveCoolingViewModelData model)
    {
        // Corrections are made on a clone and copied back only when at least one value changed, so
        // an in-order schedule leaves the model untouched.
        ActiveCoolingViewModelData activeCoolingViewModelData = (ActiveCoolingViewModelData)model.Clone();
        int betaValue = model.BetaValue.Value;
        int resistanceValue = model.ResistanceValue.Value;
        int[] obj = new int[]
        {
            Calculation.ResistanceToTemperature(model.Schedule.RFanStartTemperature.Value, betaValue, resistanceValue, 0),
            Calculation.ResistanceToTemperature(model.Schedule.RFanMaxTemperature.Value, betaValue, resistanceValue, 0),
            model.Schedule.FanMinLevel.Value,
            model.Schedule.FanStartLevel.Value,
            model.Schedule.FanMaxLevel.Value
        };
        // A negative temperature or level stops the correction entirely; nothing is changed.
        if (obj.Any((int x) => x < 0))
        {
            return;
        }

        // Set when any value is corrected, so the clone is copied back into the model.
        bool flag = false;
        // The start level in obj is updated when corrected, so the minimum check below compares
        // against the corrected start. For example, with min 8, start 9 and max 6, start becomes 6
        // and min becomes 6.
        if (obj[3] > obj[4])
        {
            activeCoolingViewModelData.Schedule.FanStartLevel.Value = obj[4];
            obj[3] = obj[4];
            flag = true;
        }

        // A minimum level above the start level is lowered to the start level.
        if (obj[2] > obj[3])
        {
            activeCoolingViewModelData.Schedule.FanMinLevel.Value = obj[3];
            flag = true;
        }

        // The temperatures are compared after conversion, but the start value is corrected by
        // copying the raw max resistance value.
        if (obj[0] > obj[1])
        {
            activeCoolingViewModelData.Schedule.RFanStartTemperature.Value = activeCoolingViewModelData.Schedule.RFanMaxTemperature.Value;
            flag = true;
        }

        if (flag)
        {
            model.Copy(activeCoolingViewModelData);
        }
    }
}
