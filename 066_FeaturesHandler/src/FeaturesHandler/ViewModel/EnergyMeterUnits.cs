namespace FeaturesHandler.ViewModel
{
    /// <summary>
    /// The units a device gives its energy values in, by the code it sends.
    /// </summary>
    internal enum EnergyConsumedUnit
    {
        eWh,
        eVAh,
        eVArh,
        eWh_MWh,
        eVAh_MVAh,
        eVArh_MVArh
    }

    /// <summary>
    /// The units a device gives its power values in, by the code it sends.
    /// </summary>
    internal enum PowerConsumedUnit
    {
        ePowerW,
        ePowerVA,
        ePowerVAr,
        ePowerW_kW,
        ePowerVA_kVA,
        ePowerVAr_kVAr
    }
}
