using System;
using FeatureDriverTemperatureProtection;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

/// <summary>
/// Checks temperature protection settings in two passes: ValidateViewModel marks the user's values,
/// and ValidateAllParameters checks device limits and then corrects dependent values with warnings.
/// </summary>
internal static class TemperatureProtectionValidator
{
	// Indicates how much offset should the shutdown value be;
	private const int STOPDIM_SHUTDOWN_MARGIN = 2;

	// Driver Minimum Shutdown temperature max value
	private const int DEVICE_MINIMUM_SHUTDOWN_MAX_VALUE = 7;

	// Driver Minimum Stop Dim temperature max value
	private const int DEVICE_MINIMUM_STOPDIM_MAX_VALUE = 5;

	// Driver Minimum Start Dim temperature max value
	private const int DEVICE_MINIMUM_STARTDIM_MAX_VALUE = 0;

	/// <summary>
	/// Used to validate a feature's view model.
	/// If the view model is valid no additional action is performed.
	/// If the view model is not valid each parameter that has a value out of its range will have its validation status set to false
	/// and the status message will be set to reflect the text set in the Strings resource file.
	/// Sets StartDim and StopDim statuses if the StartDim is outside the allowed range
	/// </summary>
	/// <param name="viewModel">View Model to validate</param>
	internal static void ValidateViewModel(FeatureViewModel viewModel)
	{
		// Check if the view model is null
		if (viewModel == null)
		{
			throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
		}

		// If the view model is not of the correct type
		if (!(viewModel is DriverTemperatureProtectionViewModelData tempModel))
		{
			throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, nameof(DriverTemperatureProtectionViewModelData)));
		}

		// If the model is valid than all the parameters must have status true and vice versa
		if (tempModel.IsValid)
		{
			return;
		}

		// we can't have StartDim that exceeds the StopDim range;
		if (tempModel.StartDim.Value + tempModel.DimDistance > tempModel.StopDim.Value)
		{
			tempModel.StartDim.Status = ParameterStatus.Invalid;
			tempModel.StartDim.StatusMessage = string.Format(Strings.ValidationErrorMessage, tempModel.DimDistance);
		}

		// The shutdown checks below apply only when the device supports shutdown and it is not set
		// to its disabled value.
		if (!tempModel.HasShutdown || tempModel.ShutDown.Value.Equals(tempModel.ShutDownDisabledValue))
		{
			return;
		}

		if (tempModel.ShutDown.Value > tempModel.ShutDownMaxValue)
		{
			tempModel.ShutDown.Status = ParameterStatus.Invalid;
			tempModel.ShutDown.StatusMessage = string.Format(Strings.ConfigurationMessage, Strings.StatusLabel);
		}

		// StopDim must be at least STOPDIM_SHUTDOWN_MARGIN below ShutDown. For example, ShutDown
		// 80 allows StopDim up to 78, so StopDim 79 is marked invalid.
		if (tempModel.StopDim.Value + STOPDIM_SHUTDOWN_MARGIN > tempModel.ShutDown.Value)
		{
			tempModel.StopDim.Status = ParameterStatus.Invalid;
			tempModel.StopDim.StatusMessage = Strings.ParameterNameMessage;
		}
	}

	/// <summary>
	/// Performs validation based on the device feature values.
	/// </summary>
	/// <param name="viewModel">FeatureViewModel that contains the information values to be set.</param>
	internal static void ValidateAllParameters(FeatureViewModel viewModel)
	{
		// Check if the view model is null
		if (viewModel == null)
		{
			throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
		}

		// If the view model is not of the correct type
		if (!(viewModel is DriverTemperatureProtectionViewModelData tempModel))
		{
			throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, nameof(DriverTemperatureProtectionViewModelData)));
		}

		// Skip the device range validation if the view model already contains invalid parameters.
		if (!tempModel.IsValid)
		{
			return;
		}

		// Validate ShutDown
		if (tempModel.HasShutdown && tempModel.ShutDown.Max < DEVICE_MINIMUM_SHUTDOWN_MAX_VALUE)
		{
			tempModel.ShutDown.Status = ParameterStatus.Invalid;
			tempModel.ShutDown.StatusMessage = string.Format(Strings.ConfigurationMessage, Strings.StatusLabel);
		}

		// Validate StopDim
		if (tempModel.StopDim.Max < DEVICE_MINIMUM_STOPDIM_MAX_VALUE)
		{
			tempModel.StopDim.Status = ParameterStatus.Invalid;
			tempModel.StopDim.StatusMessage = string.Format(Strings.ConfigurationMessage, Strings.ModeLabel);
		}

		// Validate StartDim
		if (tempModel.StartDim.Max == DEVICE_MINIMUM_STARTDIM_MAX_VALUE)
		{
			tempModel.StartDim.Status = ParameterStatus.Invalid;
			tempModel.StartDim.StatusMessage = string.Format(Strings.ConfigurationMessage, Strings.WarningMessage);
		}


		// Skip performing any other logic if the view model contains invalid parameters.
		if (!tempModel.IsValid)
		{
			return;
		}
		// The order matters. ValidateShutDown may move ShutDown, ValidateStopDim clamps StopDim
		// against ShutDown, and ValidateStartDim then clamps StartDim against the resulting
		// StopDim.
		ValidateShutDown(tempModel);
		ValidateStopDim(tempModel);
		ValidateStartDim(tempModel, tempModel.DimDistance);
	}

	/// <summary>
	/// Applies custom validation logic on the ShutDown temperature value, but only if ShutDown is enabled.
	/// </summary>
	/// <param name="tempModel">Instance of <see cref="DriverTemperatureProtectionViewModelData"/> to validate</param>
	private static void ValidateShutDown(DriverTemperatureProtectionViewModelData tempModel)
	{
		if (tempModel.HasShutdown &&
			!tempModel.ShutDown.Value.Equals(tempModel.ShutDownDisabledValue) &&
			tempModel.ShutDown.Value > tempModel.ShutDownMaxValue)
		{
			// ShutDown is set to ShutDownMaxValue with a warning; StopDim is then clamped
			// against it by ValidateStopDim.
			tempModel.ShutDown.Value = tempModel.ShutDownMaxValue;
			tempModel.ShutDown.Status = ParameterStatus.Warning;
			tempModel.ShutDown.StatusMessage = string.Empty;
		}
	}

	/// <summary>
	/// Applies custom validation logic on the StopDim temperature value.
	/// </summary>
	/// <param name="tempModel">Instance of <see cref="DriverTemperatureProtectionViewModelData"/> to validate</param>
	private static void ValidateStopDim(DriverTemperatureProtectionViewModelData tempModel)
	{
		// Only perform this check if ShutDown is enabled
		if (!tempModel.ShutDown.Value.Equals(tempModel.ShutDownDisabledValue))
		{
			// The ShutDown >= margin condition keeps the subtraction at zero or above, so
			// Convert.ToByte does not throw.
			if (tempModel.StopDim.Value + STOPDIM_SHUTDOWN_MARGIN > tempModel.ShutDown.Value &&
				tempModel.ShutDown.Value >= STOPDIM_SHUTDOWN_MARGIN)
			{
				// For example, ShutDown 80 gives StopDim 78.
				tempModel.StopDim.Value = Convert.ToByte(tempModel.ShutDown.Value - STOPDIM_SHUTDOWN_MARGIN);
				tempModel.StopDim.Status = ParameterStatus.Warning;
				tempModel.StopDim.StatusMessage = string.Empty;
			}
		}
	}

	/// <summary>
	/// Check whether StartDim value is greater than StopDim minus the DimDistance
	/// If it is then sets it equal to StopDim minus the DimDistance
	/// </summary>
	/// <param name="tempModel">Instance of <see cref="DriverTemperatureProtectionViewModelData"/> to validate</param>
	/// <param name="dimDistance">Dim distance between StopDim and StartDim</param>
	private static void ValidateStartDim(DriverTemperatureProtectionViewModelData tempModel, int dimDistance)
	{
		var startDim = tempModel.StartDim.Value + dimDistance;
		var stopDim = tempModel.StopDim.Value;
		// check if we are going to exceed the Sand Dim range writable values
		// if yes set the value to what it has to be so that we can stay on Sand Dim range;
		if (startDim > stopDim)
		{
			// The offset is the amount by which StartDim overshoots. For example, StartDim 65,
			// DimDistance 10 and StopDim 70 give an offset of 5, so StartDim becomes 60.
			var startDimOffset = tempModel.StartDim.Value + dimDistance - tempModel.StopDim.Value;
			// If the offset is larger than StartDim, the result would go below zero and
			// Convert.ToByte would throw, so the value is left uncorrected.
			if (tempModel.StartDim.Value < startDimOffset)
			{
				return;
			}

			tempModel.StartDim.Value = Convert.ToByte(tempModel.StartDim.Value - startDimOffset);
			tempModel.StartDim.Status = ParameterStatus.Warning;
			// This is required because for some reason this field does not immediately update to the correct value.
			// When the value of one field that depends on another is changed, it should also update itself.
			((Parameter) tempModel.StartDim).StatusMessage = string.Empty;
		}
	}
}
