/*
 * Turns a table of raw configuration bytes, keyed by ConfigParameter, into typed values on a
 * DeviceProperties object. ApplyDeviceProperties is the entry point and calls one small decoder
 * per property. Each decoder fetches bytes through a ParseBoolProperty overload, returns null when
 * the parameter is absent, and otherwise checks the byte count and converts the bytes to a bool,
 * an int, a byte or an enum value. Two decoders combine a pair of parameters into one result by
 * joining their bytes in argument order. Most decoders throw ArgumentException on a wrong byte
 * count, so one malformed entry leaves earlier assignments in place and skips every later one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using Utility;

namespace CapabilitiesModule
{
    /// <summary>
    /// Holds no state: data comes in through arguments, and results go out through the
    /// DeviceProperties instance passed in and, for the LPT mask, through a list owned by the
    /// caller's dictionary.
    /// </summary>
    internal static class DevicePropertyReader
    { 
        /// <summary>
        /// Every assignment writes a value even when its parameter is missing, because the getters
        /// then return null, so properties absent from the dictionary are overwritten with null
        /// rather than left as they were. LptTestIdMask is the one exception.
        /// </summary>
        internal static void ApplyDeviceProperties(Dictionary<ConfigParameter, List<byte>> propertiesAsBytes,
                                                   DeviceProperties deviceProperties, 
                                                   CapabilitiesMode mode = CapabilitiesMode.Default)
        {
            // In this mode only the OEM write protection flag is decoded. Every other property
            // keeps its previous value, and malformed entries for other parameters cannot throw.
            if (mode == CapabilitiesMode.OemWriteProtection)
            {
                deviceProperties.SupportsOemWriteProtection = GetBoolProperty(propertiesAsBytes, ConfigParameter.SUPPORTS_OEM_WRITE_PROTECTION_P_15);
                return;
            }

            // Assigned only by the ParseBoolProperty call near the end, and used only when that
            // call finds the mask parameter.
            List<byte> lptTestIdMask;

            // The decoders below do not depend on each other. Their order matters only because a
            // throw from one malformed entry stops all the assignments after it.
            deviceProperties.SupportsZentevikTraceability = GetBoolProperty(propertiesAsBytes, ConfigParameter.SUPPORTS_ZENTEVIK_TRACEABILITY_P_00);
            deviceProperties.Ntc1Selectable = GetBoolProperty(propertiesAsBytes, ConfigParameter.NTC1_SELECTABLE_P_52);
            deviceProperties.Ntc2Selectable = GetBoolProperty(propertiesAsBytes, ConfigParameter.NTC2_SELECTABLE_P_53);
            deviceProperties.Ntc3Selectable = GetBoolProperty(propertiesAsBytes, ConfigParameter.NTC3_SELECTABLE_P_6A);
            deviceProperties.Ntc4Selectable = GetBoolProperty(propertiesAsBytes, ConfigParameter.NTC4_SELECTABLE_P_01);
            deviceProperties.Ntc5Selectable = GetBoolProperty(propertiesAsBytes, ConfigParameter.NTC5_SELECTABLE_P_68);
            deviceProperties.HasLedLightEngines = GetBoolProperty(propertiesAsBytes, ConfigParameter.HAS_LED_LIGHT_ENGINES_P_42);
            // Integers are read most significant byte first, so bytes [0x01, 0x2C] give 1 * 256 +
            // 44 = 300.
            deviceProperties.MinimumAstValue = GetIntProperty(propertiesAsBytes, ConfigParameter.MIN_AST_VALUE_P_0B);
            deviceProperties.MaximumAstValue = GetIntProperty(propertiesAsBytes, ConfigParameter.MAX_AST_VALUE_P_0C);
            deviceProperties.MinDimLvl1To10VMin = GetIntProperty(propertiesAsBytes, ConfigParameter.MIN_DIM_LVL_1_TO_10V_MIN_P_0F);
            deviceProperties.MinDimLvl1To10VCurveSelection = GetBoolProperty(propertiesAsBytes, ConfigParameter.MIN_DIM_LVL_1_TO_10V_CURVE_SELECTION_P_05);
            deviceProperties.MinDimLvl1To10VHasEnabled = GetBoolProperty(propertiesAsBytes, ConfigParameter.MIN_DIM_LVL_1_TO_10V_HAS_ENABLED_P_33);
            deviceProperties.MinDimLvl1To10VCurvedSelectable = GetBoolProperty(propertiesAsBytes, ConfigParameter.MIN_DIM_LVL_1_TO_10V_CURVED_SELECTABLE_P_35);
            deviceProperties.MinDimLvl1To8VLinearSelectable = GetBoolProperty(propertiesAsBytes, ConfigParameter.MIN_DIM_LVL_1_TO_8V_LINEAR_SELECTABLE_P_30);
            deviceProperties.MinDimLvl1To8VLogSelectable = GetBoolProperty(propertiesAsBytes, ConfigParameter.MIN_DIM_LVL_1_TO_8V_LOG_SELECTABLE_P_25);
            deviceProperties.MinDimLvl1To9VLinearSelectable = GetBoolProperty(propertiesAsBytes, ConfigParameter.MIN_DIM_LVL_1_TO_9V_LINEAR_SELECTABLE_P_24);
            deviceProperties.MinDimLvl1To9VReversedLinearSelectable = GetBoolProperty(propertiesAsBytes, ConfigParameter.MIN_DIM_LVL_1_TO_9V_REVERSED_LINEAR_SELECTABLE_P_27);
            deviceProperties.MinDimLvl0To5VReversedLinearSelectable = GetBoolProperty(propertiesAsBytes, ConfigParameter.MIN_DIM_LVL_0_TO_5V_REVERSED_LINEAR_SELECTABLE_P_26);
            deviceProperties.BiMinDimLevel = GetIntProperty(propertiesAsBytes, ConfigParameter.BI_MIN_DIM_LEVEL_P_2F);
            deviceProperties.BiMaxDimLevel = GetIntProperty(propertiesAsBytes, ConfigParameter.BI_MAX_DIM_LEVEL_P_2C);
            deviceProperties.TriLine1MinDimLevel = GetIntProperty(propertiesAsBytes, ConfigParameter.TRI_LINE_1_MIN_DIM_LEVEL_P_32);
            deviceProperties.TriLine1MaxDimLevel = GetIntProperty(propertiesAsBytes, ConfigParameter.TRI_LINE_1_MAX_DIM_LEVEL_P_34);
            deviceProperties.TriLine2MinDimLevel = GetIntProperty(propertiesAsBytes, ConfigParameter.TRI_LINE_2_MIN_DIM_LEVEL_P_55);
            deviceProperties.TriLine2MaxDimLevel = GetIntProperty(propertiesAsBytes, ConfigParameter.TRI_LINE_2_MAX_DIM_LEVEL_P_21);
            deviceProperties.StepDimmingHasEnabled = GetBoolProperty(propertiesAsBytes, ConfigParameter.STEP_DIMMING_HAS_ENABLED_P_22);
            deviceProperties.MaxStartDim = GetIntProperty(propertiesAsBytes, ConfigParameter.MAX_START_DIM_P_5E);
            deviceProperties.MaxStopDim = GetIntProperty(propertiesAsBytes, ConfigParameter.MAX_STOP_DIM_P_4F);
            deviceProperties.MaxShutDown = GetIntProperty(propertiesAsBytes, ConfigParameter.MAX_SHUT_DOWN_P_50);
            deviceProperties.MaxPowerLevel = GetIntProperty(propertiesAsBytes, ConfigParameter.MAXIMUM_POWER_LEVEL_P_5A);
            deviceProperties.SelfContainedEmergencyBatteryType = GetIntProperty(propertiesAsBytes, ConfigParameter.SELF_CONTAINED_EMERGENCY_BATTERY_TYPE_P_5B);
            deviceProperties.SelfContainedEmergencyBatteryTypeConfigurable = GetBoolProperty(propertiesAsBytes, ConfigParameter.SELF_CONTAINED_EMERGENCY_BATTERY_TYPE_CONFIGURABLE_P_5C);
            deviceProperties.ShutdownTemperatureMtpConfigurable = GetBoolProperty(propertiesAsBytes, ConfigParameter.SHUTDOWN_TEMP_MTP_CONFIGURABLE_P_62);
            deviceProperties.ResetToFactoryDefaultsViaCommand = GetBoolProperty(propertiesAsBytes, ConfigParameter.RESET_TO_FACTORY_DEFAULTS_VIA_COMMAND_P_2D);
            deviceProperties.MinLumen = GetIntProperty(propertiesAsBytes, ConfigParameter.MIN_LUMEN_P_10);
            deviceProperties.MaxLumen = GetIntProperty(propertiesAsBytes, ConfigParameter.MAX_LUMEN_P_11);
            deviceProperties.StepSize = GetIntProperty(propertiesAsBytes, ConfigParameter.STEP_SIZE_P_43);
            // Only the first byte is used here, and the byte count is not checked.
            deviceProperties.NrOfDmxPersonalities = GetDmxPersonalities(propertiesAsBytes, ConfigParameter.DIM_MODULE_PROPERTY_NUMBER_OF_DMX_PERSONALITIES_P_2A);
            deviceProperties.ShowFadeTime = GetBoolProperty(propertiesAsBytes, ConfigParameter.SHOW_FADE_TIME_P_23);
            deviceProperties.HasDimToOff = GetBoolProperty(propertiesAsBytes, ConfigParameter.HAS_DIM_TO_OFF_P_20);
            deviceProperties.HasSrPsuHeartBeat = GetBoolProperty(propertiesAsBytes, ConfigParameter.HAS_SR_PSU_HEART_BEAT_P_1F);
            deviceProperties.DynadimMaxNumberOfScenes = GetIntProperty(propertiesAsBytes, ConfigParameter.DYNADIM_MAX_NUMBER_OF_SCENES_P_1E);
            deviceProperties.ShowOverride = GetBoolProperty(propertiesAsBytes, ConfigParameter.SHOW_OVERRIDE_P_1C);
            // Two single-byte parameters are combined into one enum; the mapping is traced in
            // GetDynadimTimeBasedCapabilities.
            deviceProperties.ShowTimeBased = GetDynadimTimeBasedCapabilities(propertiesAsBytes, ConfigParameter.SHOW_TIME_BASED_BIT_1_P_47, ConfigParameter.SHOW_TIME_BASED_BIT_2_P_1A);
            deviceProperties.LineSwitchShowFadeOptions = GetBoolProperty(propertiesAsBytes, ConfigParameter.LINESWITCH_SHOW_FADE_OPTIONS_P_1B);
            deviceProperties.HasSrPsuLastGasp = GetBoolProperty(propertiesAsBytes, ConfigParameter.HAS_SR_PSU_LAST_GASP_P_29);
            deviceProperties.SupportsOemWriteProtection = GetBoolProperty(propertiesAsBytes, ConfigParameter.SUPPORTS_OEM_WRITE_PROTECTION_P_15);
            deviceProperties.SupportsOemReadoutProtection = GetBoolProperty(propertiesAsBytes, ConfigParameter.SUPPORTS_OEM_READOUT_PROTECTION_P_40);
            deviceProperties.CctValue2 = GetIntProperty(propertiesAsBytes, ConfigParameter.CCT_VALUE_2_P_3B); 
            deviceProperties.CctValue3 = GetIntProperty(propertiesAsBytes, ConfigParameter.CCT_VALUE_3_P_3A);
            deviceProperties.CctValue4 = GetIntProperty(propertiesAsBytes, ConfigParameter.CCT_VALUE_4_P_3C);
            deviceProperties.CctValue5 = GetIntProperty(propertiesAsBytes, ConfigParameter.CCT_VALUE_5_P_3D);
            deviceProperties.CctValue6 = GetIntProperty(propertiesAsBytes, ConfigParameter.CCT_VALUE_6_P_41);
            deviceProperties.CctValue7 = GetIntProperty(propertiesAsBytes, ConfigParameter.CCT_VALUE_7_P_44); 
            deviceProperties.CctValue8 = GetIntProperty(propertiesAsBytes, ConfigParameter.CCT_VALUE_8_P_3E);
            deviceProperties.CctValue9 = GetIntProperty(propertiesAsBytes, ConfigParameter.CCT_VALUE_9_P_16);
            deviceProperties.CctTotalList = GetIntProperty(propertiesAsBytes, ConfigParameter.CCT_TOTAL_LIST_P_39);
            // An unrecognised mode byte gives null, the same result as a missing parameter.
            deviceProperties.CctMode = GetCctCapabilities(propertiesAsBytes, ConfigParameter.CCT_MODE_P_2E);
            deviceProperties.CctPhysicalMin = GetIntProperty(propertiesAsBytes, ConfigParameter.CCT_PHYSICAL_MIN_P_17);
            deviceProperties.CctPhysicalMax = GetIntProperty(propertiesAsBytes, ConfigParameter.CCT_PHYSICAL_MAX_P_38);
            deviceProperties.CctStepSize = GetIntProperty(propertiesAsBytes, ConfigParameter.CCT_STEP_SIZE_P_64);
            deviceProperties.CctValue1 = GetIntProperty(propertiesAsBytes, ConfigParameter.CCT_VALUE_1_P_48);
            deviceProperties.CctValue10 = GetIntProperty(propertiesAsBytes, ConfigParameter.CCT_VALUE_10_P_4A);
            deviceProperties.MultiChannelLanralinMaxCurrentSum = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_LANRALIN_MAX_CURRENT_SUM_P_61);
            deviceProperties.MultiChannelLanralinMinCurrentSum = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_LANRALIN_MIN_CURRENT_SUM_P_13);
            deviceProperties.MultiChannelMaxNumberOfChannels = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_MAX_NUMBER_OF_CHANNELS_P_5F);
            deviceProperties.MultiChannelLanralinMaxCurrentChannel1 = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_LANRALIN_MAX_CURRENT_CHANNEL_1_P_63);
            deviceProperties.MultiChannelLanralinMinCurrentChannel1 = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_LANRALIN_MIN_CURRENT_CHANNEL_1_P_60);
            deviceProperties.MultiChannelLanralinMaxCurrentChannel2 = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_LANRALIN_MAX_CURRENT_CHANNEL_2_P_69);
            deviceProperties.MultiChannelLanralinMinCurrentChannel2 = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_LANRALIN_MIN_CURRENT_CHANNEL_2_P_65);
            deviceProperties.MultiChannelLanralinMaxCurrentChannel3 = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_LANRALIN_MAX_CURRENT_CHANNEL_3_P_67);
            deviceProperties.MultiChannelLanralinMinCurrentChannel3 = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_LANRALIN_MIN_CURRENT_CHANNEL_3_P_66);
            deviceProperties.MultiChannelLanralinMaxCurrentChannel4 = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_LANRALIN_MAX_CURRENT_CHANNEL_4_P_91);
            deviceProperties.MultiChannelLanralinMinCurrentChannel4 = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_LANRALIN_MIN_CURRENT_CHANNEL_4_P_92);
            deviceProperties.MultiChannelLanralinMaxCurrentChannel5 = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_LANRALIN_MAX_CURRENT_CHANNEL_5_P_93);
            deviceProperties.MultiChannelLanralinMinCurrentChannel5 = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_LANRALIN_MIN_CURRENT_CHANNEL_5_P_94);
            deviceProperties.MultiChannelLanralinMaxCurrentChannel6 = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_LANRALIN_MAX_CURRENT_CHANNEL_6_P_95);
            deviceProperties.MultiChannelLanralinMinCurrentChannel6 = GetIntProperty(propertiesAsBytes, ConfigParameter.MULTI_CHANNEL_LANRALIN_MIN_CURRENT_CHANNEL_6_P_96);
            deviceProperties.HasSrPsuCurrentSelect = GetBoolProperty(propertiesAsBytes, ConfigParameter.HAS_SR_PSU_CURRENT_SELECT_P_37);
            deviceProperties.HasSrPsuAutoDisable = GetBoolProperty(propertiesAsBytes, ConfigParameter.HAS_SR_PSU_AUTO_DISABLE_P_46);
            deviceProperties.HideEnable = GetBoolProperty(propertiesAsBytes, ConfigParameter.HIDE_ENABLE_P_7B);
            deviceProperties.AutoResetEnergyConsumedEnabled = GetBoolProperty(propertiesAsBytes, ConfigParameter.AUTO_RESET_ENERGY_CONSUMED_ENABLED_P_4C);
            deviceProperties.FirmwareUpdateUsingUuFileEnabled = GetBoolProperty(propertiesAsBytes, ConfigParameter.FIRMWARE_UPDATE_USING_UU_FILE_ENABLED_P_4E);
            deviceProperties.LanralinMinCurrent = GetIntProperty(propertiesAsBytes, ConfigParameter.LANRALIN_MIN_CURRENT_P_57);
            deviceProperties.LanralinMaxCurrent = GetIntProperty(propertiesAsBytes, ConfigParameter.LANRALIN_MAX_CURRENT_P_12);
            // Codes outside 0x00 to 0x02 give null, and a byte count other than one throws.
            deviceProperties.LanralinEnablingMode = GetLanralinEnablingModeCapabilities(propertiesAsBytes, ConfigParameter.LANRALIN_ENABLING_MODE_P_09);
            deviceProperties.DtlHideShutdown = GetBoolProperty(propertiesAsBytes, ConfigParameter.DTL_HIDE_SHUTDOWN_P_58);
            deviceProperties.FactoryLoggingEnabled = GetBoolProperty(propertiesAsBytes, ConfigParameter.FACTORY_LOGGING_ENABLED_P_56);
            // The via-command and specific-command parameters are decoded together;
            // GetStoreSubmbToNvram shows which byte pattern selects which mode.
            deviceProperties.StoreSubmbToNvram = GetStoreSubmbToNvram(propertiesAsBytes, ConfigParameter.SUBMODULE_PROPERTY_STORE_SUB_MODULE_TO_NVRAM_VIA_COMMAND_P_3F, ConfigParameter.SUBMODULE_PROPERTY_STORE_SUB_MODULE_TO_NVRAM_SPECIFIC_COMMAND_P_4D); 
            deviceProperties.FeatureSelling = GetBoolProperty(propertiesAsBytes, ConfigParameter.FEATURE_SELLING_P_18);
            deviceProperties.OwpPerFeatureSupported = GetBoolProperty(propertiesAsBytes, ConfigParameter.OWP_PER_FEATURE_SUPPORTED_45);
            // Reads P_0F, the same parameter as MinDimLvl1To10VMin above, so both properties
            // always receive the same value.
            deviceProperties.MinimumDimLevel = GetIntProperty(propertiesAsBytes, ConfigParameter.MIN_DIM_LVL_1_TO_10V_MIN_P_0F);

            deviceProperties.MaxLedVoltage = GetIntProperty(propertiesAsBytes, ConfigParameter.MAX_LED_VOLTAGE_P_19);
            deviceProperties.ResetToFactoryDefaultsEnabled = GetBoolProperty(propertiesAsBytes, ConfigParameter.RESET_TO_FACTORY_DEFAULTS_ENABLED_P_14);
            deviceProperties.DimStartStopDelta = GetIntProperty(propertiesAsBytes, ConfigParameter.DIM_START_STOP_DELTA_P_28);

            // Each current point and pulse-width point is decoded on its own. Nothing here
            // compares them with LanralinPwmNumberOfPoints or with each other.
            deviceProperties.LanralinPwmCurrentPoint1 = GetIntProperty(propertiesAsBytes, ConfigParameter.LANRALIN_PWM_CURRENT_POINT_1_P_98);
            deviceProperties.LanralinPwmCurrentPoint2 = GetIntProperty(propertiesAsBytes, ConfigParameter.LANRALIN_PWM_CURRENT_POINT_2_P_9A);
            deviceProperties.LanralinPwmCurrentPoint3 = GetIntProperty(propertiesAsBytes, ConfigParameter.LANRALIN_PWM_CURRENT_POINT_3_P_9C);
            deviceProperties.LanralinPwmCurrentPoint4 = GetIntProperty(propertiesAsBytes, ConfigParameter.LANRALIN_PWM_CURRENT_POINT_4_P_9E);
            deviceProperties.LanralinPwmPulseWidthPoint1 = GetIntProperty(propertiesAsBytes, ConfigParameter.LANRALIN_PWM_PULSE_WIDTH_POINT_1_P_99);
            deviceProperties.LanralinPwmPulseWidthPoint2 = GetIntProperty(propertiesAsBytes, ConfigParameter.LANRALIN_PWM_PULSE_WIDTH_POINT_2_P_9B);
            deviceProperties.LanralinPwmPulseWidthPoint3 = GetIntProperty(propertiesAsBytes, ConfigParameter.LANRALIN_PWM_PULSE_WIDTH_POINT_3_P_9D);
            deviceProperties.LanralinPwmPulseWidthPoint4 = GetIntProperty(propertiesAsBytes, ConfigParameter.LANRALIN_PWM_PULSE_WIDTH_POINT_4_P_9F);
            deviceProperties.LanralinPwmNumberOfPoints = GetIntProperty(propertiesAsBytes, ConfigParameter.LANRALIN_PWM_NUMBER_OF_POINTS_P_97);

            deviceProperties.EmergencyAllowDimmingAvailable = GetBoolProperty(propertiesAsBytes, ConfigParameter.EMERGENCY_ALLOW_DIMMING_AVAILABLE_P_49);
            deviceProperties.EmergencyHasEnabled = GetBoolProperty(propertiesAsBytes, ConfigParameter.EMERGENCY_HAS_ENABLED_P_4B);
            deviceProperties.ShowLanralinWarningOnNtcOnLedSetTab = GetBoolProperty(propertiesAsBytes, ConfigParameter.SHOW_LANRALIN_WARNING_ON_NTC_ON_LED_SET_TAB_P_8F);
            deviceProperties.ShowNtcOnLedSetWarningOnLanralinTab = GetBoolProperty(propertiesAsBytes, ConfigParameter.SHOW_NTC_ON_LED_SET_WARNING_ON_LANRALIN_TAB_P_8E);
            deviceProperties.LedSetMinResistorValue = GetIntProperty(propertiesAsBytes, ConfigParameter.LED_SET_MIN_RESISTOR_VALUE_P_59);
            deviceProperties.LedSetMaxResistorValue = GetIntProperty(propertiesAsBytes, ConfigParameter.LED_SET_MAX_RESISTOR_VALUE_P_90);

            // The mask bytes are taken with no length check or numeric conversion. Reverse
            // resolves to List<T>.Reverse, which reorders the very list stored in
            // propertiesAsBytes in place, so the caller's dictionary entry is reversed too: [0x01,
            // 0x02, 0x03] becomes [0x03, 0x02, 0x01] in both places. When the parameter is absent,
            // LptTestIdMask keeps its previous value instead of being set to null.
            if (ParseBoolProperty(propertiesAsBytes, ConfigParameter.LPT_TEST_ID_MASK_P_5D, out lptTestIdMask))
            {
                lptTestIdMask.Reverse();
                deviceProperties.LptTestIdMask = lptTestIdMask;
            }

            // Computed last, so it is written only if every decoder above finished without
            // throwing. Unlike the other properties, it never receives null.
            deviceProperties.AvailableInterfaces = GetAvailableInterfaces(propertiesAsBytes);
        }

        /// <summary>
        /// Adds one entry for each flag that is present and equal to 0x01, in the fixed order of
        /// the checks below. Absent or false flags add nothing, so the result is never null but may
        /// be empty. A flag whose list holds zero or several bytes throws through GetBoolProperty.
        /// </summary>
        private static List<string> GetAvailableInterfaces(Dictionary<ConfigParameter, List<byte>> propertiesAsBytes)
        {
            List<string> availableInterfaces = new List<string>();

            if (GetBoolProperty(propertiesAsBytes, ConfigParameter.DYNADIM_AVAILABLE_P_0E) == true) availableInterfaces.Add(FeatureSet.Dynadim.FeatureId);
            // This flag adds a resource string rather than a FeatureSet id.
            if (GetBoolProperty(propertiesAsBytes, ConfigParameter.SIMPLE_ACCESS_LEVEL_SUPPORTED_P_0A) == true) availableInterfaces.Add(Strings.ResourceText02);
            if (GetBoolProperty(propertiesAsBytes, ConfigParameter.MIN_DIM_LEVEL_1_TO_10V_AVAILABLE_P_07) == true) availableInterfaces.Add(FeatureSet.MinDimLevelOneToTenVolt.FeatureId);
            if (GetBoolProperty(propertiesAsBytes, ConfigParameter.TOUCH_AND_DIM_AVAILABLE_P_1D) == true) availableInterfaces.Add(FeatureSet.TouchAndDim.FeatureId);
            if (GetBoolProperty(propertiesAsBytes, ConfigParameter.LINE_SWITCH_AVAILABLE_P_04) == true) availableInterfaces.Add(FeatureSet.LineSwitch.FeatureId);
            if (GetBoolProperty(propertiesAsBytes, ConfigParameter.AMP_DIM_AVAILABLE_P_06) == true) availableInterfaces.Add(FeatureSet.AmpDim.FeatureId);
            if (GetBoolProperty(propertiesAsBytes, ConfigParameter.LUMI_STEP_AVAILABLE_P_2B) == true) availableInterfaces.Add(FeatureSet.LumiStep.FeatureId);

            // Coded mains is added only when its flag is present and true. An absent flag leaves
            // the list unchanged, the same outcome as an absent flag on the lines above.
            if (GetBoolProperty(propertiesAsBytes, ConfigParameter.CODED_MAINS_AVAILABLE_P_54) != null)
            {
                if (GetBoolProperty(propertiesAsBytes, ConfigParameter.CODED_MAINS_AVAILABLE_P_54) == true) availableInterfaces.Add(FeatureSet.CodedMains.FeatureId);
            }

            return availableInterfaces;
        }

        /// <summary>
        /// Expects exactly one byte: 0x01 maps to Ddim and 0x02 to ConstantCcTdim. The byte 0x00,
        /// any other code, or a missing parameter gives null, and an empty or longer list throws
        /// ArgumentException.
        /// </summary>
        private static CctMode? GetCctCapabilities(Dictionary<ConfigParameter, List<byte>> propertiesAsBytes, ConfigParameter property)
        {
            if (ParseBoolProperty(propertiesAsBytes, property, out List<byte> byteList) == false)
                return null;
            if (byteList.Count != 1) throw new ArgumentException(Strings.ResourceText07);

            byte result = byteList[0];

            switch (result)
            {
                case 0x01:
                    return CctMode.Ddim;
                case 0x02:
                    return CctMode.ConstantCcTdim;
                default:
                    return null;
            }
        }

        /// <summary>
        /// An absent parameter gives null, and exactly one byte is required. Only 0x01 counts as
        /// true, so 0x00, 0x02 and 0xFF all give false.
        /// </summary>
        private static bool? GetBoolProperty(Dictionary<ConfigParameter, List<byte>> propertiesAsBytes, ConfigParameter property)
        {
            if (ParseBoolProperty(propertiesAsBytes, property, out List<byte> byteList) == false)
                return null;
            if (byteList.Count != 1) throw new ArgumentException(Strings.ResourceText07);

            return byteList[0] == 0x01;
        }

        /// <summary>
        /// Joins the two parameters into one list, via-command bytes first and specific-command
        /// bytes second, skipping any that are absent. Unlike the other decoders it never throws on
        /// an odd count: three or more bytes give null.
        /// </summary>
        private static StoreSubmbToNvram? GetStoreSubmbToNvram(Dictionary<ConfigParameter, List<byte>> propertiesAsBytes, ConfigParameter storeToNvramViaCommandEntry, ConfigParameter storeToNvramSpecificCommand)
        {
            if (ParseBoolProperty(propertiesAsBytes, new List<ConfigParameter>() { storeToNvramViaCommandEntry, storeToNvramSpecificCommand }, out List<byte> byteList) == false)
                return null;

            // With one byte per parameter, the count shows whether one parameter or both were
            // present.
            switch (byteList.Count)
            {
                case 1:
                    // The ContainsKey test on the fixed via-command parameter, not on the
                    // storeToNvramViaCommandEntry argument, decides which entry supplied the
                    // single byte. If it was the via-command entry, 0x01 gives ExplicitCommand and
                    // anything else gives Immediately. If it was the specific-command entry, 0x01
                    // gives SpecificCommand and anything else gives Immediately.
                    if (propertiesAsBytes.ContainsKey(ConfigParameter.SUBMODULE_PROPERTY_STORE_SUB_MODULE_TO_NVRAM_VIA_COMMAND_P_3F)) return byteList[0] == 0x01 ? StoreSubmbToNvram.ExplicitCommand : StoreSubmbToNvram.Immediately;
                    return byteList[0] == 0x01 ? StoreSubmbToNvram.SpecificCommand : StoreSubmbToNvram.Immediately;
                // Here byteList[0] is the via-command byte and byteList[1] the specific-command
                // byte. A specific byte of 0x01 wins, so [0x00, 0x01] and [0x01, 0x01] both give
                // SpecificCommand. [0x01, 0x00] gives ExplicitCommand, while [0x01, 0x02] and
                // [0x00, 0x00] give Immediately.
                case 2:
                    if (byteList[1] == 0x01) return StoreSubmbToNvram.SpecificCommand;
                    if (byteList[0] == 0x01) return byteList[1] == 0x00 ? StoreSubmbToNvram.ExplicitCommand : StoreSubmbToNvram.Immediately;
                    return StoreSubmbToNvram.Immediately;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Decodes a single-byte mode code. A missing parameter gives null, and an empty or longer
        /// list throws ArgumentException before the switch is reached.
        /// </summary>
        private static LanralinEnablingMode? GetLanralinEnablingModeCapabilities(Dictionary<ConfigParameter, List<byte>> propertiesAsBytes, ConfigParameter property)
        {
            if (ParseBoolProperty(propertiesAsBytes, property, out List<byte> byteList) == false)
                return null;
            if (byteList.Count != 1) throw new ArgumentException(Strings.ResourceText07);

            var result = byteList[0];
            switch (result)
            {
                case 0x00: //Lanralin Always On
                    return LanralinEnablingMode.LanralinAlwaysOn;
                case 0x01: //Lanralin enable by Ntc
                    return LanralinEnablingMode.LanralinEnableByNtc;
                case 0x02: //Lanralin enable by reference
                    return LanralinEnablingMode.LanralinEnableByReference;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Joins bit 1's bytes, then bit 2's, and requires exactly two bytes in total. If only one
        /// of the two parameters is present, the single byte throws ArgumentException. If both are
        /// absent, the result is null.
        /// </summary>
        private static DynadimTimeBased? GetDynadimTimeBasedCapabilities(Dictionary<ConfigParameter, List<byte>> propertiesAsBytes, ConfigParameter timeBasedBit1, ConfigParameter timeBasedBit2)
        {
            if (ParseBoolProperty(propertiesAsBytes, new List<ConfigParameter>() { timeBasedBit1, timeBasedBit2 }, out List<byte> byteList) == false)
                return null;
            if (byteList.Count != 2) throw new ArgumentException(Strings.ResourceText09);

            // Bit 1 counts as 1 and bit 2 as 2: [1, 0] gives 1 (SwitchingPer24H), [0, 1] gives 2
            // (TwoStagesPer24H), [0, 0] gives 0 (None), and [1, 1] gives 3, which falls to null.
            // The bytes are added as numbers rather than tested as bits, so [2, 0] also gives 2.
            var timeBasedResult = byteList[0] + byteList[1] * 2;
            switch (timeBasedResult)
            {
                case 0:
                    return DynadimTimeBased.None;
                case 1:
                    return DynadimTimeBased.SwitchingPer24H;
                case 2:
                    return DynadimTimeBased.TwoStagesPer24H;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Accepts one to four bytes, most significant first. An empty list or more than four bytes
        /// throws ArgumentException, and a missing parameter gives null.
        /// </summary>
        private static int? GetIntProperty(Dictionary<ConfigParameter, List<byte>> propertiesAsBytes, ConfigParameter property)
        {
            if (ParseBoolProperty(propertiesAsBytes, property, out List<byte> byteList) == false)
                return null;
            if (byteList.Count < 1 || byteList.Count > 4) throw new ArgumentException(Strings.ResourceText06);

            int result = 0;

            foreach (var value in byteList)
            {
                // Each step shifts the running value up one byte and adds the next: [0x00, 0x01,
                // 0x00] gives 0, then 1, then 256.
                result = (result << 8) + value;
            }

            return result;
        }

        /// <summary>
        /// Returns only the first byte and ignores any others. An entry that is present but empty
        /// makes First throw InvalidOperationException.
        /// </summary>
        private static byte? GetDmxPersonalities(Dictionary<ConfigParameter, List<byte>> propertiesAsBytes, ConfigParameter property)
        {
            if (ParseBoolProperty(propertiesAsBytes, property, out List<byte> byteList) == false)
                return null;

            return byteList.First();
        }

        /// <summary>
        /// Every single-parameter decoder looks up its bytes here. When the key exists, this
        /// returns true along with the dictionary's own list instance, which is why the Reverse
        /// call above changes the caller's data; otherwise it returns false and null. A present
        /// entry is reported as found even when its list is empty, and the decoders' count checks
        /// then decide what happens.
        /// </summary>
        private static bool ParseBoolProperty(Dictionary<ConfigParameter, List<byte>> propertiesAsBytes, ConfigParameter property, out List<byte> byteList)
        {
            if (propertiesAsBytes.ContainsKey(property))
            {
                byteList = propertiesAsBytes[property];
                return true;
            }

            byteList = null;

            return false;
        }

        /// <summary>
        /// Joins the bytes of each present parameter, in the order given, into a new list and skips
        /// absent ones. It reports false only when the joined list is empty, so parameters present
        /// with empty lists count as missing. Because the result does not record which key supplied
        /// which byte, callers infer that from the count and position.
        /// </summary>
        private static bool ParseBoolProperty(Dictionary<ConfigParameter, List<byte>> propertiesAsBytes, IEnumerable<ConfigParameter> properties, out List<byte> byteList)
        {
            List<byte> result = properties.Where(propertiesAsBytes.ContainsKey).SelectMany(property => propertiesAsBytes[property]).ToList();
            byteList = result;

            if (result.Count > 0)
                return true;

            byteList = null;
            return false;
        }
    }
}
