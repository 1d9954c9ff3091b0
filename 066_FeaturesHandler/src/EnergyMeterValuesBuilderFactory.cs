/*
 * Maps a feature version number to a meter value builder, returned through the abstract base type.
 */
using Utility;

internal static class EnergyMeterValuesBuilderFactory
{
    internal static EnergyMeterValuesBuilder CreateBuilder(int featureVersion)
    {
        switch (featureVersion)
        {
            case 1:
                return new EnergyMeterValueBuilder();

            case 2:
                return new EnergyMeterValueBuilderBase();

            case 3:
                return new EnergyMeterFourDigitsModifier();

            case 4:
                return new EnergyMeterZeroDigitsModifier();

            // Version 5 and every unlisted number, such as 0 or 7, fall through to the full
            // builder.
            case 5:
            default:
                return new FullEnergyMeterValuesBuilder();
        }
    }

}
