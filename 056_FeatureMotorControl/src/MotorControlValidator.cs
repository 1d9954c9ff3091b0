/*
 * Checks a motor-control view model for tilt, pan and zoom in two separate passes.
 * ValidateViewModel only flags problems: it sets a status message and status on parameters whose
 * minimum exceeds their maximum, or whose current speed lies outside the speed bounds.
 * ValidateViewModelRanges instead overwrites range values and full-range step counts with defaults
 * when the range is outside its allowed limits or inverted. Both passes first convert the generic
 * FeatureViewModel through GetControlDataViewModel, which throws on bad input. Neither pass clears
 * a status once it is set, so a caller that needs fresh results must reset statuses beforehand.
 */
using System;

using FeatureGenerics.ViewModel;
using FeatureMotorControl;

internal static class MotorControlValidator
{
    /// <summary>
    /// Leaves every value unchanged and only marks the failing parameters. The three axis checks
    /// are independent, so their order does not matter.
    /// </summary>
    internal static void ValidateViewModel(FeatureViewModel viewModel)
    {
        MotorControlViewModelData controlDataViewModel = GetControlDataViewModel(viewModel);

        ValidateTilt(controlDataViewModel);
        ValidatePan(controlDataViewModel);
        ValidateZoom(controlDataViewModel);
    }

    /// <summary>
    /// Unlike ValidateViewModel, this pass changes values. Any axis that fails is restored to its
    /// defaults.
    /// </summary>
    internal static void ValidateViewModelRanges(FeatureViewModel viewModel)
    {
        MotorControlViewModelData controlDataViewModel = GetControlDataViewModel(viewModel);

        ValidateTiltRange(controlDataViewModel);
        ValidatePanRange(controlDataViewModel);
        ValidateZoomRange(controlDataViewModel);
    }

    /// <summary>
    /// The null check comes first so that a missing model gets its own message. The `as` cast
    /// yields null for any other FeatureViewModel subtype, and that case throws ArgumentException
    /// with the expected type name.
    /// </summary>
    private static MotorControlViewModelData GetControlDataViewModel(FeatureViewModel viewModel)
    {
        if(viewModel == null)
        {
            throw new System.ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        MotorControlViewModelData controlDataViewModel = viewModel as MotorControlViewModelData;
        if(controlDataViewModel == null)
        {
            throw new System.ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, nameof(MotorControlViewModelData)));
        }

        return controlDataViewModel;
    }

    /// <summary>
    /// When min exceeds max, both ends of the pair are marked, so the error appears on each. The
    /// current-speed test runs even if the speed bounds are inverted. For example, with min 10, max
    /// 5 and current 7, the test 7 &lt; 10 holds, so the current speed is flagged as well. With min
    /// 2, max 8 and current 9, only 9 &gt; 8 fails.
    /// </summary>
    private static void ValidateTilt(MotorControlViewModelData viewModel)
    {
        if (viewModel.MinTiltRange.Value > viewModel.MaxTiltRange.Value)
        {
            viewModel.MinTiltRange.StatusMessage = Strings.LocalizedString15;
            viewModel.MaxTiltRange.StatusMessage = Strings.LocalizedString09;
            viewModel.MinTiltRange.Status = (ParameterStatus)ResourceTable.ReadInt(0);
            viewModel.MaxTiltRange.Status = (ParameterStatus)ResourceTable.ReadInt(0);
        }

        if (viewModel.MinTiltSpeed.Value > viewModel.MaxTiltSpeed.Value)
        {
            viewModel.MinTiltSpeed.StatusMessage = Strings.LocalizedString16;
            viewModel.MaxTiltSpeed.StatusMessage = Strings.LocalizedString10;
            viewModel.MinTiltSpeed.Status = (ParameterStatus)ResourceTable.ReadInt(0);
            viewModel.MaxTiltSpeed.Status = (ParameterStatus)ResourceTable.ReadInt(0);
        }

        if (viewModel.CurrentTiltSpeed.Value < viewModel.MinTiltSpeed.Value ||
            viewModel.CurrentTiltSpeed.Value > viewModel.MaxTiltSpeed.Value)
        {
            viewModel.CurrentTiltSpeed.StatusMessage = Strings.LocalizedString05;
            viewModel.CurrentTiltSpeed.Status = (ParameterStatus)ResourceTable.ReadInt(0);
        }
    }

    /// <summary>
    /// These are the same three checks as for tilt, using pan's parameters and messages.
    /// </summary>
    private static void ValidatePan(MotorControlViewModelData viewModel)
    {
        if (viewModel.MinPanRange.Value > viewModel.MaxPanRange.Value)
        {
            viewModel.MinPanRange.StatusMessage = Strings.LocalizedString13;
            viewModel.MaxPanRange.StatusMessage = Strings.LocalizedString07;
            viewModel.MinPanRange.Status = (ParameterStatus)ResourceTable.ReadInt(0);
            viewModel.MaxPanRange.Status = (ParameterStatus)ResourceTable.ReadInt(0);
        }

        if (viewModel.MinPanSpeed.Value > viewModel.MaxPanSpeed.Value)
        {
            viewModel.MinPanSpeed.StatusMessage = Strings.LocalizedString14;
            viewModel.MaxPanSpeed.StatusMessage = Strings.LocalizedString08;
            viewModel.MinPanSpeed.Status = (ParameterStatus)ResourceTable.ReadInt(0);
            viewModel.MaxPanSpeed.Status = (ParameterStatus)ResourceTable.ReadInt(0);
        }

        if (viewModel.CurrentPanSpeed.Value < viewModel.MinPanSpeed.Value ||
            viewModel.CurrentPanSpeed.Value > viewModel.MaxPanSpeed.Value)
        {
            viewModel.CurrentPanSpeed.StatusMessage = Strings.LocalizedString04;
            viewModel.CurrentPanSpeed.Status = (ParameterStatus)ResourceTable.ReadInt(0);
        }
    }

    /// <summary>
    /// These are the same three checks as for tilt, using zoom's parameters and messages.
    /// </summary>
    private static void ValidateZoom(MotorControlViewModelData viewModel)
    {
        if (viewModel.MinZoomRange.Value > viewModel.MaxZoomRange.Value)
        {
            viewModel.MinZoomRange.StatusMessage = Strings.LocalizedString17;
            viewModel.MaxZoomRange.StatusMessage = Strings.LocalizedString11;
            viewModel.MinZoomRange.Status = (ParameterStatus)ResourceTable.ReadInt(0);
            viewModel.MaxZoomRange.Status = (ParameterStatus)ResourceTable.ReadInt(0);
        }

        if (viewModel.MinZoomSpeed.Value > viewModel.MaxZoomSpeed.Value)
        {
            viewModel.MinZoomSpeed.StatusMessage = Strings.LocalizedString18;
            viewModel.MaxZoomSpeed.StatusMessage = Strings.LocalizedString12;
            viewModel.MinZoomSpeed.Status = (ParameterStatus)ResourceTable.ReadInt(0);
            viewModel.MaxZoomSpeed.Status = (ParameterStatus)ResourceTable.ReadInt(0);
        }

        if (viewModel.CurrentZoomSpeed.Value < viewModel.MinZoomSpeed.Value ||
            viewModel.CurrentZoomSpeed.Value > viewModel.MaxZoomSpeed.Value)
        {
            viewModel.CurrentZoomSpeed.StatusMessage = Strings.LocalizedString06;
            viewModel.CurrentZoomSpeed.Status = (ParameterStatus)ResourceTable.ReadInt(0);
        }
    }

    /// <summary>
    /// Only the lower limit of MinTiltRange and the upper limit of MaxTiltRange are tested against
    /// their Min and Max. Any one failing condition resets all three values. For example, if only
    /// MaxTiltRange.Value exceeds its Max, the minimum and the step count are reset too.
    /// </summary>
    private static void ValidateTiltRange(MotorControlViewModelData viewModel)
    {
        if (viewModel.MinTiltRange.Value < viewModel.MinTiltRange.Min ||
            viewModel.MaxTiltRange.Value > viewModel.MaxTiltRange.Max ||
            viewModel.MinTiltRange.Value > viewModel.MaxTiltRange.Value)
        {
            //Resetting to default values in appropriate order
            viewModel.MinTiltRange.Value = ResourceTable.ReadInt(14);
            viewModel.MaxTiltRange.Value = ResourceTable.ReadInt(15);
            // The step count is reset together with the bounds, even when only one bound failed.
            viewModel.TiltFullRangeSteps.Value = ResourceTable.ReadInt(16);

            // Statuses are set after the values, and all three parameters get the same status read
            // from the table.
            viewModel.MinTiltRange.Status = (ParameterStatus)ResourceTable.ReadInt(6);
            viewModel.MaxTiltRange.Status = (ParameterStatus)ResourceTable.ReadInt(6);
            viewModel.TiltFullRangeSteps.Status = (ParameterStatus)ResourceTable.ReadInt(6);
        }
    }

    /// <summary>
    /// This follows the same pattern as tilt, with pan's own table defaults.
    /// </summary>
    private static void ValidatePanRange(MotorControlViewModelData viewModel)
    {
        if (viewModel.MinPanRange.Value < viewModel.MinPanRange.Min ||
            viewModel.MaxPanRange.Value > viewModel.MaxPanRange.Max ||
            viewModel.MinPanRange.Value > viewModel.MaxPanRange.Value)
        {
            //Resetting to default values in appropriate order
            viewModel.MinPanRange.Value = ResourceTable.ReadInt(17);
            viewModel.MaxPanRange.Value = ResourceTable.ReadInt(18);
            viewModel.PanFullRangeSteps.Value = ResourceTable.ReadInt(19);

            viewModel.MinPanRange.Status = (ParameterStatus)ResourceTable.ReadInt(6);
            viewModel.MaxPanRange.Status = (ParameterStatus)ResourceTable.ReadInt(6);
            viewModel.PanFullRangeSteps.Status = (ParameterStatus)ResourceTable.ReadInt(6);
        }
    }

    private static void ValidateZoomRange(MotorControlViewModelData viewModel)
    {
        // Same pattern as pan. The zoom defaults are the model's own: the range bounds and
        // 3333 steps.
        if (viewModel.MinZoomRange.Value < viewModel.MinZoomRange.Min ||
            viewModel.MaxZoomRange.Value > viewModel.MaxZoomRange.Max ||
            viewModel.MinZoomRange.Value > viewModel.MaxZoomRange.Value)
        {
            //Resetting to default values in appropriate order
            viewModel.MinZoomRange.Value = viewModel.MinZoomRange.Min;
            // The maximum is reset only after the minimum. Because both come from the parameters'
            // own limits, the restored range spans the whole allowed span.
            viewModel.MaxZoomRange.Value = viewModel.MaxZoomRange.Max;
            viewModel.ZoomFullRangeSteps.Value = 3333;

            // As for tilt and pan, all three zoom parameters receive the same table-read status
            // after their values are reset.
            viewModel.MinZoomRange.Status = (ParameterStatus)ResourceTable.ReadInt(6);
            viewModel.MaxZoomRange.Status = (ParameterStatus)ResourceTable.ReadInt(6);
            viewModel.ZoomFullRangeSteps.Status = (ParameterStatus)ResourceTable.ReadInt(6);
        }
    }
}
