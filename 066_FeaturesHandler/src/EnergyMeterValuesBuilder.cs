/*
 * Abstract base that turns energy meter view-model data into a list of meter values.
 */
using System.Collections.Generic;
using FeaturesHandler.ViewModel;
using Utility;

internal abstract class EnergyMeterValuesBuilder
{
    internal abstract List<EnergyMeterValue> BuildMeterValues(EnergyMeterViewModelData modelData);
}
