using Utility;

/// <summary>
/// The sensor resistances an outdoor luminaire's module temperature protection can select, as the
/// device stores them.
/// </summary>
internal enum MTPOutdoorResistanceOption
{
    Off,
    PresenceDetector_480,
    ModelProtectionExtended_528
}

/// <summary>
/// The values of the outdoor module temperature protection: the columns the script keeps them in
/// (as the data handler reads them) and their limits.
/// </summary>
internal static class DynamicMtpApp
{
    internal const string HighTempPercReg = "HighTempPercentage";
    internal const string DimStartReg = "TempStartDim";
    internal const string DimStopReg = "TempStopDim";
    internal const string ResistanceReg = "SelectedResistance";

    internal const int MinHighTempPerc = DefaultValues.RdimLevelMin_1;
    internal const int MaxHighTempPerc = DefaultValues.RdimLevelMax;
    internal const int MinDimStart = DefaultValues.TemperatureStart;
    internal const int MaxDimStart = DefaultValues.TemperatureExtendedStop;
    internal const int MinDimStop = DefaultValues.TemperatureStart;
    internal const int MaxDimStop = DefaultValues.TemperatureExtendedStop;
    internal const int MinResistance = (int)MTPOutdoorResistanceOption.Off;
    internal const int MaxResistance = (int)FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeDefaults.ActiLumeGeneralDaliZentevikDefaults_1_0.SelectableResistanceOptions.LightTemperatureTableEnabled;
}

/// <summary>
/// The step a dim level percentage is stored in: a half percent.
/// </summary>
internal static class GeneralLANRALIN
{
    internal const double OWP_PWM_fraction_step = 0.5;
}

/// <summary>
/// Messages of the outdoor module temperature protection.
/// </summary>
internal static class AppConst
{
    internal const string ModelDataMismatch = "The model data does not belong to the outdoor module temperature protection.";
}
