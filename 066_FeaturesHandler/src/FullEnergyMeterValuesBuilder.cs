/*
 * Builds the full list of energy meter values from the view-model data. Each entry gets a
 * localized name, a unit from the matching getter on the data, zero decimal digits and the data's
 * value. The two active energy readings come first. Active power follows only when the data
 * reports it, and the apparent and loadside readings come after that. List order follows the Add
 * calls at the end, not the order in which the entries are created.
 */
using System.Collections.Generic;
using Utility;
using FeaturesHandler.ViewModel;

internal class FullEnergyMeterValuesBuilder : EnergyMeterValuesBuilder
{
    internal override List<EnergyMeterValue> BuildMeterValues(EnergyMeterViewModelData modelData)
    {
        // With actual power present the list holds nine entries, otherwise eight (2 + 1 + 6 or 2 +
        // 0 + 6).
        List<EnergyMeterValue> energyMeterValues = new List<EnergyMeterValue>();

        EnergyMeterValue activeEnergyConsumptionValue = new EnergyMeterValue();
        activeEnergyConsumptionValue.DisplayName = StringsViewModel.Feature_EnergyMeter_ActiveEnergyConsumption;
        activeEnergyConsumptionValue.DisplayUnit = modelData.GetActiveEnergyUnit();
        activeEnergyConsumptionValue.DisplayNumberOfDecimalDigits = 0;
        activeEnergyConsumptionValue.DisplayValue = modelData.ActiveEnergyConsumption.Value;
        energyMeterValues.Add(activeEnergyConsumptionValue);

        EnergyMeterValue activeEnergyResettableConsumptionValue = new EnergyMeterValue();
        activeEnergyResettableConsumptionValue.DisplayName = StringsViewModel.Feature_EnergyMeter_ActiveEnergyResettableConsumption;
        activeEnergyResettableConsumptionValue.DisplayUnit = modelData.GetActiveEnergyResettableUnit();
        activeEnergyResettableConsumptionValue.DisplayNumberOfDecimalDigits = 0;
        activeEnergyResettableConsumptionValue.DisplayValue = modelData.ActiveEnergyResettableConsumption.Value;
        energyMeterValues.Add(activeEnergyResettableConsumptionValue);

        // Active power is optional, and no placeholder is added when the flag is false. Every
        // later entry then shifts up one position; for example, apparent energy moves from index 3
        // to index 2.
        if (modelData.HasActualPowerConsumption)
        {
            EnergyMeterValue activePowerConsumptionValue = new EnergyMeterValue()
            {
                DisplayName = StringsViewModel.Feature_EnergyMeter_ActivePowerConsumption,
                DisplayUnit = modelData.GetActivePowerUnit(),
                DisplayNumberOfDecimalDigits = 0,
                DisplayValue = modelData.ActivePowerConsumption.Value,
            };
            energyMeterValues.Add(activePowerConsumptionValue);
        }

        // The remaining six entries are only created here; they join the list later in a different
        // order.
        EnergyMeterValue apparentEnergyConsumptionValue = new EnergyMeterValue()
        {
            DisplayName = StringsViewModel.Feature_EnergyMeter_ApparentEnergyConsumption,
            DisplayUnit = modelData.GetApparentEnergyUnit(),
            DisplayNumberOfDecimalDigits = 0,
            DisplayValue = modelData.ApparentEnergyConsumption.Value,
        };

        EnergyMeterValue apparentEnergyResettableConsumptionValue = new EnergyMeterValue()
        {
            DisplayName = StringsViewModel.Feature_EnergyMeter_ApparentEnergyResettableConsumption,
            DisplayUnit = modelData.GetApparentEnergyResettableUnit(),
            DisplayNumberOfDecimalDigits = 0,
            DisplayValue = modelData.ApparentEnergyResettableConsumption.Value,
        };

        EnergyMeterValue activePowerLoadsideConsumptionValue = new EnergyMeterValue()
        {
            DisplayName = StringsViewModel.Feature_EnergyMeter_ActivePowerLoadsideConsumption,
            DisplayUnit = modelData.GetActivePowerLoadsideUnit(),
            DisplayNumberOfDecimalDigits = 0,
            DisplayValue = modelData.ActivePowerLoadsideConsumption.Value,
        };

        EnergyMeterValue activeEnergyLoadsideConsumptionValue = new EnergyMeterValue()
        {
            DisplayName = StringsViewModel.Feature_EnergyMeter_ActiveEnergyLoadsideConsumption,
            DisplayUnit = modelData.GetActiveEnergyLoadsideUnit(),
            DisplayNumberOfDecimalDigits = 0,
            DisplayValue = modelData.ActiveEnergyLoadsideConsumption.Value,
        };

        EnergyMeterValue activeEnergyLoadsideResettableConsumptionValue = new EnergyMeterValue()
        {
            DisplayName = StringsViewModel.Feature_EnergyMeter_ActiveEnergyLoadsideResettableConsumption,
            DisplayUnit = modelData.GetActiveEnergyLoadsideResettableUnit(),
            DisplayNumberOfDecimalDigits = 0,
            DisplayValue = modelData.ActiveEnergyLoadsideResettableConsumption.Value,
        };

        // Apparent power is created last but is added third in this group, right after the two
        // apparent energy entries.
        EnergyMeterValue aparentPowerConsumptionValue = new EnergyMeterValue()
        {
            DisplayName = StringsViewModel.Feature_EnergyMeter_ApparentPowerConsumption,
            DisplayUnit = modelData.GetApparentPowerUnit(),
            DisplayNumberOfDecimalDigits = 0,
            DisplayValue = modelData.ApparentPowerConsumption.Value,
        };

        // Final order: apparent energy, apparent resettable, apparent power, then loadside active
        // energy, loadside resettable and loadside power.
        energyMeterValues.Add(apparentEnergyConsumptionValue);
        energyMeterValues.Add(apparentEnergyResettableConsumptionValue);
        energyMeterValues.Add(aparentPowerConsumptionValue);
        energyMeterValues.Add(activeEnergyLoadsideConsumptionValue);
        energyMeterValues.Add(activeEnergyLoadsideResettableConsumptionValue);
        // Loadside active power is created before the loadside energy entries but is added after
        // them, so it ends the list.
        energyMeterValues.Add(activePowerLoadsideConsumptionValue);

        return energyMeterValues;
    }
}
