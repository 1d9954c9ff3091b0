using System.Collections.Generic;
using DeviceLayerInterface.FeatureProperties;

namespace DeviceLayerInterface
{
    /// <summary>
    /// What a device supports and the limits of its features, as read from its capabilities or
    /// from the settings database. A property the device does not report stays null.
    /// </summary>
    public class DeviceProperties : IDeviceProperties,
        IPropertiesAlo,
        IPropertiesCct,
        IPropertiesClo,
        IPropertiesCloMultiChannel,
        IPropertiesDali102,
        IPropertiesDiagnostics,
        IPropertiesDriverAddressing,
        IPropertiesDriverTemperatureProtection,
        IPropertiesDynadimmer,
        IPropertiesEmergency,
        IPropertiesInterfaceSelection,
        IPropertiesLanralin,
        IPropertiesLanralinMultiChannel,
        IPropertiesLanralinPwm,
        IPropertiesLineSwitch,
        IPropertiesLpt,
        IPropertiesLumiStep,
        IPropertiesMinDimLevel,
        IPropertiesMinDimLevel1To10V,
        IPropertiesMtpIndoor,
        IPropertiesNtcOnLedSet,
        IPropertiesSelfContainedEmergency,
        IPropertiesSrBridgeLoadSpecification,
        IPropertiesSrPowerSupply,
        IPropertiesStartFadeUpTime,
        IPropertiesStepDimming
    {
        public bool AccessLevelRequired { get; set; }

        public bool SupportsWriteProtectionError { get; set; }

        public bool IsHidDevice { get; set; }

        public bool IsControlDevice { get; set; }

        public bool IsLedDevice { get; set; }

        public bool IsLegacyOutdoor { get; set; }

        public int? AloValueMin { get; set; }

        public int? AloValueMax { get; set; }

        public CctMode? CctMode { get; set; }

        public int? CctTotalList { get; set; }

        public int? CctValue1 { get; set; }

        public int? CctValue2 { get; set; }

        public int? CctValue3 { get; set; }

        public int? CctValue4 { get; set; }

        public int? CctValue5 { get; set; }

        public int? CctValue6 { get; set; }

        public int? CctValue7 { get; set; }

        public int? CctValue8 { get; set; }

        public int? CctValue9 { get; set; }

        public int? CctValue10 { get; set; }

        public int? BurninHoursClipInterval { get; set; }

        public int? MaxPowerLevel { get; set; }

        public int? MultiChannelMaxNumberOfChannels { get; set; }

        public int? MinimumDimLevel { get; set; }

        public int? NtcBeta { get; set; }

        public int? NtcResistance { get; set; }

        public byte? NrOfDmxPersonalities { get; set; }

        public bool? DtlHideShutdown { get; set; }

        public bool? HideEnable { get; set; }

        public int? MaxShutDown { get; set; }

        public int? MaxStartDim { get; set; }

        public int? MaxStopDim { get; set; }

        public bool? ClipToMinDimLevel { get; set; }

        public int? DynadimMaxNumberOfScenes { get; set; }

        public bool? ShowOverride { get; set; }

        public DynadimTimeBased? ShowTimeBased { get; set; }

        public bool? EmergencyAllowDimmingAvailable { get; set; }

        public bool? EmergencyHasEnabled { get; set; }

        public EmergencyLevelUnit? EmergencyLevelUnit { get; set; }

        public int? EmergencyMax { get; set; }

        public int? EmergencyMin { get; set; }

        public List<string> AvailableInterfaces { get; set; }

        public bool? SupportsAmpDim { get; set; }

        public bool? SupportsLineSwitch { get; set; }

        public bool? SupportsMinDimLevel { get; set; }

        public LanralinDefaultMode? LanralinDefaultMode { get; set; }

        public LanralinEnablingMode? LanralinEnablingMode { get; set; }

        public int? LanralinMaxCurrent { get; set; }

        public int? LanralinMinCurrent { get; set; }

        public bool? ShowNtcOnLedSetWarningOnLanralinTab { get; set; }

        public int? MultiChannelLanralinMinCurrentChannel1 { get; set; }

        public int? MultiChannelLanralinMaxCurrentChannel1 { get; set; }

        public int? MultiChannelLanralinMinCurrentChannel2 { get; set; }

        public int? MultiChannelLanralinMaxCurrentChannel2 { get; set; }

        public int? MultiChannelLanralinMinCurrentChannel3 { get; set; }

        public int? MultiChannelLanralinMaxCurrentChannel3 { get; set; }

        public int? MultiChannelLanralinMinCurrentChannel4 { get; set; }

        public int? MultiChannelLanralinMaxCurrentChannel4 { get; set; }

        public int? MultiChannelLanralinMinCurrentChannel5 { get; set; }

        public int? MultiChannelLanralinMaxCurrentChannel5 { get; set; }

        public int? MultiChannelLanralinMinCurrentChannel6 { get; set; }

        public int? MultiChannelLanralinMaxCurrentChannel6 { get; set; }

        public int? MultiChannelLanralinMinCurrentSum { get; set; }

        public int? MultiChannelLanralinMaxCurrentSum { get; set; }

        public int? LanralinPwmNumberOfPoints { get; set; }

        public int? LanralinPwmCurrentPoint1 { get; set; }

        public int? LanralinPwmPulseWidthPoint1 { get; set; }

        public int? LanralinPwmCurrentPoint2 { get; set; }

        public int? LanralinPwmPulseWidthPoint2 { get; set; }

        public int? LanralinPwmCurrentPoint3 { get; set; }

        public int? LanralinPwmPulseWidthPoint3 { get; set; }

        public int? LanralinPwmCurrentPoint4 { get; set; }

        public int? LanralinPwmPulseWidthPoint4 { get; set; }

        public bool? LineSwitchHasEnabled { get; set; }

        public bool? LineSwitchHasLevelTwo { get; set; }

        public int? LineSwitchNote1HighVoltageMaxValue { get; set; }

        public bool? LineSwitchShowFadeOptions { get; set; }

        public bool? LineSwitchShowNote2 { get; set; }

        public List<byte> LptTestIdMask { get; set; }

        public bool? HasDimToOff { get; set; }

        public bool? MinDimLvl0To5VReversedLinearSelectable { get; set; }

        public bool? MinDimLvl1To10VCurveSelection { get; set; }

        public bool? MinDimLvl1To10VCurvedSelectable { get; set; }

        public bool? MinDimLvl1To10VHasEnabled { get; set; }

        public int? MinDimLvl1To10VMax { get; set; }

        public int? MinDimLvl1To10VMin { get; set; }

        public bool? MinDimLvl1To8VLinearSelectable { get; set; }

        public bool? MinDimLvl1To8VLogSelectable { get; set; }

        public bool? MinDimLvl1To9VLinearSelectable { get; set; }

        public bool? MinDimLvl1To9VReversedLinearSelectable { get; set; }

        public int? DimStartStopDelta { get; set; }

        public bool? HasLedLightEngines { get; set; }

        public bool? MtpEnabled { get; set; }

        public bool? Ntc1Selectable { get; set; }

        public bool? Ntc2Selectable { get; set; }

        public bool? Ntc3Selectable { get; set; }

        public bool? ShutdownTemperatureMtpConfigurable { get; set; }

        public int? LedSetMaxResistorValue { get; set; }

        public int? LedSetMinResistorValue { get; set; }

        public bool? ShowLanralinWarningOnNtcOnLedSetTab { get; set; }

        public int? SelfContainedEmergencyBatteryType { get; set; }

        public bool? SelfContainedEmergencyBatteryTypeConfigurable { get; set; }

        public int? SrbMaxPowerLimit { get; set; }

        public bool? HasSrPsuAutoDisable { get; set; }

        public bool? HasSrPsuCurrentSelect { get; set; }

        public bool? HasSrPsuHeartBeat { get; set; }

        public bool? HasSrPsuLastGasp { get; set; }

        public int? MaximumAstValue { get; set; }

        public int? MinimumAstValue { get; set; }

        public bool? StepDimmingHasEnabled { get; set; }

        public int? BiMinDimLevel { get; set; }

        public int? BiMaxDimLevel { get; set; }

        public int? TriLine1MinDimLevel { get; set; }

        public int? TriLine1MaxDimLevel { get; set; }

        public int? TriLine2MinDimLevel { get; set; }

        public int? TriLine2MaxDimLevel { get; set; }

        public bool? SupportsOemWriteProtection { get; set; }

        public bool? SupportsZentevikTraceability { get; set; }

        public bool? Ntc4Selectable { get; set; }

        public bool? Ntc5Selectable { get; set; }

        public bool? ResetToFactoryDefaultsViaCommand { get; set; }

        public int? MinLumen { get; set; }

        public int? MaxLumen { get; set; }

        public int? StepSize { get; set; }

        public bool? ShowFadeTime { get; set; }

        public bool? SupportsOemReadoutProtection { get; set; }

        public int? CctPhysicalMin { get; set; }

        public int? CctPhysicalMax { get; set; }

        public int? CctStepSize { get; set; }

        public bool? AutoResetEnergyConsumedEnabled { get; set; }

        public bool? FirmwareUpdateUsingUuFileEnabled { get; set; }

        public bool? FactoryLoggingEnabled { get; set; }

        public StoreSubmbToNvram? StoreSubmbToNvram { get; set; }

        public bool? FeatureSelling { get; set; }

        public bool? OwpPerFeatureSupported { get; set; }

        public int? MaxLedVoltage { get; set; }

        public bool? ResetToFactoryDefaultsEnabled { get; set; }
    }
}
