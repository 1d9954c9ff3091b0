using CommLayer;
using Utility;

/// <summary>
/// Adds nothing to ActualPowerConsumptionFeature and only passes the constructor through.
/// </summary>
internal class ActualPowerConsumptionVariant : ActualPowerConsumptionFeature
{
    public ActualPowerConsumptionVariant(ICommunicationManager commManager) : base(commManager) { }
}
