/*
 * Builds the energy meter display rows: consumed energy and total energy at zero decimals, plus an
 * actual power row at four decimals only when HasActualPowerConsumption is set. The result
 * therefore has two or three entries, in that order.
 */
using System.Collections.Generic;
using FeaturesHandler.ViewModel;

internal class EnergyMeterValueBuilder : EnergyMeterValuesBuilder
{
	internal override List<EnergyMeterValue> BuildMeterValues(EnergyMeterViewModelData modelData)
	{
		List<EnergyMeterValue> values = new List<EnergyMeterValue>();

		// This zero is the digit count that EnergyMeterFourDigitsModifier and
		// EnergyMeterZeroDigitsModifier overwrite after calling this method.
		EnergyMeterValue energy = new EnergyMeterValue()
		{
			DisplayName = StringsViewModel.cea,
			DisplayUnit = modelData.GetEnergyConsumedUnit(),
			DisplayNumberOfDecimalDigits = 0,
			DisplayValue = modelData.Energy.Value
		};
		values.Add(energy);

		EnergyMeterValue energyTotal = new EnergyMeterValue()
		{
			DisplayName = StringsViewModel.ceb,
			DisplayUnit = modelData.GetEnergyConsumedTotalUnit(),
			DisplayNumberOfDecimalDigits = 0,
			DisplayValue = modelData.EnergyTotal.Value
		};
		values.Add(energyTotal);

		if (modelData.HasActualPowerConsumption)
		{
			EnergyMeterValue actualPower = new EnergyMeterValue()
			{
				DisplayName = StringsViewModel.cdw,
				DisplayUnit = StringsViewModel.cfg,
				DisplayNumberOfDecimalDigits = 4,
				DisplayValue = modelData.ActualPowerConsumption.Value
			};
			values.Add(actualPower);
		}

		return values;
	}
}
