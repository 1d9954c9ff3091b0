/*
 * Runs the four-digit modifier, then sets the cea entry back to zero decimals, so the net digit
 * count matches what the plain builder produces.
 */
using System.Collections.Generic;
using System.Linq;
using FeaturesHandler.ViewModel;

internal class EnergyMeterZeroDigitsModifier : EnergyMeterFourDigitsModifier
{
	internal override List<EnergyMeterValue> BuildMeterValues(EnergyMeterViewModelData modelData)
	{
		List<EnergyMeterValue> values = base.BuildMeterValues(modelData);
		values.First(x => x.DisplayName == StringsViewModel.cea).DisplayNumberOfDecimalDigits = 0;
		return values;
	}
}
