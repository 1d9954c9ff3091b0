/*
 * Checks that a feature view model is an AmpDimViewModelData and then resets it to defaults:
 * disabled, with min, max and current values for stop voltage, stop level and start voltage, plus
 * the minimum distance between values, all read from ResourceTables. A model of any other type
 * raises InvalidCastException naming its feature id.
 */
using System;
using FeatureAmpDim;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

internal static class AmpDimViewModelConfigurator
{
	internal static void EnsureAmpDimViewModel(FeatureViewModel model)
	{
		AmpDimViewModelData data = model as AmpDimViewModelData;
		if (data == null)
		{
			throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
		}

		ConfigureDefaults(data);
	}

	private static void ConfigureDefaults(AmpDimViewModelData model)
	{
		model.HasEnabled = false;
		model.Values.StopVoltage.Min = ResourceTables.GetInt(10);
		model.Values.StopVoltage.Max = ResourceTables.GetInt(11);
		model.Values.StopVoltage.Value = ResourceTables.GetInt(8);
		model.Values.StopLevel.Min = ResourceTables.GetInt(7);
		model.Values.StopLevel.Max = ResourceTables.GetInt(6);
		model.Values.StopLevel.Value = ResourceTables.GetInt(7);
		model.Values.StartVoltage.Min = ResourceTables.GetInt(8);
		model.Values.StartVoltage.Max = ResourceTables.GetInt(9);
		model.Values.StartVoltage.Value = ResourceTables.GetInt(29);
		model.MinvaluesDistance = ResourceTables.GetInt(30);
		// Validation runs only after every range and value is set, so it checks the finished
		// defaults rather than a partial set.
		model.Validate();
	}
}
