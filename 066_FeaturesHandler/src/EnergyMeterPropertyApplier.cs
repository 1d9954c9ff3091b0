/*
 * Copies device properties onto an energy meter view model after checking that the model is not
 * null and is an EnergyMeterViewModel. The feature version check runs even when properties is
 * null.
 */
using System;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeaturesHandler.ViewModel;

internal static class EnergyMeterPropertyApplier
{
	internal static void ApplyPropertiesToModel(IDeviceProperties properties, FeatureViewModel model)
	{
		if (model == null)
		{
			throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
		}

		EnergyMeterViewModel viewModel = model as EnergyMeterViewModel;
		if (viewModel == null)
		{
			throw new InvalidCastException(string.Format(StringsViewModel.cfd, model.FeatureId));
		}

		ApplyPropertiesToModel(properties, viewModel);
	}

	private static void ApplyPropertiesToModel(IDeviceProperties properties, EnergyMeterViewModel viewModel)
	{
		if (properties != null)
		{
			bool? autoResetEnabled = properties.AutoResetEnergyConsumedEnabled;
			// A null reading leaves the model's current AutoResetEnergy value unchanged.
			if (autoResetEnabled.HasValue)
			{
				viewModel.AutoResetEnergy = autoResetEnabled.Value;
			}
		}

		// Versions 5 and above get the actual power row; version 4 or lower leaves the flag as it
		// was.
		if (viewModel.FeatureVersion > 4)
		{
			viewModel.HasActualPowerConsumption = true;
		}
	}
}
