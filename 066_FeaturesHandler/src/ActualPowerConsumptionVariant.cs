/*
 * Adds no behavior and exposes the actual power consumption reader under its own script id.
 */
using CommLayer;
using Utility;

internal class ActualPowerConsumptionVariant : ActualPowerConsumptionFeature
{
    internal const string ScriptId = nameof(ActualPowerConsumptionVariant);

    public ActualPowerConsumptionVariant(ICommunicationManager commManager) : base(commManager) { }
}
