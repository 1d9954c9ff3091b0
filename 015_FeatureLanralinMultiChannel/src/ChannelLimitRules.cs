/*
 * Validates and repairs the active-channel count and the channel sum of a
 * LanralinMultiChannelViewModelData, reporting results through the Status and StatusMessage of the
 * Currents group and its channel parameters. ValidateActiveChannels only flags problems: it marks
 * Currents invalid for an out-of-range count, then runs the private sum check. NormalizeChannels
 * changes values instead: it replaces a bad count with MaxNumberOfChannels, resets the active
 * channels to their minimums when their sum is out of range, and finally marks Currents valid.
 */
using FeatureLanralinMultiChannel;
using FeatureGenerics.ViewModel;
using System;

/// <summary>
/// Helper for checking whether the view model is valid.
/// </summary>
internal static class ChannelLimitRules
{
    /// <summary>
    /// Checks whether number of active channels are in range.
    /// </summary>
    internal static void ValidateActiveChannels(FeatureGenerics.ViewModel.FeatureViewModel viewModel)
    {
        if (viewModel == null)
        {
            throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        // The as cast yields null for any other view model type, so a wrong type is reported by
        // the ArgumentException below rather than an InvalidCastException.
        LanralinMultiChannelViewModelData data = viewModel as LanralinMultiChannelViewModelData;

        if (data == null)
        {
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, typeof(LanralinMultiChannelViewModelData).Name));
        }

        // The count is accepted only in 1..MaxNumberOfChannels and no higher than
        // Parameters.Count; for example with a maximum of 4 and three parameters, a count of 4
        // fails the third test.
        if (data.NumberOfActiveChannels.Value < 1)
        {
            data.Currents.StatusMessage = Strings.DefaultText;
            data.Currents.Status = ParameterStatus.Invalid;
        }
        else if (data.NumberOfActiveChannels.Value > data.MaxNumberOfChannels)
        {
            data.Currents.StatusMessage = Strings.DefaultText;
            data.Currents.Status = ParameterStatus.Invalid;
        }
        else if (data.NumberOfActiveChannels.Value > data.Currents.Parameters.Count)
        {
            data.Currents.StatusMessage = Strings.DefaultText;
            data.Currents.Status = ParameterStatus.Invalid;
        }

        // Runs whatever the range result was; the sum check's own guard on Currents.IsValid
        // decides whether it does anything.
        CheckIfParameterEnablesSum(data);
    }

    /// <summary>
    /// Corrects the number of active channels and resets the channels when their sum is out of range.
    /// </summary>
    internal static void NormalizeChannels(FeatureGenerics.ViewModel.FeatureViewModel viewModel)
    {
        if (viewModel == null)
        {
            throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        LanralinMultiChannelViewModelData data = viewModel as LanralinMultiChannelViewModelData;

        if (data == null)
        {
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, typeof(LanralinMultiChannelViewModelData).Name));
        }

        if (data.NumberOfActiveChannels.Value < 1
            || data.NumberOfActiveChannels.Value > data.MaxNumberOfChannels
            || data.NumberOfActiveChannels.Value > data.Currents.Parameters.Count)
        {
            // An out-of-range count is replaced by the maximum, not clamped; a count of 0 with a
            // maximum of 4 becomes 4.
            data.NumberOfActiveChannels.Value = data.MaxNumberOfChannels;
            data.NumberOfActiveChannels.Status = ParameterStatus.Valid;
            data.NumberOfActiveChannels.StatusMessage = string.Empty;
        }

        int sum = 0;

        for (int i = 0; i < data.NumberOfActiveChannels.Value; i++)
        {
            sum += data.Currents.Parameters[i].Channel.Value;
        }

        // Only the first NumberOfActiveChannels values are summed; with limits 2..12 and values 5,
        // 5, 5 the sum 15 exceeds 12, so each active channel is set to its Min while later
        // channels keep their values.
        if ((sum > data.SumMaxValue) || (sum < data.SumMinValue))
        {
            for (int i = 0; i < data.NumberOfActiveChannels.Value; i++)
            {
                data.Currents.Parameters[i].Channel.Value = data.Currents.Parameters[i].Channel.Min;
                data.Currents.Parameters[i].Channel.Status = ParameterStatus.Valid;
                data.Currents.Parameters[i].Channel.StatusMessage = string.Empty;
            }
        }

        // Currents is marked valid at the end whichever branches ran above.
        data.Currents.StatusMessage = string.Empty;
        data.Currents.Status = ParameterStatus.Valid;
    }

    /// <summary>
    /// Checks whether parameter enables sum.
    /// </summary>
    private static void CheckIfParameterEnablesSum(LanralinMultiChannelViewModelData viewModel)
    {
        // Returns without summing when Currents.IsValid is false.
        if (!viewModel.Currents.IsValid)
        {
            return;
        }

        string errorMessage = string.Empty;
        bool isInvalidContent = false;

        int sum = 0;

        for (int i = 0; i < viewModel.NumberOfActiveChannels.Value; i++)
        {
            sum += viewModel.Currents.Parameters[i].Channel.Value;
        }

        if (sum > viewModel.SumMaxValue)
        {
            isInvalidContent = true;
            errorMessage = Strings.AlternateText;
        }

        // This test runs after the maximum test, so when both hold, SecondaryText replaces
        // AlternateText.
        if (sum < viewModel.SumMinValue)
        {
            isInvalidContent = true;
            errorMessage = Strings.SecondaryText;
        }

        if (!isInvalidContent)
        {
            return;
        }

        // Every parameter is marked invalid, including channels beyond the active count that were
        // left out of the sum.
        foreach (var channel in viewModel.Currents.Parameters)
        {
            channel.StatusMessage = errorMessage;
            channel.Status = ParameterStatus.Invalid;
        }

        viewModel.Currents.StatusMessage = errorMessage;
        viewModel.Currents.Status = ParameterStatus.Invalid;
    }
}
