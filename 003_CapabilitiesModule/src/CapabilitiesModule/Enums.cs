using System;
using Utility.Types;

/// <summary>
/// Lists the driver parameters that a capability set can describe. Zero is kept as Unknown, so a
/// default or unset value never matches a real parameter.
/// </summary>
internal enum ConfigParameter
{
    Unknown = 0,
    ZtvCurveSelection,
    ZentevikTraceability,
    CisDynadim,
    CisDali,
    CisOneToTenVolt,
    CisTouchAndDim,
    CisLineSwitch,
    CisAmpDim,
    CisLumistep,
    CisCodedMains,
    MinimumDimLevel,
    MinimumAstValue,
    MaximumAstValue,
    BiMinDimLevel,
    BiMaxDimLevel,
    TriLine1MinDimLevel,
    TriLine1MaxDimLevel,
    TriLine2MinDimLevel,
    TriLine2MaxDimLevel,
    DynadimFadeTime,
    DynadimOverride,
    DynadimTimeBasedBit1,
    DynadimTimeBasedBit2,
    LineSwitchFadeOnOffDelayTime,
    OneToTenVoltHasEnabled,
    DynadimMaxNumerOfScenes,
    OneToTenVoltCurvedSelectable,
    OneToEightVoltLinearSelectable,
    OneToNineVoltLinearSelectable,
    OneToEightVoltLogSelectable,
    StepDimmingHasEnabled,
    OneTo10VoltDimToOff,
    OneToNineVoltReversedLinearSelectable,
    ZeroToFiveVoltReversedLinearSelectable,
    CodedMainsOverride,
    CodedMainsFastFadeTime,
    SrPsuCurrentSelect,
    SrPsuAutoDisable,
    SrPsuHeartBeat,
    SrPsuLastGasp,
    NrOfDmxPersonalities,
    MinLumen,
    MaxLumen,
    StepSize,
    CctMode,
    CctStepSize,
    CctPhysicalMin,
    CctPhysicalMax,
    CctTotalList,
    /// <summary>
    /// The CCT list values are numbered 1 to 10, and CctTotalList gives how many of them apply.
    /// </summary>
    CctListValue1,
    CctListValue2,
    CctListValue3,
    CctListValue4,
    CctListValue5,
    CctListValue6,
    CctListValue7,
    CctListValue8,
    CctListValue9,
    CctListValue10,
    ResetToFactoryDefaults,
    FactoryLogging,
    StoreSubmbToNvramViaCommandEntry,
    SystemOemReadoutProtection,
    SystemOemWriteProtection,
    FeatureSelling,
    OwpPerFeatureSupported,
    EmergencyAllowDimmingAvailable,
    EmergencyHasEnabled,
    AutoResetEnergyConsumed,
    StoreSubmbToNvramViaSpecificCommandMemorybank,
    FirmwareUpdateUsingUuFile,
    ResetToFactoryDefaultsViaCommand,
    MinimumNominalCurrent,
    MaximumNominalCurrent,
    MaximumLedVoltage,
    DimStartDimStopMtpDelta,
    ShutdownTemperatureMtpConfigurable,
    HasLedLightEngines,
    ResistorPointsFixed,
    Ntc1Selectable,
    Ntc2Selectable,
    Ntc3Selectable,
    Ntc4Selectable,
    Ntc5Selectable,
    LanralinEnablingMode,
    ShowNtcOnLedSetWarningOnLanralinTab,
    ShowLanralinWarningOnNtcOnLedSetTab,
    MinimumLedSetResistorValue,
    MaximumLedSetResistorValue,
    DriverTemperatureGuardHideEnable,
    DriverTemperatureLimitHideLampOff,
    TemperatureMaxStart,
    TemperatureMaxEnd,
    TemperatureMaxShutDown,
    SrLoadSpecificationMaxPowerLimit,
    SelfContainedEmergencyBatteryType,
    SelfContainedEmergencyBatteryTypeConfigurable,
    LptTestIdMask,
    MultiChannelMaxNumberOfChannels,
    MultiChannelLanralinMinCurrentSum,
    MultiChannelLanralinMaxCurrentSum,
    /// <summary>
    /// Minimum and maximum currents for each channel come in pairs, for channels 1 to 6.
    /// MultiChannelMaxNumberOfChannels limits how many of these pairs are used.
    /// </summary>
    MultiChannelLanralinMinCurrentChannel1,
    MultiChannelLanralinMaxCurrentChannel1,
    MultiChannelLanralinMinCurrentChannel2,
    MultiChannelLanralinMaxCurrentChannel2,
    MultiChannelLanralinMinCurrentChannel3,
    MultiChannelLanralinMaxCurrentChannel3,
    MultiChannelLanralinMinCurrentChannel4,
    MultiChannelLanralinMaxCurrentChannel4,
    MultiChannelLanralinMinCurrentChannel5,
    MultiChannelLanralinMaxCurrentChannel5,
    MultiChannelLanralinMinCurrentChannel6,
    MultiChannelLanralinMaxCurrentChannel6,
    LanralinPwmNumberOfPoints,
    /// <summary>
    /// LANRALIN PWM points come as current and pulse-width pairs, up to four of them.
    /// LanralinPwmNumberOfPoints gives how many of the pairs are used.
    /// </summary>
    LanralinPwmCurrentPoint1,
    LanralinPwmPulseWidthPoint1,
    LanralinPwmCurrentPoint2,
    LanralinPwmPulseWidthPoint2,
    LanralinPwmCurrentPoint3,
    LanralinPwmPulseWidthPoint3,
    LanralinPwmCurrentPoint4,
    LanralinPwmPulseWidthPoint4
}

/// <summary>
/// These are bit flags, so fixture kinds combine. All equals 15, the OR of Led, Hid, Fluo and
/// Control. A new kind would need a new power of two and an updated All.
/// </summary>
[Flags]
internal enum FixtureFeatures
{
    None = 0, Led = 1, Hid = 2, Fluo = 4, Control = 8, All = 15
}

/// <summary>
/// These are bit flags, so protocols combine. All equals 15, covering Dali, Zigbee, DMX and Nfc.
/// </summary>
[Flags]
internal enum ProtocolKinds
{
    None = 0, Dali = 1, Zigbee = 2, DMX = 4, Nfc = 8, All = 15
}

namespace CapabilitiesModule
{
    /// <summary>
    /// OwpOnly sits beside the full Default capabilities.
    /// </summary>
    public enum CapabilitiesMode
    {
        Default = 0, OwpOnly
    }

    /// <summary>
    /// Zero is kept as Unknown, so an unset sub-capability is never taken for a real feature.
    /// </summary>
    public enum SubCapability
    {
        Unknown = 0,
        AloMin,
        DiagnosticsLedSubset1,
        DiagnosticsLedSubset2,
        DiagnosticsLedSubset3,
        DiagnosticsLedSubset4,
        OemWriteProtection,
        EcoGeneralSettings,
        EcoApplicationSettings,
        EcoFieldTaskTuning,
        EcoFccSettings,
        DwellTime,
        ComBox,
        ComBoxReadOnly,
        PowerBox,
        InterfaceSelection,
        SrPowerSupply,
        DriverAddressing,
        LSI,
        CodedLightInjector,
        CodedLightInjectorPwm,
        Dynadim,
        LumiStep,
        CLO,
        CloLite,
        LineSwitch,
        CorridorMode,
        AmpDim,
        OneToTenV,
        ActiLumeGeneral,
        ActiLumeModesGeneral,
        ActiLumeModesGroup,
        ActiLumeModeBasedLinking,
        ActiLumeGroupBasedLinking,
        ActiLumeScenes,
        TouchAndDim,
        EndOfLifeIndication,
        AdjustableStartupTime,
        MinDimLevel,
        CodedLight,
        ActiLumeWirelessGeneral,
        ActiLumeWirelessModes,
        ActiLumeWirelessModesGroup,
        ActiLumeWirelessScenes,
        LumenLevel,
        Cct,
        LanralinPwm,
        EnergyMeter,
        LightSourceOperatingHours,
        ResetModulesValuesCommand,
        SoftwareUpdate,
        ALO,
        Emergency,
        LampSelection,
        LampBurnIn,
        QuickLampStart,
        MTP,
        LANRALIN,
        ActiveCooling,
        DiagnosticsLed,
        MTPLite,
        OemTraceability,
        Dali102,
        NtcOnLedSet,
        PBU2070,
        PBU2071,
        CodedMains,
        DriverTemperatureProtection,
        DLODLS,
        OSGLB,
        StepDimming,
        SrRelaySwitchConfiguration,
        SrLoadSpecification,
        SrZtvOutputConfiguration,
        CodedMainsStandaloneReceiverControlOutput,
        LanralinMultiChannel,
        CloMultiChannel,
        CctMultiChannel,
        DaliPowerSupply,
        MotorControl,
        DiagnosticsMotorController,
        SelfContainedEmergencyConfiguration,
        SelfContainedEmergencyDiagnostics,
        Dali202,
        Lpt,
        WirelessOccupancySharing
    }

    /// <summary>
    /// None means access is not protected; the other two values set which kind of password applies.
    /// </summary>
    public enum AccessMechanism
    {
        None = 0, SimplePassword, ExtendedPassword
    }
}
