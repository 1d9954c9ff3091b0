/*
 * Takes the base builder's values and sets the StringsViewModel.cea entry to four decimal digits;
 * the base always adds that entry, so First finds it.
 */
using System.Collections.Generic;
using System.Linq;
using FeaturesHandler.ViewModel;

internal class EnergyMeterFourDigitsModifier : EnergyMeterValueBuilderBase
{
	internal override List<EnergyMeterValue> BuildMeterValues(EnergyMeterViewModelData modelData)
	{
		List<EnergyMeterValue> values = base.BuildMeterValues(modelData);
		values.First(x => x.DisplayName == StringsViewModel.cea).DisplayNumberOfDecimalDigits = 4;
		return values;
	}
}
