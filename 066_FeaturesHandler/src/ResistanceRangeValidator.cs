/*
 * Validates the start and stop resistance thresholds of an NTC-on-LED-set view model, which is
 * also read as an MTP indoor view model for the minimum start/stop distance.
 * ValidateResistanceDimming flags each out-of-range or inconsistent value with an error message.
 * ValidateResistanceBounds applies the same rules, but when any of them fails it resets both
 * thresholds to their widest pair and asks the view model to validate itself again.
 */
using System;
using FeatureGenerics.ViewModel;
using FeatureMtpIndoor;
using FeaturesHandler.Validator;
using FeaturesHandler.ViewModel;

internal static class ResistanceRangeValidator
{
    internal static void ValidateResistanceDimming(FeatureViewModel viewModel)
    {
        var ntcOnLedSetViewModelData = viewModel as NtcOnLedSetViewModelData;
        if (ntcOnLedSetViewModelData == null)
        {
            throw new ArgumentException(string.Format(StringsValidator.ValidatorMessage6,
                nameof(ResistanceRangeValidator)));
        }

        // The same object supplies MinValueDistance through its MTPIndoorViewModelData view; this
        // is a direct cast, so a different runtime type throws InvalidCastException.
        var distanceViewModel = (MTPIndoorViewModelData)ntcOnLedSetViewModelData;
        int distanceMinValue = distanceViewModel.MinValueDistance.Value;

        // Start resistance
        if (ntcOnLedSetViewModelData.ResistanceStartDim.Value < ntcOnLedSetViewModelData.ResistanceStartDim.Min ||
            ntcOnLedSetViewModelData.ResistanceStartDim.Value >
            ntcOnLedSetViewModelData.ResistanceStartDim.Max)
        {
            // Min and Max are inclusive, so a value equal to either bound passes; the message is
            // formatted with both bounds.
            ntcOnLedSetViewModelData.ResistanceStartDim.Status = ParameterStatus.Error;
            ntcOnLedSetViewModelData.ResistanceStartDim.StatusMessage = string.Format(StringsValidator.ValidatorMessage8, ntcOnLedSetViewModelData.ResistanceStartDim.Min, ntcOnLedSetViewModelData.ResistanceStartDim.Max);
        }

        // Stop resistance
        if (ntcOnLedSetViewModelData.ResistanceStopDim.Value < ntcOnLedSetViewModelData.ResistanceStopDim.Min ||
            ntcOnLedSetViewModelData.ResistanceStopDim.Value > ntcOnLedSetViewModelData.ResistanceStopDim.Max)
        {
            ntcOnLedSetViewModelData.ResistanceStopDim.Status = ParameterStatus.Error;
            ntcOnLedSetViewModelData.ResistanceStopDim.StatusMessage = string.Format(StringsValidator.ValidatorMessage10, ntcOnLedSetViewModelData.ResistanceStopDim.Min, ntcOnLedSetViewModelData.ResistanceStopDim.Max);
        }

        // Start/stop min distance check
        // If the start is lower/equal as the stop, give an error
        if (ntcOnLedSetViewModelData.ResistanceStartDim.Value <= ntcOnLedSetViewModelData.ResistanceStopDim.Value)
        {
            // Start must be strictly greater than stop. With start 2000 and stop 2000, both get
            // ValidatorMessage7, which replaces any range message set above.
            ntcOnLedSetViewModelData.ResistanceStartDim.Status = ParameterStatus.Error;
            ntcOnLedSetViewModelData.ResistanceStartDim.StatusMessage = StringsValidator.ValidatorMessage7;
            ntcOnLedSetViewModelData.ResistanceStopDim.Status = ParameterStatus.Error;
            ntcOnLedSetViewModelData.ResistanceStopDim.StatusMessage = ntcOnLedSetViewModelData.ResistanceStartDim.StatusMessage;
            // Returning skips the distance check, which would otherwise overwrite the order
            // message on both parameters.
            return;
        }

        // If the difference between (start & stop) is smaller then the min distance, give an error.
        if (Math.Abs(ntcOnLedSetViewModelData.ResistanceStopDim.Value - ntcOnLedSetViewModelData.ResistanceStartDim.Value) < distanceMinValue)
        {
            // Start already exceeds stop here, so the absolute value equals start minus stop. With
            // start 2500, stop 2000 and a minimum distance of 1000, the gap of 500 flags both;
            // start 5000 would pass.
            ntcOnLedSetViewModelData.ResistanceStartDim.Status = ParameterStatus.Error;
            ntcOnLedSetViewModelData.ResistanceStartDim.StatusMessage = string.Format(StringsValidator.ValidatorMessage9, distanceMinValue);

            ntcOnLedSetViewModelData.ResistanceStopDim.Status = ParameterStatus.Error;
            // Stop reuses the start message so both fields show the same text.
            ntcOnLedSetViewModelData.ResistanceStopDim.StatusMessage = ntcOnLedSetViewModelData.ResistanceStartDim.StatusMessage;
        }
    }

    internal static void ValidateResistanceBounds(FeatureViewModel viewModel)
    {
        var ntcOnLedSetViewModelData = viewModel as NtcOnLedSetViewModelData;
        if (ntcOnLedSetViewModelData == null)
        {
            throw new ArgumentException(string.Format(StringsValidator.ValidatorMessage6,
                nameof(ResistanceRangeValidator)));
        }

        var distanceViewModel = (MTPIndoorViewModelData)ntcOnLedSetViewModelData;
        int distanceMinValue = distanceViewModel.MinValueDistance.Value;

        // Start/stop resistance, start/stop order and min distance check
        if (ntcOnLedSetViewModelData.ResistanceStartDim.Value < ntcOnLedSetViewModelData.ResistanceStartDim.Min ||
            ntcOnLedSetViewModelData.ResistanceStartDim.Value > ntcOnLedSetViewModelData.ResistanceStartDim.Max ||
            ntcOnLedSetViewModelData.ResistanceStopDim.Value < ntcOnLedSetViewModelData.ResistanceStopDim.Min ||
            ntcOnLedSetViewModelData.ResistanceStopDim.Value > ntcOnLedSetViewModelData.ResistanceStopDim.Max ||
            ntcOnLedSetViewModelData.ResistanceStartDim.Value <= ntcOnLedSetViewModelData.ResistanceStopDim.Value ||
            Math.Abs(ntcOnLedSetViewModelData.ResistanceStopDim.Value - ntcOnLedSetViewModelData.ResistanceStartDim.Value) < distanceMinValue)
        {
            // One combined condition covers every rule of ValidateResistanceDimming. On any
            // failure the statuses are cleared to Good with empty messages instead of being
            // flagged.
            ntcOnLedSetViewModelData.ResistanceStartDim.Status = ParameterStatus.Good;
            ntcOnLedSetViewModelData.ResistanceStartDim.StatusMessage = string.Empty;

            ntcOnLedSetViewModelData.ResistanceStopDim.Status = ParameterStatus.Good;
            ntcOnLedSetViewModelData.ResistanceStopDim.StatusMessage = string.Empty;

            // Start takes its Max and stop its Min, the farthest apart the two ranges allow.
            ntcOnLedSetViewModelData.ResistanceStartDim.Value = ntcOnLedSetViewModelData.ResistanceStartDim.Max;
            ntcOnLedSetViewModelData.ResistanceStopDim.Value = ntcOnLedSetViewModelData.ResistanceStopDim.Min;

            // Do one extra validation call, to make sure the (new) settings are OK.
            ntcOnLedSetViewModelData.Validate();
        }
    }
}
