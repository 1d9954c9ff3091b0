using System;
using FeatureGenerics.ViewModel;
using FeaturesHandler.Validator;
using FeaturesHandler.ViewModel;
using Utility;
using Utility.Types;

/// <summary>
/// Checks and adjusts the temperature schedule of an outdoor module temperature protection view model.
/// </summary>
internal static class ScheduleStatusHelper {
    /// <summary>
    /// Sets the status of the schedule depending on the distance between start and stop temperature.
    /// </summary>
    /// <param name="viewModel"></param>
    internal static void UpdateScheduleStatus (FeatureViewModel viewModel) {
        // Only MTPOutdoorViewModelData carries a schedule; any other view model, or null, ends in
        // an ArgumentException.
        MTPOutdoorViewModelData vm = viewModel as MTPOutdoorViewModelData;
        if (vm == null) {
            throw new ArgumentException (string.Format (StringsValidator.ValidatorMessage6, nameof (viewModel)));
        }

        // An invalid view model keeps its schedule status as it is.
        if (!vm.IsValid) {
            return;
        }

        // Check valid status
        if (vm.Schedule.TempStartDim.Value > vm.Schedule.TempStopDim.Value) {
            vm.Schedule.TempStartDim.Status = ParameterStatus.Warning;
            vm.Schedule.TempStopDim.Status = ParameterStatus.Warning;
            vm.Schedule.TempStartDim.StatusMessage = StringResources.TempStartDimInvalid;
            vm.Schedule.TempStopDim.StatusMessage = vm.Schedule.TempStartDim.StatusMessage;
            vm.Schedule.Status = ParameterStatus.Warning;
            vm.Schedule.StatusMessage = vm.Schedule.TempStopDim.StatusMessage;
            return;
        }

        // Both limits get the same warning and the message shows the required distance, e.g. start
        // 60, stop 62, distance 5 gives 2 < 5.
        if (vm.Schedule.TempStopDim.Value - vm.Schedule.TempStartDim.Value < vm.MinValueDistance) {
            vm.Schedule.TempStartDim.Status = ParameterStatus.Warning;
            vm.Schedule.TempStopDim.Status = ParameterStatus.Warning;
            vm.Schedule.TempStartDim.StatusMessage = StringResources.ValueToSmall + vm.MinValueDistance;
            vm.Schedule.TempStopDim.StatusMessage = vm.Schedule.TempStartDim.StatusMessage;
            vm.Schedule.Status = ParameterStatus.Warning;
            vm.Schedule.StatusMessage = vm.Schedule.TempStartDim.StatusMessage;
            return;
        }

        // Status is cleared only when both checks pass.
        vm.Schedule.Status = ParameterStatus.Ok;
        vm.Schedule.StatusMessage = string.Empty;
    }

    /// <summary>
    /// Clips the values of a copy of the view model and moves start or stop temperature until they keep the minimum distance.
    /// The result is copied back into the given view model.
    /// </summary>
    /// <param name="viewModel"></param>
    internal static void AdjustScheduleDimensions (FeatureViewModel viewModel) {
        MTPOutdoorViewModelData vm = viewModel as MTPOutdoorViewModelData;
        if (vm == null) {
            throw new ArgumentException (string.Format (StringsValidator.ValidatorMessage6, nameof (viewModel)));
        }

        // All changes go to a clone so the view model is only touched once, by the final Copy.
        MTPOutdoorViewModelData vmCopy = (MTPOutdoorViewModelData)vm.Clone ();
        vmCopy.SelectedResistance.Clip ();
        // Limits depending on the resistance are refreshed after clipping it and before the
        // schedule is clipped against them.
        vmCopy.UpdateResistanceDependentLimits ();
        vmCopy.Schedule.Clip ();

        // Missing gap to the minimum distance, e.g. start 60, stop 62, distance 5 gives 60 - 62 +
        // 5 = 3; zero or less means the gap is already kept.
        int delta = vmCopy.Schedule.TempStartDim.Value - vmCopy.Schedule.TempStopDim.Value + vmCopy.MinValueDistance;
        if (delta > 0) {
            // Lower the start temperature if possible, otherwise raise the stop temperature
            if (vmCopy.Schedule.TempStartDim.Value - vmCopy.Schedule.TempStartDim.Min >= delta) {
                vmCopy.Schedule.TempStartDim.Value = vmCopy.Schedule.TempStartDim.Value - delta;
            } else {
                // Raising stop may push it past its maximum, so the result is checked again by the
                // recursive call.
                vmCopy.Schedule.TempStopDim.Value = vmCopy.Schedule.TempStopDim.Value + delta;
            }

            // The recursion clips again and repeats until delta is no longer positive; it ends
            // only if clipping and moving eventually leave the distance reachable.
            AdjustScheduleDimensions (vmCopy);
        }

        vmCopy.Schedule.Status = ParameterStatus.Ok;
        vmCopy.Schedule.StatusMessage = string.Empty;

        // Status Ok is copied back with the values even when the distance could not be reached in
        // one step.
        vm.Copy (vmCopy);
    }
}
