/*
 * Gathers the feature types of the program behind one static entry point, where each static
 * property builds a new feature object on demand. Two private tables, built once when the class is
 * first touched, back the lookup methods. The _readableNames table maps feature ids and setting
 * names to display strings, and GetDisplayName reads it directly. The _features list holds one
 * instance per listed feature, and the id lookups scan it in order for a matching FeatureId. Both
 * tables are filled by static field initializers that run in textual order before any member is
 * used, so a bad entry in either one breaks every member of the class.
 */
using System.Collections.Generic;
using System.Linq;

namespace Utility
{
    /// <summary>
    /// Keeps no state beyond its two private readonly tables. The members below only read those
    /// tables, and the properties store nothing.
    /// </summary>
    public static class FeatureSet
    {
        /// <summary>
        /// Every property in this class builds a new object on each read and caches nothing, so two
        /// reads give two distinct references. Compare features by FeatureId rather than by
        /// reference. Changes made to one returned object are not seen through the next read, nor
        /// by the instance held in _features.
        /// </summary>
        public static ActiLumeFeatures ActiLume
        {
            get { return new ActiLumeFeatures(); }
        }

        public static ActiLumeGeneralFeatures ActiLumeGeneral
        {
            get { return new ActiLumeGeneralFeatures(); }
        }

        public static ActiLumeModeFeatures ActiLumeMode
        {
            get { return new ActiLumeModeFeatures(); }
        }

        public static ActiLumeSceneFeatures ActiLumeScene
        {
            get { return new ActiLumeSceneFeatures(); }
        }

        public static ActiLumeWirelessGeneralFeatures ActiLumeWirelessGeneral
        {
            get { return new ActiLumeWirelessGeneralFeatures(); }
        }

        public static ActiLumeWirelessModeFeatures ActiLumeWirelessMode
        {
            get { return new ActiLumeWirelessModeFeatures(); }
        }

        public static ActiLumeWiredGeneralFeatures ActiLumeWiredGeneral
        {
            get { return new ActiLumeWiredGeneralFeatures(); }
        }

        public static ActiLumeWiredSceneFeatures ActiLumeWiredScene
        {
            get { return new ActiLumeWiredSceneFeatures(); }
        }

        public static ActiLumeWiredModeFeatures ActiLumeWiredMode
        {
            get { return new ActiLumeWiredModeFeatures(); }
        }

        public static ActiveCoolingFeatures ActiveCooling
        {
            get { return new ActiveCoolingFeatures(); }
        }

        public static AdjustableLightOutputFeatures Alo
        {
            get { return new AdjustableLightOutputFeatures(); }
        }

        public static AdjustableLightOutputMinFeatures AloMin
        {
            get { return new AdjustableLightOutputMinFeatures(); }
        }

        public static AmpDimFeatures AmpDim
        {
            get { return new AmpDimFeatures(); }
        }

        public static AmpDimLedFeatures AmpDimLed
        {
            get { return new AmpDimLedFeatures(); }
        }

        /// <summary>
        /// The PwmCtrl, PwmPulseWidth and PwmPeriod setting names are read through this property
        /// when _readableNames is built, so each of those reads constructs another instance during
        /// type initialisation.
        /// </summary>
        public static LanralinFeatures Lanralin
        {
            get { return new LanralinFeatures(); }
        }

        public static LanralinMultiChannelFeatures LanralinMultiChannel
        {
            get { return new LanralinMultiChannelFeatures(); }
        }

        public static BurnInFeatures BurnIn
        {
            get { return new BurnInFeatures(); }
        }

        public static CctFeatures Cct
        {
            get { return new CctFeatures(); }
        }

        public static CctMultiChannelFeatures CctMultiChannel
        {
            get { return new CctMultiChannelFeatures(); }
        }

        public static CloFeatures Clo
        {
            get { return new CloFeatures(); }
        }

        public static CloHidFeatures CloHid
        {
            get { return new CloHidFeatures(); }
        }

        public static CloLiteFeatures CloLite
        {
            get { return new CloLiteFeatures(); }
        }

        public static CloMultiChannelFeatures CloMultiChannel
        {
            get { return new CloMultiChannelFeatures(); }
        }

        public static CodedLightFeatures CodedLight
        {
            get { return new CodedLightFeatures(); }
        }

        public static CodedLightInjectorFeatures CodedLightInjector
        {
            get { return new CodedLightInjectorFeatures(); }
        }

        /// <summary>
        /// Besides the FeatureIdValue entry, this property supplies seventeen setting names to
        /// _readableNames: duty-cycle values, calibrated current, reference voltage, configuration
        /// CRC, ten offsets from 10 to 100 percent, two offset-range CRCs and the offsets list.
        /// Each of those reads creates an instance, and each string must be non-null and distinct
        /// from every other key.
        /// </summary>
        public static CodedLightPwmFeatures CodedLightPwm
        {
            get { return new CodedLightPwmFeatures(); }
        }

        public static CodedLightRandomizeFeatures CodedLightRandomize
        {
            get { return new CodedLightRandomizeFeatures(); }
        }

        public static CodedMainsFeatures CodedMains
        {
            get { return new CodedMainsFeatures(); }
        }

        public static CodedMainsReceiverFeatures CodedMainsReceiver
        {
            get { return new CodedMainsReceiverFeatures(); }
        }

        public static ComBoxFeatures ComBox
        {
            get { return new ComBoxFeatures(); }
        }

        public static ComBoxReadOnlyFeatures ComBoxReadOnly
        {
            get { return new ComBoxReadOnlyFeatures(); }
        }

        public static ControlsInterfaceSelectionFeatures ControlsInterfaceSelection
        {
            get { return new ControlsInterfaceSelectionFeatures(); }
        }

        public static CorridorModeFeatures CorridorMode
        {
            get { return new CorridorModeFeatures(); }
        }

        /// <summary>
        /// Twenty-six setting names are read through this property into _readableNames. Ten are for
        /// levels, fade rate and extended fade, short address, operating mode and gear groups, and
        /// sixteen run from Scene0 to Scene15.
        /// </summary>
        public static Dali102Features Dali102
        {
            get { return new Dali102Features(); }
        }

        /// <summary>
        /// Seven emergency-related setting names come from here into _readableNames: emergency
        /// level, prolong time, the two test intervals, the test timeout, lamp emergency time and
        /// lamp total operation time.
        /// </summary>
        public static Dali202Features Dali202
        {
            get { return new Dali202Features(); }
        }

        public static DaliPowerSupplyFeatures DaliPowerSupply
        {
            get { return new DaliPowerSupplyFeatures(); }
        }

        public static DeviceInfoFeatures DeviceInfo
        {
            get { return new DeviceInfoFeatures(); }
        }

        public static DiagnosticsEmergency DiagnosticsEmergency
        {
            get { return new DiagnosticsEmergency(); }
        }

        /// <summary>
        /// In _readableNames this feature is keyed by the FeatureId read from an instance through
        /// this property, not by a FeatureIdValue constant. So that key is whatever the instance
        /// reports at type initialisation.
        /// </summary>
        public static DiagnosticsFeatures Diagnostics
        {
            get { return new DiagnosticsFeatures(); }
        }

        public static DiagnosticsLed DiagnosticsLed
        {
            get { return new DiagnosticsLed(); }
        }

        public static DiagnosticsLedSubset1 DiagnosticsLedSubset1
        {
            get { return new DiagnosticsLedSubset1(); }
        }

        public static DiagnosticsLedSubset2 DiagnosticsLedSubset2
        {
            get { return new DiagnosticsLedSubset2(); }
        }

        public static DiagnosticsLedSubset3 DiagnosticsLedSubset3
        {
            get { return new DiagnosticsLedSubset3(); }
        }

        public static DiagnosticsLedSubset4 DiagnosticsLedSubset4
        {
            get { return new DiagnosticsLedSubset4(); }
        }

        public static DiagnosticsMotorController DiagnosticsMotorController
        {
            get { return new DiagnosticsMotorController(); }
        }

        public static DloDlsFeatures DloDls
        {
            get { return new DloDlsFeatures(); }
        }

        public static DynadimLedFeatures DynadimLed
        {
            get { return new DynadimLedFeatures(); }
        }

        public static DynadimFeatures Dynadim
        {
            get { return new DynadimFeatures(); }
        }

        public static DriverAddressing DriverAddressing
        {
            get { return new DriverAddressing(); }
        }

        public static DriverTemperatureProtection DriverTemperatureProtection
        {
            get { return new DriverTemperatureProtection(); }
        }

        public static DwellTimeFeatures DwellTime
        {
            get { return new DwellTimeFeatures(); }
        }

        public static CalmeVioFeatures CalmeVio
        {
            get { return new CalmeVioFeatures(); }
        }

        public static EmergencyFeatures Emergency
        {
            get { return new EmergencyFeatures(); }
        }

        public static EndOfLifeIndicationFeatures Eol
        {
            get { return new EndOfLifeIndicationFeatures(); }
        }

        public static EnergyMeterFeatures EnergyMeter
        {
            get { return new EnergyMeterFeatures(); }
        }

        public static FccFeatures Fcc
        {
            get { return new FccFeatures(); }
        }

        public static FieldTaskTuning FieldTaskTuning
        {
            get { return new FieldTaskTuning(); }
        }

        public static FttOsdh FttOsdh
        {
            get { return new FttOsdh(); }
        }

        public static GenericLampSelectionFeatures GenericLampSelection
        {
            get { return new GenericLampSelectionFeatures(); }
        }

        public static GlobalFeatures Global
        {
            get { return new GlobalFeatures(); }
        }

        public static InterfaceSelectionFeatures InterfaceSelection
        {
            get { return new InterfaceSelectionFeatures(); }
        }

        public static LampSelectionFeatures LampSelection
        {
            get { return new LampSelectionFeatures(); }
        }

        /// <summary>
        /// Supplies five names to _readableNames: GroupValues plus one settings name for each of
        /// the red, purple, green and yellow groups. Lcu2071 below follows the same shape with
        /// scenes.
        /// </summary>
        public static Lcu2070Features Lcu2070
        {
            get { return new Lcu2070Features(); }
        }

        public static Lcu2071Features Lcu2071
        {
            get { return new Lcu2071Features(); }
        }

        /// <summary>
        /// Its three level-two names (enabled flag, delay time and value) are registered in
        /// _readableNames through this property.
        /// </summary>
        public static LineSwitchFeatures LineSwitch
        {
            get { return new LineSwitchFeatures(); }
        }

        public static LptFeatures Lpt
        {
            get { return new LptFeatures(); }
        }

        public static LsiFeatures Lsi
        {
            get { return new LsiFeatures(); }
        }

        public static LumenSelectionFeatures LumenSelection
        {
            get { return new LumenSelectionFeatures(); }
        }

        public static LumiStepFeatures LumiStep
        {
            get { return new LumiStepFeatures(); }
        }

        public static MinDimLevelFeatures MinDimLevel
        {
            get { return new MinDimLevelFeatures(); }
        }

        public static MinDimLevelOneToTenVoltFeatures MinDimLevelOneToTenVolt
        {
            get { return new MinDimLevelOneToTenVoltFeatures(); }
        }

        public static MotorControlFeatures MotorControl
        {
            get { return new MotorControlFeatures(); }
        }

        public static MtpIndoorFeatures MtpIndoor
        {
            get { return new MtpIndoorFeatures(); }
        }

        public static MtpOutdoorFeatures MtpOutdoor
        {
            get { return new MtpOutdoorFeatures(); }
        }

        public static MtpLiteFeatures MtpLite
        {
            get { return new MtpLiteFeatures(); }
        }

        public static NtcOnLedSetFeatures NtcOnLedSet
        {
            get { return new NtcOnLedSetFeatures(); }
        }

        public static OccupancyDaylight OccupancyDaylight
        {
            get { return new OccupancyDaylight(); }
        }

        public static OemTraceability OemTraceability
        {
            get { return new OemTraceability(); }
        }

        public static OsGlbFeatures OsGlb
        {
            get { return new OsGlbFeatures(); }
        }

        public static OwpFeatures Owp
        {
            get { return new OwpFeatures(); }
        }

        public static PowerBoxFeatures PowerBox
        {
            get { return new PowerBoxFeatures(); }
        }

        public static QuickLampStartFeatures QuickLampStart
        {
            get { return new QuickLampStartFeatures(); }
        }

        public static RemoteSoftwareUpdateFeature RemoteSoftwareUpdate
        {
            get { return new RemoteSoftwareUpdateFeature(); }
        }

        public static ResetModulesValuesCommandFeature ResetModulesValuesCommand
        {
            get { return new ResetModulesValuesCommandFeature(); }
        }

        public static StartUpFadeTimeFeatures StartUpFadeTime
        {
            get { return new StartUpFadeTimeFeatures(); }
        }

        public static SoftwareUpdateFeature SoftwareUpdate
        {
            get { return new SoftwareUpdateFeature(); }
        }

        public static SrBridgeLoadSpecificationFeatures SrBridgeLoadSpecification
        {
            get { return new SrBridgeLoadSpecificationFeatures(); }
        }

        public static SrBridgeRelaySwitchedOutputFeature SrBridgeRelaySwitchedOutput
        {
            get { return new SrBridgeRelaySwitchedOutputFeature(); }
        }

        public static SrBridgeZtvOutputFeature SrBridgeZtvOutput
        {
            get { return new SrBridgeZtvOutputFeature(); }
        }

        /// <summary>
        /// Four power-supply setting names are read here into _readableNames: current select, auto
        /// disable, heartbeat and last gasp.
        /// </summary>
        public static SrPowerSupplyFeatures SrPowerSupply
        {
            get { return new SrPowerSupplyFeatures(); }
        }

        public static StepDimmingFeature StepDimming
        {
            get { return new StepDimmingFeature(); }
        }

        public static TouchAndDimFeatures TouchAndDim
        {
            get { return new TouchAndDimFeatures(); }
        }

        public static SelfContainedEmergencyFeatures SelfContainedEmergency
        {
            get { return new SelfContainedEmergencyFeatures(); }
        }

        public static WorkingHoursFeatures WorkingHours
        {
            get { return new WorkingHoursFeatures(); }
        }

        /// <summary>
        /// This property and ControlsIndoorProp return product-properties objects rather than
        /// feature objects. Both are also placed in _features, so the id lookups can match and
        /// return their names too.
        /// </summary>
        public static LedIndoorProductProperties LedIndoorProp
        {
            get { return new LedIndoorProductProperties(); }
        }

        public static ControlsProductProperties ControlsIndoorProp
        {
            get { return new ControlsProductProperties(); }
        }

        /// <summary>
        /// Maps each registered name to the string GetDisplayName returns. Every entry uses the
        /// same expression as both key and value, so each display name equals the name itself.
        /// Entries come in two groups: FeatureIdValue constants of feature classes, then setting
        /// names reached through the properties of this class. The collection initializer calls Add
        /// for each pair, so a duplicate or null key throws during class initialisation. The
        /// resulting TypeInitializationException then surfaces on every later use of FeatureSet.
        /// </summary>
        private static readonly Dictionary<string, string> _readableNames = new Dictionary<string, string>
        {
            // ActiLumeFeatures
            {ActiLumeFeatures.FeatureIdValue,ActiLumeFeatures.FeatureIdValue},

            // ActiLumeGeneralFeatures
            {ActiLumeGeneralFeatures.FeatureIdValue,ActiLumeGeneralFeatures.FeatureIdValue},

            // ActiLumeModeFeatures
            {ActiLumeModeFeatures.FeatureIdValue,ActiLumeModeFeatures.FeatureIdValue},

            // ActiLumeSceneFeatures
            {ActiLumeSceneFeatures.FeatureIdValue,ActiLumeSceneFeatures.FeatureIdValue},

            // ActiLumeWiredGeneralFeatures
            {ActiLumeWiredGeneralFeatures.FeatureIdValue,ActiLumeWiredGeneralFeatures.FeatureIdValue},

            // ActiLumeWiredModeFeatures
            {ActiLumeWiredModeFeatures.FeatureIdValue,ActiLumeWiredModeFeatures.FeatureIdValue},

            // ActiLumeWiredSceneFeatures
            {ActiLumeWiredSceneFeatures.FeatureIdValue,ActiLumeWiredSceneFeatures.FeatureIdValue},

            // ActiLumeWirelessGeneralFeatures
            {ActiLumeWirelessGeneralFeatures.FeatureIdValue,ActiLumeWirelessGeneralFeatures.FeatureIdValue},

            // ActiLumeWirelessModeFeatures
            {ActiLumeWirelessModeFeatures.FeatureIdValue,ActiLumeWirelessModeFeatures.FeatureIdValue},

            // ActiveCoolingFeatures
            {ActiveCoolingFeatures.FeatureIdValue,ActiveCoolingFeatures.FeatureIdValue},

            // AdjustableLightOutputFeatures
            {AdjustableLightOutputFeatures.FeatureIdValue,AdjustableLightOutputFeatures.FeatureIdValue},

            // AdjustableLightOutputMinFeatures
            {AdjustableLightOutputMinFeatures.FeatureIdValue,AdjustableLightOutputMinFeatures.FeatureIdValue},

            // AmpDimFeatures
            {AmpDimFeatures.FeatureIdValue,AmpDimFeatures.FeatureIdValue},

            // AmpDimLedFeatures
            {AmpDimLedFeatures.FeatureIdValue,AmpDimLedFeatures.FeatureIdValue},

            // LanralinFeatures
            {LanralinFeatures.FeatureIdValue,LanralinFeatures.FeatureIdValue},

            // LanralinMultiChannelFeatures
            {LanralinMultiChannelFeatures.FeatureIdValue,LanralinMultiChannelFeatures.FeatureIdValue},

            // BurnInFeatures
            {BurnInFeatures.FeatureIdValue,BurnInFeatures.FeatureIdValue},

            // CctFeatures
            {CctFeatures.FeatureIdValue,CctFeatures.FeatureIdValue},

            // CctMultiChannelFeatures
            {CctMultiChannelFeatures.FeatureIdValue,CctMultiChannelFeatures.FeatureIdValue},

            // CloFeatures
            {CloFeatures.FeatureIdValue,CloFeatures.FeatureIdValue},

            // CloHidFeatures
            {CloHidFeatures.FeatureIdValue,CloHidFeatures.FeatureIdValue},

            // CloLiteFeatures
            {CloLiteFeatures.FeatureIdValue,CloLiteFeatures.FeatureIdValue},

            // CloMultiChannelFeatures
            {CloMultiChannelFeatures.FeatureIdValue,CloMultiChannelFeatures.FeatureIdValue},

            // CodedLightFeatures
            {CodedLightFeatures.FeatureIdValue,CodedLightFeatures.FeatureIdValue},

            // CodedLightPwmFeatures
            {CodedLightPwmFeatures.FeatureIdValue,CodedLightPwmFeatures.FeatureIdValue},
            {CodedLightPwm.PwmDutyCycleValues,CodedLightPwm.PwmDutyCycleValues},
            {CodedLightPwm.CalibratedLedCurrent,CodedLightPwm.CalibratedLedCurrent},
            {CodedLightPwm.ReferenceVoltage,CodedLightPwm.ReferenceVoltage},
            {CodedLightPwm.ConfigurationCrc,CodedLightPwm.ConfigurationCrc},
            {CodedLightPwm.PwmOffsets10Percent,CodedLightPwm.PwmOffsets10Percent},
            {CodedLightPwm.PwmOffsets20Percent,CodedLightPwm.PwmOffsets20Percent},
            {CodedLightPwm.PwmOffsets30Percent,CodedLightPwm.PwmOffsets30Percent},
            {CodedLightPwm.PwmOffsets40Percent,CodedLightPwm.PwmOffsets40Percent},
            {CodedLightPwm.PwmOffsets50Percent,CodedLightPwm.PwmOffsets50Percent},
            {CodedLightPwm.PwmOffsets60Percent,CodedLightPwm.PwmOffsets60Percent},
            {CodedLightPwm.PwmOffsets70Percent,CodedLightPwm.PwmOffsets70Percent},
            {CodedLightPwm.PwmOffsets80Percent,CodedLightPwm.PwmOffsets80Percent},
            {CodedLightPwm.PwmOffsets90Percent,CodedLightPwm.PwmOffsets90Percent},
            {CodedLightPwm.PwmOffsets100Percent,CodedLightPwm.PwmOffsets100Percent},
            {CodedLightPwm.Offset10To50Crc,CodedLightPwm.Offset10To50Crc},
            {CodedLightPwm.Offset60To100Crc,CodedLightPwm.Offset60To100Crc},
            {CodedLightPwm.PwmOffsetsValues,CodedLightPwm.PwmOffsetsValues},

            // OemTraceability
            {OemTraceability.OemGtin,OemTraceability.OemGtin},
            {OemTraceability.OemIdentificationNumber,OemTraceability.OemIdentificationNumber},
            {OemTraceability.FormatIdentifier,OemTraceability.FormatIdentifier},
            {OemTraceability.AdditionalInfo,OemTraceability.AdditionalInfo},
            {OemTraceability.UseDeviceUid,OemTraceability.UseDeviceUid},

            // Dali102
            {Dali102.PowerOnLevel,Dali102.PowerOnLevel},
            {Dali102.SystemFailureLevel,Dali102.SystemFailureLevel},
            {Dali102.MinLevel,Dali102.MinLevel},
            {Dali102.MaxLevel,Dali102.MaxLevel},
            {Dali102.FadeRate,Dali102.FadeRate},
            {Dali102.ExtendedFadeTimeBase,Dali102.ExtendedFadeTimeBase},
            {Dali102.ExtendedFadeTimeMultiplier,Dali102.ExtendedFadeTimeMultiplier},
            {Dali102.ShortAddress,Dali102.ShortAddress},
            {Dali102.OperatingMode,Dali102.OperatingMode},
            {Dali102.GearGroups,Dali102.GearGroups},
            {Dali102.Scene0,Dali102.Scene0},
            {Dali102.Scene1,Dali102.Scene1},
            {Dali102.Scene2,Dali102.Scene2},
            {Dali102.Scene3,Dali102.Scene3},
            {Dali102.Scene4,Dali102.Scene4},
            {Dali102.Scene5,Dali102.Scene5},
            {Dali102.Scene6,Dali102.Scene6},
            {Dali102.Scene7,Dali102.Scene7},
            {Dali102.Scene8,Dali102.Scene8},
            {Dali102.Scene9,Dali102.Scene9},
            {Dali102.Scene10,Dali102.Scene10},
            {Dali102.Scene11,Dali102.Scene11},
            {Dali102.Scene12,Dali102.Scene12},
            {Dali102.Scene13,Dali102.Scene13},
            {Dali102.Scene14,Dali102.Scene14},
            {Dali102.Scene15,Dali102.Scene15},

            // Dali202
            {Dali202.EmergencyLevel,Dali202.EmergencyLevel},
            {Dali202.ProlongTime,Dali202.ProlongTime},
            {Dali202.FunctionTestInterval,Dali202.FunctionTestInterval},
            {Dali202.DurationTestInterval,Dali202.DurationTestInterval},
            {Dali202.TestExecutionTimeout,Dali202.TestExecutionTimeout},
            {Dali202.LampEmergencyTime,Dali202.LampEmergencyTime},
            {Dali202.LampTotalOperationTime,Dali202.LampTotalOperationTime},

            //  LCU2070
            {Lcu2070.GroupValues,Lcu2070.GroupValues},
            {Lcu2070.RedGroupSettings,Lcu2070.RedGroupSettings},
            {Lcu2070.PurpleGroupSettings,Lcu2070.PurpleGroupSettings},
            {Lcu2070.GreenGroupSettings,Lcu2070.GreenGroupSettings},
            {Lcu2070.YellowGroupSettings,Lcu2070.YellowGroupSettings},

            //  LCU2071
            {Lcu2071.SceneValues,Lcu2071.SceneValues},
            {Lcu2071.RedSceneSettings,Lcu2071.RedSceneSettings},
            {Lcu2071.PurpleSceneSettings,Lcu2071.PurpleSceneSettings},
            {Lcu2071.GreenSceneSettings,Lcu2071.GreenSceneSettings},
            {Lcu2071.YellowSceneSettings,Lcu2071.YellowSceneSettings},

            // DriverTemperatureProtection
            {DriverTemperatureProtection.StartDim,DriverTemperatureProtection.StartDim},
            {DriverTemperatureProtection.StopDim,DriverTemperatureProtection.StopDim},
            {DriverTemperatureProtection.ShutDown,DriverTemperatureProtection.ShutDown},

            // DloDlsFeatures
            {DloDls.Switching,DloDls.Switching},

            // OsGlb
            {OsGlb.OccupancySharingEnabled,OsGlb.OccupancySharingEnabled},
            {OsGlb.GroupLightBehavior,OsGlb.GroupLightBehavior},

            // SrBridgeZtvOutput
            {SrBridgeZtvOutput.ZtvCurveSelection,SrBridgeZtvOutput.ZtvCurveSelection},
            {SrBridgeZtvOutput.UserSpecifiedCurves,SrBridgeZtvOutput.UserSpecifiedCurves},

            // CodedMainsReceiver
            {CodedMainsReceiver.ControlOutput,CodedMainsReceiver.ControlOutput},

            // SrBridgeRelaySwitchedOutput
            {SrBridgeRelaySwitchedOutput.RelayBehavior, SrBridgeRelaySwitchedOutput.RelayBehavior},

            // DwellTime
            {DwellTime.Active,DwellTime.Active},

            // LineSwitch
            {LineSwitch.LevelTwoEnabled,LineSwitch.LevelTwoEnabled},
            {LineSwitch.LevelTwoDelayTime,LineSwitch.LevelTwoDelayTime},
            {LineSwitch.LevelTwoValue,LineSwitch.LevelTwoValue},

            // Diagnostics Features
            {Diagnostics.FeatureId,Diagnostics.FeatureId},

            // MinDimLevelOneToTenVolt
            {MinDimLevelOneToTenVolt.DimToOffValues,MinDimLevelOneToTenVolt.DimToOffValues},

            // Lanralin
            {Lanralin.PwmCtrl,Lanralin.PwmCtrl},
            {Lanralin.PwmPulseWidth, Lanralin.PwmPulseWidth},
            {Lanralin.PwmPeriod, Lanralin.PwmPeriod},

            // Self-Contained
            {SelfContainedEmergency.EmBatteryCapacity,SelfContainedEmergency.EmBatteryCapacity},
            {SelfContainedEmergency.EmBatteryType,SelfContainedEmergency.EmBatteryType},

            // Driver Addressing
            {DriverAddressing.Personality,DriverAddressing.Personality},

            // Sr Power Supply
            {SrPowerSupply.SrPsuCurrentSelect,SrPowerSupply.SrPsuCurrentSelect},
            {SrPowerSupply.SrPsuAutoDisable,SrPowerSupply.SrPsuAutoDisable},
            {SrPowerSupply.SrPsuHeartBeat,SrPowerSupply.SrPsuHeartBeat},
            {SrPowerSupply.SrPsuLastGasp,SrPowerSupply.SrPsuLastGasp},
        };

        /// <summary>
        /// Holds one instance of each listed feature, created once by calling the properties above
        /// during type initialisation, after _readableNames because static initializers run in
        /// textual order. List order matters: when two features report the same FeatureId, the id
        /// lookups return names from the earlier one. A feature reachable through a property but
        /// not listed here cannot be found by those lookups, which return null for its id.
        /// </summary>
        private static readonly List<IFeatures> _features = new List<IFeatures>
        {
            ActiLume,
            ActiLumeGeneral,
            ActiLumeMode,
            ActiLumeScene,
            ActiLumeWirelessGeneral,
            ActiLumeWirelessMode,
            ActiLumeWiredGeneral,
            ActiLumeWiredScene,
            ActiveCooling,
            Alo,
            AloMin,
            AmpDim,
            AmpDimLed,
            Lanralin,
            LanralinMultiChannel,
            BurnIn,
            Cct,
            CctMultiChannel,
            Clo,
            CloHid,
            CloLite,
            CloMultiChannel,
            CodedLight,
            CodedLightPwm,
            CodedLightInjector,
            CodedLightRandomize,
            ComBox,
            ComBoxReadOnly,
            ControlsInterfaceSelection,
            CorridorMode,
            ControlsIndoorProp,
            CodedMains,
            CodedMainsReceiver,
            Dali102,
            Dali202,
            DaliPowerSupply,
            DeviceInfo,
            Diagnostics,
            DiagnosticsEmergency,
            DiagnosticsLed,
            DiagnosticsLedSubset1,
            DiagnosticsLedSubset2,
            DiagnosticsLedSubset3,
            DiagnosticsLedSubset4,
            DiagnosticsMotorController,
            DloDls,
            DynadimLed,
            Dynadim,
            DriverAddressing,
            DriverTemperatureProtection,
            DwellTime,
            CalmeVio,
            Emergency,
            Eol,
            EnergyMeter,
            Fcc,
            FieldTaskTuning,
            FttOsdh,
            GenericLampSelection,
            InterfaceSelection,
            LampSelection,
            Lcu2070,
            Lcu2071,
            LedIndoorProp,
            LineSwitch,
            Lpt,
            Lsi,
            LumenSelection,
            LumiStep,
            MinDimLevel,
            MinDimLevelOneToTenVolt,
            MotorControl,
            MtpIndoor,
            MtpOutdoor,
            MtpLite,
            NtcOnLedSet,
            OccupancyDaylight,
            OemTraceability,
            OsGlb,
            Owp,
            PowerBox,
            QuickLampStart,
            RemoteSoftwareUpdate,
            ResetModulesValuesCommand,
            StartUpFadeTime,
            SrBridgeLoadSpecification,
            SrBridgeRelaySwitchedOutput,
            SrBridgeZtvOutput,
            SrPowerSupply,
            StepDimming,
            SoftwareUpdate,
            TouchAndDim,
            SelfContainedEmergency,
            WorkingHours
        };

        /// <summary>
        /// Returns the display string for a feature id or setting name registered in
        /// _readableNames. With the table as built, GetDisplayName(Dali102.MinLevel) returns the
        /// very string it was given. Unlike the id lookups below, it never returns null for an
        /// unknown name.
        /// </summary>
        public static string GetDisplayName(string featureName)
        {
            // The dictionary indexer throws KeyNotFoundException when the name is not a key, and
            // ArgumentNullException when featureName is null. Matching uses the default ordinal,
            // case-sensitive string comparison.
            return _readableNames[featureName];
        }

        /// <summary>
        /// Finds the first feature in _features whose FeatureId equals featureId and returns its
        /// LongName, or null when none matches. For ActiLumeFeatures, whose LongName is its
        /// FeatureIdValue, passing that id returns the same id.
        /// </summary>
        public static string GetLongNameByFeatureId(string featureId)
        {
            // String == compares ordinally and case-sensitively, so an id that differs only in
            // letter case matches nothing. ToList gathers all matches, so the whole list is
            // scanned on every call. A null featureId matches only features whose FeatureId is
            // null.
            var features = _features.Where(x => x.FeatureId == featureId).ToList();

            // An empty result means the id is unknown. Returning null here also keeps First from
            // throwing InvalidOperationException on an empty list.
            if(!features.Any())
                return null;

            // When ids repeat, First picks the match that comes earliest in _features, so
            // reordering that list can change the name returned.
            return features.First().LongName;
        }

        /// <summary>
        /// Runs the same search as GetLongNameByFeatureId but returns ShortName. It shares that
        /// method's rules: ordinal matching, null when nothing matches, and the earliest list entry
        /// on duplicates.
        /// </summary>
        public static string GetShortNameByFeatureId(string featureId)
        {
            // Scans all of _features and collects every feature whose id equals the argument,
            // compared with case-sensitive string equality.
            var features = _features.Where(x => x.FeatureId == featureId).ToList();

            if(!features.Any())
                return null;

            // Takes ShortName from the first match. For ActiLumeFeatures that is again its
            // FeatureIdValue.
            return features.First().ShortName;
        }
    }

    public partial class ActiLumeFeatures : IFeatures
    {
        /// <summary>
        /// All three IFeatures members here return FeatureIdValue, the same string used as this
        /// feature's key in _readableNames. So its id, long name, short name and display name all
        /// come out identical.
        /// </summary>
        public string FeatureId
        {
            get { return FeatureIdValue; }
        }

        /// <summary>
        /// GetLongNameByFeatureId reads this through the instance held in _features. Because it
        /// equals the id, a long-name lookup for this feature returns the id that was passed in.
        /// </summary>
        public string LongName
        {
            get { return FeatureIdValue; }
        }


        /// <summary>
        /// Read by GetShortNameByFeatureId, so an id match on this feature returns the same text
        /// once more.
        /// </summary>
        public string ShortName
        {
            get { return FeatureIdValue; }
        }

    }
}
