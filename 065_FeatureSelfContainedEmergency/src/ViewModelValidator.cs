using FeatureGenerics;
using FeatureGenerics.ViewModel;

using FeatureSelfContainedEmergency;

using System;

/// <summary>
/// Static class with methods to check and adjust in-app displayed values for region, self-test mode and
/// battery specific parameters of the Self-Contained Emergency feature.
/// </summary>
internal static class ViewModelValidator
{
    /// <summary>
    /// Validate the view model and, when it is valid, flag the in-app displayed values which do not fit
    /// the region, self-test mode or battery configuration.
    /// </summary>
    /// <param name="viewModel">
    /// The view model being checked.
    /// </param>
    /// <exception cref="ArgumentException">
    /// The view model is null or of the wrong type.
    /// </exception>
    internal static void ValidateViewModel(FeatureViewModel viewModel)
    {
        // A null model and a model of the wrong type both throw ArgumentException, each with its
        // own message.
        if (viewModel == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        SelfContainedEmergencyViewModelData concreteViewModel = viewModel as SelfContainedEmergencyViewModelData;
        if (concreteViewModel == null)
        {
            throw new ArgumentException(
                string.Format(
                    FeatureGenericStrings.Validator_IncorrectModelProvided,
                    typeof(SelfContainedEmergencyViewModelData).Name));
        }

        // Warnings are added only to a model that is already valid; an invalid model keeps its
        // current statuses untouched.
        if (concreteViewModel.IsValid)
        {
            SerialEmergencyViewAdjustment(concreteViewModel);
        }
    }

    /// <summary>
    /// Validate and then apply automatic configuration of in-app displayed values for parameters which
    /// depend on the region, self-test mode or battery configuration.
    /// </summary>
    /// <param name="viewModel">
    /// The view model being adjusted.
    /// </param>
    /// <exception cref="ArgumentException">
    /// Thrown when the view model is null or of the wrong type.
    /// </exception>
    internal static void ValidateConcreteModel(FeatureViewModel viewModel)
    {
        if (viewModel == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        SelfContainedEmergencyViewModelData concreteViewModel = viewModel as SelfContainedEmergencyViewModelData;
        if (concreteViewModel == null)
        {
            throw new ArgumentException(
                string.Format(
                    FeatureGenericStrings.Validator_IncorrectModelProvided,
                    typeof(SelfContainedEmergencyViewModelData).Name));
        }

        SerialAutoConfigureEmergencyView(concreteViewModel);
    }

    /// <summary>
    /// If the region of the unit is Australia and the Duration Test Accept Time differs from its fixed
    /// value, a warning is shown. The self-test intervals are checked next. If the battery capacity
    /// doesn't match a typical battery type combination, a warning is shown on the battery capacity.
    /// </summary>
    /// <param name="concreteViewModel">
    /// The view model being checked.
    /// </param>
    private static void SerialEmergencyViewAdjustment(SelfContainedEmergencyViewModelData concreteViewModel)
    {
        // The region check and the battery check are independent, so one pass can flag both the
        // accept time and the battery capacity.
        if (concreteViewModel.EmRegion.Value
            == (byte)FeatureSelfContainedEmergency.SelfContainedEmergencyViewModelDefaults.Regions.Australia)
        {
            if (concreteViewModel.EmDurationTestAcceptTime.Value
                != concreteViewModel.DurationTestAustraliaDefault)
            {
                concreteViewModel.EmDurationTestAcceptTime.StatusMessage =
                    Strings.ResourceText17;
                concreteViewModel.EmDurationTestAcceptTime.Status = ParameterStatus.WARNING;
            }
        }

        CheckSelfTestIntervals(concreteViewModel);

        // This runs for every region and test mode, so an unusual capacity is flagged even when
        // nothing else is wrong.
        if (!ValidateBatteryConfiguration(concreteViewModel))
        {
            concreteViewModel.EmBatteryCapacity.StatusMessage =
                Strings.ResourceText16;
            concreteViewModel.EmBatteryCapacity.Status = ParameterStatus.WARNING;
        }
    }

    /// <summary>
    /// In self-test mode 2 the function test interval and duration test interval have fixed values;
    /// a warning is shown on each that differs from its fixed value.
    /// </summary>
    /// <param name="concreteViewModel">
    /// The view model being checked.
    /// </param>
    private static void CheckSelfTestIntervals(SelfContainedEmergencyViewModelData concreteViewModel)
    {
        // Outside mode 2 the intervals are left alone, and any warnings already on them stay as
        // they are.
        if (concreteViewModel.EmSelfTestMode.Value
            == (byte)SelfContainedEmergencyViewModelDefaults.SelfTestModes.Mode_2)
        {
            if (concreteViewModel.EmFunctionTestInterval.Value
                != concreteViewModel.FunctionTestIntervalFixedMode)
            {
                concreteViewModel.EmFunctionTestInterval.StatusMessage =
                    Strings.ResourceText19;
                concreteViewModel.EmFunctionTestInterval.Status = ParameterStatus.WARNING;
            }

            if (concreteViewModel.EmDurationTestInterval.Value
                != concreteViewModel.DurationTestIntervalFixedMode)
            {
                concreteViewModel.EmDurationTestInterval.StatusMessage =
                    Strings.ResourceText18;
                concreteViewModel.EmDurationTestInterval.Status = ParameterStatus.WARNING;
            }
        }
    }

    /// <summary>
    /// If the region is Australia, the Duration Test Accept Time is set to its fixed value. In self-test
    /// mode 2 the function test interval and duration test interval are set to their fixed values. The
    /// battery capacity is set to a custom value if it does not match a typical battery type combination.
    /// </summary>
    /// <param name="concreteViewModel">
    /// The view model being adjusted.
    /// </param>
    private static void SerialAutoConfigureEmergencyView(
        SelfContainedEmergencyViewModelData concreteViewModel)
    {
        // This changes values as well as statuses; setting the status to OK removes a warning the
        // validation pass may have added.
        if (concreteViewModel.EmRegion.Value
            == (byte)FeatureSelfContainedEmergency.SelfContainedEmergencyViewModelDefaults.Regions.Australia)
        {
            if (concreteViewModel.EmDurationTestAcceptTime.Value
                != concreteViewModel.DurationTestAustraliaDefault)
            {
                concreteViewModel.EmDurationTestAcceptTime.Value = concreteViewModel.DurationTestAustraliaDefault;
                concreteViewModel.EmDurationTestAcceptTime.Status = ParameterStatus.OK;
            }
        }

        if (concreteViewModel.EmSelfTestMode.Value
            == (byte)SelfContainedEmergencyViewModelDefaults.SelfTestModes.Mode_2)
        {
            if (concreteViewModel.EmFunctionTestInterval.Value
                != concreteViewModel.FunctionTestIntervalFixedMode)
            {
                concreteViewModel.EmFunctionTestInterval.Value = concreteViewModel.FunctionTestIntervalFixedMode;
                concreteViewModel.EmFunctionTestInterval.Status = ParameterStatus.OK;
            }
        }

        // This is the same mode check as the one above, so both intervals are fixed together in
        // mode 2.
        if (concreteViewModel.EmSelfTestMode.Value
            == (byte)SelfContainedEmergencyViewModelDefaults.SelfTestModes.Mode_2)
        {
            if (concreteViewModel.EmDurationTestInterval.Value
                != concreteViewModel.DurationTestIntervalFixedMode)
            {
                concreteViewModel.EmDurationTestInterval.Value = concreteViewModel.DurationTestIntervalFixedMode;
                concreteViewModel.EmDurationTestInterval.Status = ParameterStatus.OK;
            }
        }

        // An unusual capacity is replaced with the Custom value instead of being snapped to a
        // typical one, so the device's value is not kept.
        if (!ValidateBatteryConfiguration(concreteViewModel))
        {
            concreteViewModel.EmBatteryCapacity.Value = (byte)ConfigurationStatus.Custom;
            concreteViewModel.EmBatteryCapacity.Status = ParameterStatus.OK;
        }
    }

    /// <summary>
    /// Check that the battery configuration is a typical value. Check on the items in the following
    /// order battery type NIMH, battery type NMC and battery type LFP.
    /// </summary>
    /// <param name="concreteViewModel">
    /// The view model being checked.
    /// </param>
    /// <returns>
    /// True when the battery configuration is a typical value otherwise false.
    /// </returns>
    private static bool ValidateBatteryConfiguration(SelfContainedEmergencyViewModelData concreteViewModel)
    {
        // Each type is checked only against its own capacity table; a capacity valid for another
        // type still fails. An unknown type always returns false.
        byte batteryTypeValue = concreteViewModel.EmBatteryType.Value;

        if (batteryTypeValue == (byte)SelfContainedEmergencyViewModelDefaults.BatteryTypes.nimh)
        {
            if (SelfContainedEmergencyViewModelDefaults.BatteryCapacityForNimhDefaults.ContainsKey(
                concreteViewModel.EmBatteryCapacity.Value))
            {
                return true;
            }
        }

        if (batteryTypeValue == (byte)SelfContainedEmergencyViewModelDefaults.BatteryTypes.nmc)
        {
            if (SelfContainedEmergencyViewModelDefaults.BatteryCapacityForNmcDefaults.ContainsKey(
                concreteViewModel.EmBatteryCapacity.Value))
            {
                return true;
            }
        }

        // Same comparison as batteryTypeValue, just read again from the model.
        if (concreteViewModel.EmBatteryType.Value
            == (byte)SelfContainedEmergencyViewModelDefaults.BatteryTypes.lfp)
        {
            if (SelfContainedEmergencyViewModelDefaults.BatteryCapacityForLfpDefaults.ContainsKey(
                concreteViewModel.EmBatteryCapacity.Value))
            {
                return true;
            }
        }

        return false;
    }
}
