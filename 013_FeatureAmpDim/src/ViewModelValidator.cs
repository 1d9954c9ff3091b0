/*
 * Checks and repairs the ordering rules between the four amp-dim values of an AmpDimViewModelData.
 * ValidateViewModel marks a pair Invalid with a shared message in two cases: when stop voltage is
 * not at least MinvaluesDistance below start voltage, or when stop level is above start level.
 * NormalizeViewModel instead moves one value of the offending pair so the rule holds. Both throw
 * ArgumentException for a null or non-AmpDim model. When the model is not valid, both only derive
 * the group status from the combined parameter statuses.
 */
using FeatureAmpDim;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;
using System.Linq;
using Utility;

internal static class ViewModelValidator
{
    internal static void ValidateViewModel(FeatureViewModel viewModel)
    {
        if (viewModel == null)
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);

        var model = viewModel as FeatureAmpDim.AmpDimViewModelData;
        if (model == null)
            throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, FeatureSet.AmpDimLed));

        // The cross-parameter rules are checked only when the model is already valid as a whole.
        if (model.IsValid)
        {
            // For example, with stop 10, distance 5 and start 12, the check is 15 > 12, so both
            // are marked invalid. A start of 15 would pass, since 15 > 15 is false.
            if (model.Values.StopVoltage.Value + model.MinvaluesDistance > model.Values.StartVoltage.Value)
            {
                model.Values.StartVoltage.Status = ParameterStatus.Invalid;
                model.Values.StopVoltage.Status = ParameterStatus.Invalid;
                model.Values.StopVoltage.StatusMessage = FeatureAmpDimStrings.VoltageLevelsTooClose;
                model.Values.StartVoltage.StatusMessage = model.Values.StopVoltage.StatusMessage;
            }

            if (model.Values.StopLevel.Value > model.Values.StartLevel.Value)
            {
                model.Values.StopLevel.Status = ParameterStatus.Invalid;
                model.Values.StartLevel.Status = ParameterStatus.Invalid;
                model.Values.StopLevel.StatusMessage = FeatureAmpDimStrings.LevelsInWrongOrder;
                model.Values.StartLevel.StatusMessage = model.Values.StopLevel.StatusMessage;
            }

            model.Values.Status = ParameterStatus.Valid;
            model.Values.StatusMessage = string.Empty;
        }
        else
        {
            string message;
            // Combines the statuses of all parameters into one status and one message for the
            // Values group.
            model.Values.Status = ViewModelUtility.GetCombinedStatus(model.Parameters.Values.ToList(), out message);
            model.Values.StatusMessage = message;
        }
    }

    internal static void NormalizeViewModel(FeatureViewModel viewModel)
    {
        if (viewModel == null)
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);

        var model = viewModel as FeatureAmpDim.AmpDimViewModelData;
        if (model == null)
            throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, FeatureSet.AmpDimLed));

        if (model.IsValid)
        {
            if (model.Values.StopVoltage.Value + model.MinvaluesDistance > model.Values.StartVoltage.Value)
            {
                // This is how far the pair falls short. With stop 10, distance 5 and start 12,
                // voltageDistance is 3. If 7 is at least StopVoltage.Min, stop becomes 7 (7 + 5 =
                // 12, exactly meeting the rule). Otherwise start becomes 15.
                int voltageDistance = model.Values.StopVoltage.Value + model.MinvaluesDistance - model.Values.StartVoltage.Value;
                if (model.Values.StopVoltage.Value - voltageDistance >= model.Values.StopVoltage.Min)
                    model.Values.StopVoltage.Value = model.Values.StopVoltage.Value - voltageDistance;
                else
                    model.Values.StartVoltage.Value = model.Values.StartVoltage.Value + voltageDistance;

                model.Values.StopVoltage.Status = ParameterStatus.Valid;
                model.Values.StartVoltage.Status = ParameterStatus.Valid;
            }

            if (model.Values.StopLevel.Value > model.Values.StartLevel.Value)
            {
                // With stop level 8 and start level 5, distance is 3. Stop drops to 5 if that is
                // not below StopLevel.Min, otherwise start rises to 8. Either way the two levels
                // end up equal, which the rule allows.
                int distance = model.Values.StopLevel.Value - model.Values.StartLevel.Value;
                if (model.Values.StopLevel.Value - distance >= model.Values.StopLevel.Min)
                    model.Values.StopLevel.Value = model.Values.StopLevel.Value - distance;
                else
                    model.Values.StartLevel.Value = model.Values.StartLevel.Value + distance;

                model.Values.StopLevel.Status = ParameterStatus.Valid;
                model.Values.StartLevel.Status = ParameterStatus.Valid;
            }

            model.Values.Status = ParameterStatus.Valid;
            model.Values.StatusMessage = string.Empty;
        }
        else
        {
            string message;
            model.Values.Status = ViewModelUtility.GetCombinedStatus(model.Parameters.Values.ToList(), out message);
            model.Values.StatusMessage = message;
        }
    }
}
