/// <summary>
/// Adds nothing to EnergyMeterValueBuilder; the digit modifiers inherit through it.
/// </summary>
internal class EnergyMeterValueBuilderBase : EnergyMeterValueBuilder
{
}
