/*
 * Copies a device's feature parameters, held as text in nested dictionaries, onto a shared
 * DeviceProperties object. PopulateDeviceFeatures takes a table keyed by feature id, where each
 * value maps parameter names to strings, and runs one private populator per feature in a fixed
 * order. PopulateDeviceProperties does the same for a flat table of general parameters. The
 * feature populators below do nothing when their feature id is absent, and otherwise parse only
 * the keys that are present, so a property whose key is missing keeps whatever value it already
 * had. Some properties are written by more than one populator, so the call order decides which
 * value survives. A value that fails to parse throws and stops the remaining populators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using DevLayer;
using Utility;

internal static partial class DeviceFeatureLoader
{
    // properties in alo feature
    private const string ALO_MIN = "Min";
    /// <summary>
    /// Several features reuse the key strings "Min" and "Max". They do not collide because each
    /// populator looks its keys up inside only one parameter table.
    /// </summary>
    private const string ALO_MAX = "Max";

    // properties in lanralin feature
    private const string LANRALIN_MIN = "Min";
    private const string LANRALIN_MAX = "Max";
    /// <summary>
    /// EnablingMode and DefaultMode are parsed with Enum.Parse, so the value must be an exact,
    /// case-sensitive member name or a number. Numeric strings are accepted even when no member has
    /// that value, and any other text throws ArgumentException.
    /// </summary>
    private const string LANRALIN_ENABLING_MODE = "EnablingMode";
    private const string LANRALIN_DEFAULT_MODE = "DefaultMode";

    // properties in clo feature
    private const string CLO_CLIP_INTERVAL = "BurningHoursClipInterval";
    private const string CLO_MAX_POWER_LEVEL = "MaxPowerLevel";

    // properties in dynadimmer feature
    private const string DYNADIMMER_CLIP_TO_MIN_DIM_LEVEL = "ClipToMinDimLevel";
    /// <summary>
    /// The dynadimmer keys are shared by PopulateDynadim and PopulateDynadimLed, which write the
    /// same DeviceProperties members. Of this group, only ClipToMinDimLevel is read by
    /// PopulateDynadim alone.
    /// </summary>
    private const string DYNADIMMER_SHOW_TIME_BASED = "ShowTimeBased";
    private const string DYNADIMMER_SHOW_OVERRIDE = "ShowOverride";
    private const string DYNADIMMER_SHOW_FADETIME = "ShowFadeTime";
    /// <summary>
    /// MaxNumberOfScenes is parsed as an int. ShowTimeBased is parsed as a DynadimTimeBased member,
    /// and the remaining Show and Clip keys are read with Convert.ToBoolean.
    /// </summary>
    private const string DYNADIMMER_MAX_NUMBER_OF_SCENES = "MaxNumberOfScenes";

    // properties in min 1- 10V feature
    private const string MIN_DIM_LEVEL_1_TO_10_V_MIN = "Min";
    /// <summary>
    /// The "Min" and "Max" keys of this group are also the strings that PopulateStartUpFadeTime
    /// looks up, but it reads them from its own table.
    /// </summary>
    private const string MIN_DIM_LEVEL_1_TO_10_V_MAX = "Max";
    private const string MIN_DIM_LEVEL_1_TO_10_V_HAS_ENABLED = "HasEnabled";
    /// <summary>
    /// The rest of this group are booleans parsed with bool.Parse. It accepts "true" or "false" in
    /// any case, with surrounding whitespace, and throws FormatException on anything else.
    /// </summary>
    private const string MIN_DIM_LEVEL_1_TO_10_V_CURVE_SELECTION = "HasCurveSelection";
    private const string MIN_DIM_LEVEL_1_TO_10_V_CURVED_SELECTABLE = "OneToTenVoltCurvedSelectable";
    private const string MIN_DIM_LEVEL_1_TO_8_V_LINEAR_SELECTABLE = "OneToEightVoltLinearSelectable";
    private const string MIN_DIM_LEVEL_1_TO_8_V_LOG_SELECTABLE = "OneToEightVoltLogSelectable";
    private const string MIN_DIM_LEVEL_1_TO_9_V_LINEAR_SELECTABLE = "OneToNineVoltLinearSelectable";
    private const string MIN_DIM_LEVEL_1_TO_9_V_REVERSED_LINEAR_SELECTABLE = "OneToNineVoltReversedLinearSelectable";
    private const string MIN_DIM_LEVEL_0_TO_5_V_REVERSED_LINEAR_SELECTABLE = "ZeroToFiveVoltReversedLinearSelectable";
    private const string MIN_DIM_LEVEL_1_TO_10_V_HAS_DIM_TO_OFF = "HasDimToOff";

    // properties in mpt feature
    private const string MTP_HAS_LED_LIGHT_ENGINES = "HasLedLightEngines";
    /// <summary>
    /// Only PopulateMtpIndoor reads these two keys. The outdoor feature never touches them.
    /// </summary>
    private const string MTP_INDOOR_SHUTDOWN_CONFIGURABLE = "ShutdownTemperatureMtpConfigurable";
    private const string MTP_INDOOR_DIM_START_STOP_DELTA = "DimStartStopDelta";

    /// <summary>
    /// AvailableNtcs holds a list that PopulateMtpIndoor splits on Comma. Each of five selectable
    /// flags is then set by testing the pieces against the Ntc1 to Ntc5 members.
    /// </summary>
    private const string MTP_AVAILABLE_NTCS = "AvailableNtcs";
    /// <summary>
    /// MtpEnabled and HasLedLightEngines are read by both MTP populators. When both features are
    /// present, the outdoor value wins because PopulateMtpOutdoor runs later.
    /// </summary>
    private const string MTP_ENABLED = "MtpEnabled";

    // properties in ast feature
    private const string AST_MIN = "Min";
    private const string AST_MAX = "Max";

    // properties in linswitch feature
    private const string LINESWITCH_HAS_ENABLED = "HasEnabled";
    /// <summary>
    /// HasEnabled is the same key string used by the 1-10 V and step dimming features. Each copy is
    /// read from a different table into a different property.
    /// </summary>
    private const string LINESWITCH_SHOW_NOTE_2 = "ShowNote2";
    /// <summary>
    /// Note1HighVoltageMaxValue is the only numeric key in the line switch group. The other four
    /// are booleans.
    /// </summary>
    private const string LINESWITCH_NOTE_1_HIGH_VOLTAGE_MAX_VALUE = "Note1HighVoltageMaxValue";
    private const string LINESWITCH_SHOW_FADE_OPTIONS = "ShowFadeOptions";
    private const string LINESWITCH_HAS_LEVEL_TWO = "HasLevelTwo";

    // properties in emergency feature
    private const string EMERGENCY_ALLOW_DIMMING_AVAILABLE = "AllowDimmingAvailable";
    /// <summary>
    /// Min and Max are parsed as int, AllowDimmingAvailable as bool, and LevelUnit as an
    /// EmergencyLevelUnit member name or number.
    /// </summary>
    private const string EMERGENCY_MIN = "Min";
    private const string EMERGENCY_MAX = "Max";
    private const string EMERGENCY_LEVEL_UNIT = "LevelUnit";

    // properties in StoreSubmbToNvram feature
    private const string STORE_SUBMB_TO_NVRAM = "StoreSubmbToNvram";

    // properties in MinDimLevel feature
    private const string MIN_DIM_LEVEL = "MinDimLevel";

    // properties in DiagnosticsLed feature
    private const string DIAGNOSTICSLED_NTCR = "NtcR";
    /// <summary>
    /// NtcR and NtcBeta are parsed as int, so a decimal text such as "12.5" throws FormatException
    /// instead of being rounded.
    /// </summary>
    private const string DIAGNOSTICSLED_BETA = "NtcBeta";

    // properties in lumen selection feature
    private const string LUMEN_MIN = "MinLumen";
    /// <summary>
    /// MinLumen, MaxLumen and StepSize are read independently. Nothing here checks that the minimum
    /// is below the maximum or that the step fits the range.
    /// </summary>
    private const string LUMEN_MAX = "MaxLumen";
    private const string LUMEN_STEPSIZE = "StepSize";

    // properties in controls interface selection
    private const string AVAILABLE_INTERFACES = "AvailableInterfaces";

    // properties in cct feature
    private const string CCT_MODE = "CctMode";
    /// <summary>
    /// The CCT key strings are spaced phrases. A lookup succeeds only when the table's key matches
    /// the string exactly under that dictionary's comparer.
    /// </summary>
    private const string CCT_TOTAL_LIST = "Total Number of CCT List";
    private const string CCT_LIST_ITEM_1 = "CCT List Item 1 Value";
    private const string CCT_LIST_ITEM_2 = "CCT List Item 2 Value";
    private const string CCT_LIST_ITEM_3 = "CCT List Item 3 Value";
    private const string CCT_LIST_ITEM_4 = "CCT List Item 4 Value";
    private const string CCT_LIST_ITEM_5 = "CCT List Item 5 Value";
    private const string CCT_LIST_ITEM_6 = "CCT List Item 6 Value";
    private const string CCT_LIST_ITEM_7 = "CCT List Item 7 Value";
    private const string CCT_LIST_ITEM_8 = "CCT List Item 8 Value";
    private const string CCT_LIST_ITEM_9 = "CCT List Item 9 Value";
    private const string CCT_LIST_ITEM_10 = "CCT List Item 10 Value";

    // properties in energy meter feature
    private const string ENERGY_METER_AUTO_RESET_ENERGY_CONSUMED_ENABLED = "AutoResetEnergyConsumedEnabled";

    // properties in stepdimminig feature
    private const string STEPDIMMING_BI_DIM_LEVEL_MIN = "BiMin";
    /// <summary>
    /// Step dimming has separate min and max keys for the Bi setting and for TriLine1 and TriLine2.
    /// All six are parsed as int.
    /// </summary>
    private const string STEPDIMMING_BI_DIM_LEVEL_MAX = "BiMax";
    private const string STEPDIMMING_TRILINE1_DIM_LEVEL_MIN = "TriLine1Min";
    private const string STEPDIMMING_TRILINE1_DIM_LEVEL_MAX = "TriLine1Max";
    private const string STEPDIMMING_TRILINE2_DIM_LEVEL_MIN = "TriLine2Min";
    private const string STEPDIMMING_TRILINE2_DIM_LEVEL_MAX = "TriLine2Max";
    private const string STEPDIMMING_HAS_ENABLED = "HasEnabled";

    // properties in NtcOnLedSet feature
    private const string NTC_ON_LED_SET_MIN_RESISTOR = "MinResistor";
    /// <summary>
    /// MinResistor and MaxResistor are parsed as int. The two Show keys are booleans parsed with
    /// bool.Parse.
    /// </summary>
    private const string NTC_ON_LED_SET_MAX_RESISTOR = "MaxResistor";
    private const string NTC_ON_LED_SET_SHOW_LEDSET_WARNING_ON_LANRALIN_TAB = "ShowLedSetWarningOnLanralinTab";
    private const string NTC_ON_LED_SET_SHOW_LANRALIN_WARNING_ON_LEDSET_TAB = "ShowLanralinWarningOnLedSetTab";

    // properties in DriverTemperatureProtection feature
    private const string DTP_HIDE_ENABLED = "HideEnabled";
    /// <summary>
    /// HideEnabled and HideShutdown are booleans. The three Max keys are ints, with no check of
    /// their order against each other.
    /// </summary>
    private const string DTP_HIDE_SHUTDOWN = "HideShutdown";
    private const string DTP_MAX_START_DIM = "MaxStartDim";
    private const string DTP_MAX_STOP_DIM = "MaxStopDim";
    private const string DTP_MAX_SHUTDOWN = "MaxShutdown";

    // properties in SrBridgeLoadSpecification feature
    private const string SRB_MAX_POWER_LIMIT = "MaxPowerLimit";

    // properties in LanralinMultiChannel Feature
    private const string AOCMC_MAX_NUMBER_OF_CHANNELS = "MultiChannelMaxNumberOfChannels";
    /// <summary>
    /// MultiChannelMaxNumberOfChannels is read on its own. The six per-channel min and max pairs
    /// are read regardless of this count, so channels beyond it are still stored.
    /// </summary>
    private const string AOCMC_MIN_SUM_CHANNELS = "MultiChannelLanralinMinCurrentSum";
    private const string AOCMC_MAX_SUM_CHANNELS = "MultiChannelLanralinMaxCurrentSum";
    private const string AOCMC_MIN_CHANNEL1 = "MultiChannelLanralinMinCurrentChannel1";
    private const string AOCMC_MAX_CHANNEL1 = "MultiChannelLanralinMaxCurrentChannel1";
    private const string AOCMC_MIN_CHANNEL2 = "MultiChannelLanralinMinCurrentChannel2";
    private const string AOCMC_MAX_CHANNEL2 = "MultiChannelLanralinMaxCurrentChannel2";
    private const string AOCMC_MIN_CHANNEL3 = "MultiChannelLanralinMinCurrentChannel3";
    private const string AOCMC_MAX_CHANNEL3 = "MultiChannelLanralinMaxCurrentChannel3";
    private const string AOCMC_MIN_CHANNEL4 = "MultiChannelLanralinMinCurrentChannel4";
    private const string AOCMC_MAX_CHANNEL4 = "MultiChannelLanralinMaxCurrentChannel4";
    private const string AOCMC_MIN_CHANNEL5 = "MultiChannelLanralinMinCurrentChannel5";
    private const string AOCMC_MAX_CHANNEL5 = "MultiChannelLanralinMaxCurrentChannel5";
    private const string AOCMC_MIN_CHANNEL6 = "MultiChannelLanralinMinCurrentChannel6";
    private const string AOCMC_MAX_CHANNEL6 = "MultiChannelLanralinMaxCurrentChannel6";

    // properties in LanralinPwm Feature
    private const string AOCPWM_NUMBER_OF_POINTS = "LanralinPwmNumberOfPoints";
    /// <summary>
    /// The PWM keys are a point count followed by four current and pulse-width pairs, each parsed
    /// as int. They are looked up in the Lanralin table.
    /// </summary>
    private const string AOCPWM_CURRENT_POINT1 = "LanralinPwmCurrentPoint1";
    private const string AOCPWM_PULSE_WIDTH_POINT1 = "LanralinPwmPulseWidthPoint1";
    private const string AOCPWM_CURRENT_POINT2 = "LanralinPwmCurrentPoint2";
    private const string AOCPWM_PULSE_WIDTH_POINT2 = "LanralinPwmPulseWidthPoint2";
    private const string AOCPWM_CURRENT_POINT3 = "LanralinPwmCurrentPoint3";
    private const string AOCPWM_PULSE_WIDTH_POINT3 = "LanralinPwmPulseWidthPoint3";
    private const string AOCPWM_CURRENT_POINT4 = "LanralinPwmCurrentPoint4";
    private const string AOCPWM_PULSE_WIDTH_POINT4 = "LanralinPwmPulseWidthPoint4";

    // properties in TrustSightEmergency feature
    private const string TRUSTSIGHT_EMERGENCY_BATTERY_TYPE = "BatteryType";
    /// <summary>
    /// BatteryType is text that is looked up in _batteryTypes. BatteryTypeConfigurable is read with
    /// Convert.ToBoolean.
    /// </summary>
    private const string TRUSTSIGHT_EMERGENCY_BATTERY_TYPE_CONFIGURABLE = "BatteryTypeConfigurable";

    // properties in LuminaireProductionTest feature
    private const string LPT_TEST_ID_MASK = "LuminaireProductionTestTestIdMask";

    // properties in DriverAddressing feature
    private const string NR_OF_DMX_PERSONALITIES = "NrOfDmxPersonalities";

    // properties in SrPowerSupply feature
    private const string HAS_SR_PSU_CURRENT_SELECT = "HasSrPsuCurrentSelect";
    /// <summary>
    /// The four SrPowerSupply keys are booleans parsed with bool.Parse.
    /// </summary>
    private const string HAS_SR_PSU_AUTO_DISABLE = "HasSrPsuAutoDisable";
    private const string HAS_SR_PSU_HEART_BEAT = "HasSrPsuHeartBeat";
    private const string HAS_SR_PSU_LAST_GASP = "HasSrPsuLastGasp";

    /// <summary>
    /// Maps the battery type text stored under BatteryType to the numeric code kept on
    /// DeviceProperties. It is built from three TrustSight name and code pairs with the default
    /// string comparer, so a lookup is exact and case-sensitive.
    /// </summary>
    private static readonly Dictionary<string, int> _batteryTypes = new Dictionary<string, int>()
    {
        { TrustSight.NiCad, TrustSight.CodeNiCad },
        { TrustSight.NiMh, TrustSight.CodeNiMh },
        { TrustSight.LiIon, TrustSight.CodeLiIon }
    };

    /// <summary>
    /// Check for device implementaion available of each features
    /// if availabe then set the available properties and declared them as properties of DeviceProperties class 
    /// else keep it as default value (null or false).
    /// Based on the avaliable features properties in the DeviceProperties class will be bound to the ToolControls GUI elements
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    public static void PopulateDeviceFeatures(Dictionary<string, Dictionary<string, string>> features, DeviceProperties deviceProperties)
    {
        // Where two populators write the same member, the later call wins. For example,
        // PopulateDynadimLed overrides the show settings and scene count from PopulateDynadim, and
        // PopulateMtpOutdoor overrides MtpEnabled and HasLedLightEngines from PopulateMtpIndoor.
        PopulateAloMinMax(features, deviceProperties);
        // PopulateLanralin also reads the LanralinPwm points, because they are stored in the same Lanralin
        // parameter table and not under a feature of their own.
        PopulateLanralin(features, deviceProperties);
        // Multi-channel limits come from their own feature table. They are independent of the
        // single-channel Lanralin Min and Max read just before.
        PopulateLanralinMultiChannel(features, deviceProperties);
        PopulateCct(features, deviceProperties);
        PopulateClipLowOutput(features, deviceProperties);
        // Replaces AvailableInterfaces with a fresh list whenever the key is present, so earlier
        // entries are not kept.
        PopulateShowInterfaces(features, deviceProperties);
        PopulateMinDimLevel(features, deviceProperties);
        PopulateDiagnosticsLed(features, deviceProperties);
        PopulateDriverAddressing(features, deviceProperties);
        PopulateDriverTemperatureProt(features, deviceProperties);
        // Swapping this call with the next one would let the Dynadim values win instead when a
        // device reports both Dynadim features.
        PopulateDynadim(features, deviceProperties);
        PopulateDynadimLed(features, deviceProperties);
        PopulateEmergencyTest(features, deviceProperties);
        PopulateEnergyMeter(features, deviceProperties);
        PopulateLineSwitch(features, deviceProperties);
        PopulateLuminaireProductionTest(features, deviceProperties);
        PopulateLumenSelection(features, deviceProperties);
        PopulateMinDimLevel1To10V(features, deviceProperties);
        // MtpIndoor runs before MtpOutdoor. The outdoor table therefore decides MtpEnabled and
        // HasLedLightEngines whenever it contains those keys.
        PopulateMtpIndoor(features, deviceProperties);
        PopulateMtpOutdoor(features, deviceProperties);
        PopulateNtcOnLedSet(features, deviceProperties);
        // An unknown battery type throws KeyNotFoundException here. Every populator after this one
        // is then skipped, while the earlier ones have already written their values.
        PopulateSelfContainedEmergency(features, deviceProperties);
        PopulateSrBridgeLoadSpecification(features, deviceProperties);
        PopulateSrPowerSupply(features, deviceProperties);
        PopulateStartUpFadeTime(features, deviceProperties);
        PopulateStepDimming(features, deviceProperties);
    }

    /// <summary>
    /// po[ulate general deviceproperties
    /// </summary>
    /// <param name="deviceParameters"></param>
    /// <param name="deviceProperties"></param>
    public static void PopulateDeviceProperties(Dictionary<string, string> deviceParameters, DeviceProperties deviceProperties)
    {
        // Store Submb to NVRAM
        if (deviceParameters.ContainsKey(STORE_SUBMB_TO_NVRAM))
        {
            // Enum.Parse accepts a member name or any numeric string, and the cast keeps even an
            // undefined number. For example, "7" is stored as (StoreSubmbToNvram)7 if no member
            // has that value.
            deviceProperties.StoreSubmbToNvram = (StoreSubmbToNvram)Enum.Parse(typeof(StoreSubmbToNvram), deviceParameters[STORE_SUBMB_TO_NVRAM]);
        }

        // MinimumDimLevel is also written by PopulateMinDimLevel from the Dali102 feature.
        // Whichever of the two methods the caller runs last decides the value.
        if (deviceParameters.ContainsKey(MIN_DIM_LEVEL))
        {
            // int.Parse throws FormatException on non-numeric text and OverflowException outside
            // the int range. Either exception leaves MinimumDimLevel unchanged.
            deviceProperties.MinimumDimLevel = int.Parse(deviceParameters[MIN_DIM_LEVEL]);
        }
    }

    /// <summary>
    /// Populate Alo feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateAloMinMax(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        // Returns without touching AloValueMin or AloValueMax when the device has no Alo feature,
        // so both keep their previous values.
        if (features.ContainsKey(FeatureSet.Alo.FeatureId))
        {
            var aloFeatureParameters =
                features[FeatureSet.Alo.FeatureId];
            // Min and Max are read separately. A table holding only one of them updates only that
            // bound, and nothing checks that Min is at most Max.
            if (aloFeatureParameters.ContainsKey(ALO_MIN)) deviceProperties.AloValueMin = int.Parse(aloFeatureParameters[ALO_MIN]);
            if (aloFeatureParameters.ContainsKey(ALO_MAX)) deviceProperties.AloValueMax = int.Parse(aloFeatureParameters[ALO_MAX]);
        }
    }

    /// <summary>
    /// Populate Lanralin feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateLanralin(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        // When the Lanralin feature is missing, none of the Lanralin members change, and no PWM
        // member changes either.
        if (features.ContainsKey(FeatureSet.Lanralin.FeatureId))
        {
            var lanralinFeatureParameters = features[FeatureSet.Lanralin.FeatureId];
            // int.Parse allows surrounding whitespace and a leading sign, so " 350 " is read as
            // 350. Text such as "350x" or "1,000" throws FormatException.
            if (lanralinFeatureParameters.ContainsKey(LANRALIN_MIN)) deviceProperties.LanralinMinCurrent = int.Parse(lanralinFeatureParameters[LANRALIN_MIN]);
            if (lanralinFeatureParameters.ContainsKey(LANRALIN_MAX)) deviceProperties.LanralinMaxCurrent = int.Parse(lanralinFeatureParameters[LANRALIN_MAX]);
            if (lanralinFeatureParameters.ContainsKey(LANRALIN_ENABLING_MODE))
                deviceProperties.LanralinEnablingMode = (LanralinEnablingMode)
                    Enum.Parse(typeof(LanralinEnablingMode), lanralinFeatureParameters[LANRALIN_ENABLING_MODE]);
            // DefaultMode is parsed like EnablingMode above. The match is case-sensitive, so
            // "auto" and "Auto" are different inputs.
            if (lanralinFeatureParameters.ContainsKey(LANRALIN_DEFAULT_MODE))
                deviceProperties.LanralinDefaultMode = (LanralinDefaultMode)Enum.Parse(typeof(LanralinDefaultMode), lanralinFeatureParameters[LANRALIN_DEFAULT_MODE]);

            // The PWM points are read from the Lanralin table itself. They are only populated when the
            // Lanralin feature is present.
            PopulateLanralinPwm(deviceProperties, lanralinFeatureParameters);        
        }
    }

    /// <summary>
    /// Reads up to four current and pulse-width pairs. Each point is read on its own, so a table
    /// may supply a pair only in part. LanralinPwmNumberOfPoints is not checked against how many points
    /// are actually present.
    /// </summary>
    private static void PopulateLanralinPwm(DeviceProperties deviceProperties,
        Dictionary<string, string> featureParameters)
    {
        // Example: a table with LanralinPwmNumberOfPoints set to 3 but keys only for points 1 and
        // 2 stores 3 as the count and leaves points 3 and 4 at their earlier values.
        if (featureParameters.ContainsKey(AOCPWM_NUMBER_OF_POINTS))
            deviceProperties.LanralinPwmNumberOfPoints = int.Parse(featureParameters[AOCPWM_NUMBER_OF_POINTS]);
        if (featureParameters.ContainsKey(AOCPWM_CURRENT_POINT1))
            deviceProperties.LanralinPwmCurrentPoint1 = int.Parse(featureParameters[AOCPWM_CURRENT_POINT1]);
        if (featureParameters.ContainsKey(AOCPWM_PULSE_WIDTH_POINT1))
            deviceProperties.LanralinPwmPulseWidthPoint1 = int.Parse(featureParameters[AOCPWM_PULSE_WIDTH_POINT1]);
        if (featureParameters.ContainsKey(AOCPWM_CURRENT_POINT2))
            deviceProperties.LanralinPwmCurrentPoint2 = int.Parse(featureParameters[AOCPWM_CURRENT_POINT2]);
        if (featureParameters.ContainsKey(AOCPWM_PULSE_WIDTH_POINT2))
            deviceProperties.LanralinPwmPulseWidthPoint2 = int.Parse(featureParameters[AOCPWM_PULSE_WIDTH_POINT2]);
        if (featureParameters.ContainsKey(AOCPWM_CURRENT_POINT3))
            deviceProperties.LanralinPwmCurrentPoint3 = int.Parse(featureParameters[AOCPWM_CURRENT_POINT3]);
        if (featureParameters.ContainsKey(AOCPWM_PULSE_WIDTH_POINT3))
            deviceProperties.LanralinPwmPulseWidthPoint3 = int.Parse(featureParameters[AOCPWM_PULSE_WIDTH_POINT3]);
        // Point 4 is the last one read. No key for a higher point is ever looked up, whatever the
        // count says.
        if (featureParameters.ContainsKey(AOCPWM_CURRENT_POINT4))
            deviceProperties.LanralinPwmCurrentPoint4 = int.Parse(featureParameters[AOCPWM_CURRENT_POINT4]);
        if (featureParameters.ContainsKey(AOCPWM_PULSE_WIDTH_POINT4))
            deviceProperties.LanralinPwmPulseWidthPoint4 = int.Parse(featureParameters[AOCPWM_PULSE_WIDTH_POINT4]);
    }


    /// <summary>
    /// Populate Cct feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateCct(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        // When the Cct feature is absent, CctMode, CctTotalList and all ten CctValue members keep
        // their previous values.
        if (features.ContainsKey(FeatureSet.Cct.FeatureId))
        {
            var cctFeatureParameters = features[FeatureSet.Cct.FeatureId];

            if (cctFeatureParameters.ContainsKey(CCT_MODE))
            {
                // CctMode accepts a CctMode member name or a number. An unknown name throws
                // ArgumentException and stops the remaining populators.
                deviceProperties.CctMode = (CctMode)Enum.Parse(typeof(CctMode), cctFeatureParameters[CCT_MODE]);
            }

            // CctTotalList is stored as given and does not limit which items are read. A total of
            // 3 with ten item keys present still stores all ten values.
            if (cctFeatureParameters.ContainsKey(CCT_TOTAL_LIST))
            {
                deviceProperties.CctTotalList = int.Parse(cctFeatureParameters[CCT_TOTAL_LIST]);
            }

            // Items are read one at a time. If items 1 and 3 are present without 2, CctValue2
            // keeps its previous value.
            if (cctFeatureParameters.ContainsKey(CCT_LIST_ITEM_1))
            {
                deviceProperties.CctValue1 = int.Parse(cctFeatureParameters[CCT_LIST_ITEM_1]);
            }
            if (cctFeatureParameters.ContainsKey(CCT_LIST_ITEM_2))
            {
                deviceProperties.CctValue2 = int.Parse(cctFeatureParameters[CCT_LIST_ITEM_2]);
            }
            if (cctFeatureParameters.ContainsKey(CCT_LIST_ITEM_3))
            {
                deviceProperties.CctValue3 = int.Parse(cctFeatureParameters[CCT_LIST_ITEM_3]);
            }
            if (cctFeatureParameters.ContainsKey(CCT_LIST_ITEM_4))
            {
                deviceProperties.CctValue4 = int.Parse(cctFeatureParameters[CCT_LIST_ITEM_4]);
            }
            if (cctFeatureParameters.ContainsKey(CCT_LIST_ITEM_5))
            {
                deviceProperties.CctValue5 = int.Parse(cctFeatureParameters[CCT_LIST_ITEM_5]);
            }
            if (cctFeatureParameters.ContainsKey(CCT_LIST_ITEM_6))
            {
                deviceProperties.CctValue6 = int.Parse(cctFeatureParameters[CCT_LIST_ITEM_6]);
            }
            if (cctFeatureParameters.ContainsKey(CCT_LIST_ITEM_7))
            {
                deviceProperties.CctValue7 = int.Parse(cctFeatureParameters[CCT_LIST_ITEM_7]);
            }
            if (cctFeatureParameters.ContainsKey(CCT_LIST_ITEM_8))
            {
                deviceProperties.CctValue8 = int.Parse(cctFeatureParameters[CCT_LIST_ITEM_8]);
            }
            if (cctFeatureParameters.ContainsKey(CCT_LIST_ITEM_9))
            {
                deviceProperties.CctValue9 = int.Parse(cctFeatureParameters[CCT_LIST_ITEM_9]);
            }
            if (cctFeatureParameters.ContainsKey(CCT_LIST_ITEM_10))
            {
                deviceProperties.CctValue10 = int.Parse(cctFeatureParameters[CCT_LIST_ITEM_10]);
            }
        }
    }

    /// <summary>
    /// Populate show Interfaces
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateShowInterfaces(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        // Without the ControlsInterfaceSelection feature or its AvailableInterfaces key, the
        // AvailableInterfaces member is not replaced.
        if (features.ContainsKey(FeatureSet.ControlsInterfaceSelection.FeatureId))
        {
            var availableInterfaceFeatureParameters = features[FeatureSet.ControlsInterfaceSelection.FeatureId];
            if (availableInterfaceFeatureParameters.ContainsKey(AVAILABLE_INTERFACES))
            {
                deviceProperties.AvailableInterfaces = new List<string>();

                // Split keeps empty pieces. Two separators in a row, or an empty value, therefore
                // add an empty string to the list.
                string[] splitted = availableInterfaceFeatureParameters[AVAILABLE_INTERFACES].Split(Comma);

                // Pieces are added in their original order, and duplicates are not removed.
                for (int i = 0; i < splitted.Length; i++)
                {
                    var interfaceID = splitted[i];
                    // prevent blank between "," and interface value
                    deviceProperties.AvailableInterfaces.Add(interfaceID.Trim());
                }
            }
        }
    }

    /// <summary>
    /// Populate Dali102 feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateMinDimLevel(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        // MinimumDimLevel comes from the MinDimLevel key of the Dali102 feature, the same key name
        // PopulateDeviceProperties reads from the general parameters.
        if (features.ContainsKey(FeatureSet.Dali102.FeatureId))
        {
            Dictionary<string, string> free102FeatureParameters =
                features[FeatureSet.Dali102.FeatureId];
            // When the Dali102 feature exists but lacks MinDimLevel, MinimumDimLevel is left
            // unchanged.
            if (free102FeatureParameters.ContainsKey(MIN_DIM_LEVEL))
                deviceProperties.MinimumDimLevel =
                    int.Parse(free102FeatureParameters[MIN_DIM_LEVEL]);
        }
    }

    /// <summary>
    /// Populate DiagnosticsLed feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateDiagnosticsLed(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        if (features.ContainsKey(FeatureSet.DiagnosticsLed.FeatureId))
        {
            var featureParameters = features[FeatureSet.DiagnosticsLed.FeatureId];

            // NtcR fills NtcResistance and NtcBeta fills NtcBeta. Each key is optional and parsed
            // as int.
            if (featureParameters.ContainsKey(DIAGNOSTICSLED_NTCR))
                deviceProperties.NtcResistance = int.Parse(featureParameters[DIAGNOSTICSLED_NTCR]);
            if (featureParameters.ContainsKey(DIAGNOSTICSLED_BETA))
                deviceProperties.NtcBeta = int.Parse(featureParameters[DIAGNOSTICSLED_BETA]);
        }
    }

    /// <summary>
    /// Populate DriverAddressing feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateDriverAddressing(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        if (features.ContainsKey(FeatureSet.DriverAddressing.FeatureId))
        {
            Dictionary<string, string> featureParameters = features[FeatureSet.DriverAddressing.FeatureId];

            // byte.Parse limits NrOfDmxPersonalities to 0 through 255. Text such as "256" or "-1"
            // throws OverflowException.
            if (featureParameters.ContainsKey(NR_OF_DMX_PERSONALITIES))
                deviceProperties.NrOfDmxPersonalities = byte.Parse(featureParameters[NR_OF_DMX_PERSONALITIES]);
        }
    }

    /// <summary>
    /// Populate DriverTemperatureProtection feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateDriverTemperatureProt(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        if (features.ContainsKey(FeatureSet.DriverTemperatureProtection.FeatureId))
        {
            var featureParameters = features[FeatureSet.DriverTemperatureProtection.FeatureId];

            // bool.Parse is used here, so "1" or "yes" throws FormatException. Only "true" or
            // "false" are accepted, in any case.
            if (featureParameters.ContainsKey(DTP_HIDE_ENABLED))
            {
                // The key HideEnabled is stored in HideEnable, and HideShutdown is stored in
                // DtlHideShutdown.
                deviceProperties.HideEnable = bool.Parse(featureParameters[DTP_HIDE_ENABLED]);
            }

            if (featureParameters.ContainsKey(DTP_HIDE_SHUTDOWN))
            {
                deviceProperties.DtlHideShutdown = bool.Parse(featureParameters[DTP_HIDE_SHUTDOWN]);
            }

            // The three Max values are stored as separate ints. Nothing checks that start, stop
            // and shutdown are in any order.
            if (featureParameters.ContainsKey(DTP_MAX_START_DIM))
            {
                deviceProperties.MaxStartDim = int.Parse(featureParameters[DTP_MAX_START_DIM]);
            }

            if (featureParameters.ContainsKey(DTP_MAX_STOP_DIM))
            {
                deviceProperties.MaxStopDim = int.Parse(featureParameters[DTP_MAX_STOP_DIM]);
            }

            if (featureParameters.ContainsKey(DTP_MAX_SHUTDOWN))
            {
                deviceProperties.MaxShutDown = int.Parse(featureParameters[DTP_MAX_SHUTDOWN]);
            }
        }
    }

    /// <summary>
    /// Populate DynaDim feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateDynadim(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        // Sets the same members as PopulateDynadimLed, which runs after this one. A device with
        // both features ends up with the LED table's value for any key that table contains.
        if (features.ContainsKey(FeatureSet.Dynadim.FeatureId))
        {
            var featureParameters = features[FeatureSet.Dynadim.FeatureId];
            if (featureParameters.ContainsKey(DYNADIMMER_SHOW_TIME_BASED))
            {
                deviceProperties.ShowTimeBased =
                    (DynadimTimeBased)Enum.Parse(typeof(DynadimTimeBased), featureParameters[DYNADIMMER_SHOW_TIME_BASED]);
            }

            // Convert.ToBoolean on a string behaves like bool.Parse but returns false for a null
            // value instead of throwing. Text such as "1" still throws FormatException.
            if (featureParameters.ContainsKey(DYNADIMMER_SHOW_OVERRIDE))
            {
                deviceProperties.ShowOverride =
                    Convert.ToBoolean(featureParameters[DYNADIMMER_SHOW_OVERRIDE]);
            }

            if (featureParameters.ContainsKey(DYNADIMMER_SHOW_FADETIME))
            {
                deviceProperties.ShowFadeTime =
                    Convert.ToBoolean(featureParameters[DYNADIMMER_SHOW_FADETIME]);
            }

            if (featureParameters.ContainsKey(DYNADIMMER_MAX_NUMBER_OF_SCENES))
            {
                deviceProperties.DynadimMaxNumberOfScenes =
                    int.Parse(featureParameters[DYNADIMMER_MAX_NUMBER_OF_SCENES]);
            }

            // ClipToMinDimLevel is read only from the Dynadim table, and PopulateDynadimLed never
            // changes it.
            if (featureParameters.ContainsKey(DYNADIMMER_CLIP_TO_MIN_DIM_LEVEL))
            {
                deviceProperties.ClipToMinDimLevel =
                    Convert.ToBoolean(featureParameters[DYNADIMMER_CLIP_TO_MIN_DIM_LEVEL]);
            }
        }
    }

    /// <summary>
    /// Populate DynadimLED feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateDynadimLed(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        // Reads the same keys as PopulateDynadim except ClipToMinDimLevel. Keys missing here leave
        // in place the values PopulateDynadim wrote.
        if (features.ContainsKey(FeatureSet.DynadimLed.FeatureId))
        {
            var featureParameters = features[FeatureSet.DynadimLed.FeatureId];
            if (featureParameters.ContainsKey(DYNADIMMER_SHOW_TIME_BASED))
            {
                deviceProperties.ShowTimeBased =
                    (DynadimTimeBased)Enum.Parse(typeof(DynadimTimeBased), featureParameters[DYNADIMMER_SHOW_TIME_BASED]);
            }

            if (featureParameters.ContainsKey(DYNADIMMER_SHOW_OVERRIDE))
            {
                deviceProperties.ShowOverride =
                    Convert.ToBoolean(featureParameters[DYNADIMMER_SHOW_OVERRIDE]);
            }

            if (featureParameters.ContainsKey(DYNADIMMER_SHOW_FADETIME))
            {
                deviceProperties.ShowFadeTime =
                    Convert.ToBoolean(featureParameters[DYNADIMMER_SHOW_FADETIME]);
            }

            if (featureParameters.ContainsKey(DYNADIMMER_MAX_NUMBER_OF_SCENES))
            {
                deviceProperties.DynadimMaxNumberOfScenes =
                    int.Parse(featureParameters[DYNADIMMER_MAX_NUMBER_OF_SCENES]);
            }
        }
    }

    /// <summary>
    /// Populate Emergency feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateEmergencyTest(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        // Reads the Emergency feature table. Each of its four keys is optional and updates one
        // Emergency member.
        if (features.ContainsKey(FeatureSet.Emergency.FeatureId))
        {
            var emergencyTestFeatureParameters = features[FeatureSet.Emergency.FeatureId];
            // AllowDimmingAvailable uses bool.Parse, while some other features use
            // Convert.ToBoolean. The two differ only on a null value, which bool.Parse rejects
            // with ArgumentNullException.
            if (emergencyTestFeatureParameters.ContainsKey(EMERGENCY_ALLOW_DIMMING_AVAILABLE))
                deviceProperties.EmergencyAllowDimmingAvailable =
                    bool.Parse(emergencyTestFeatureParameters[EMERGENCY_ALLOW_DIMMING_AVAILABLE]);
            if (emergencyTestFeatureParameters.ContainsKey(EMERGENCY_MIN))
                deviceProperties.EmergencyMin = int.Parse(emergencyTestFeatureParameters[EMERGENCY_MIN]);
            if (emergencyTestFeatureParameters.ContainsKey(EMERGENCY_MAX))
                deviceProperties.EmergencyMax = int.Parse(emergencyTestFeatureParameters[EMERGENCY_MAX]);
            // LevelUnit must be an EmergencyLevelUnit member name, matched case-sensitively, or a
            // number. Anything else throws ArgumentException.
            if (emergencyTestFeatureParameters.ContainsKey(EMERGENCY_LEVEL_UNIT))
                deviceProperties.EmergencyLevelUnit =
                    (EmergencyLevelUnit)
                    Enum.Parse(typeof(EmergencyLevelUnit),
                        emergencyTestFeatureParameters[EMERGENCY_LEVEL_UNIT]);
        }
    }

    /// <summary>
    /// Populate energyMeter feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateEnergyMeter(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        if (features.ContainsKey(FeatureSet.EnergyMeter.FeatureId))
        {
            var featureParameters = features[FeatureSet.EnergyMeter.FeatureId];
            // AutoResetEnergyConsumedEnabled is the only key read for the energy meter. A null
            // value yields false through Convert.ToBoolean.
            if (featureParameters.ContainsKey(ENERGY_METER_AUTO_RESET_ENERGY_CONSUMED_ENABLED))
                deviceProperties.AutoResetEnergyConsumedEnabled =
                    Convert.ToBoolean(featureParameters[ENERGY_METER_AUTO_RESET_ENERGY_CONSUMED_ENABLED]);
        }
    }

    /// <summary>
    /// Populate line switch feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateLineSwitch(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        // Each line switch key is optional and updates one LineSwitch member. Absent keys leave
        // their member unchanged.
        if (features.ContainsKey(FeatureSet.LineSwitch.FeatureId))
        {
            var lineSwitchFeatureParameters = features[FeatureSet.LineSwitch.FeatureId];
            if (lineSwitchFeatureParameters.ContainsKey(LINESWITCH_HAS_ENABLED))
                deviceProperties.LineSwitchHasEnabled =
                    bool.Parse(lineSwitchFeatureParameters[LINESWITCH_HAS_ENABLED]);

            if (lineSwitchFeatureParameters.ContainsKey(LINESWITCH_SHOW_NOTE_2))
                deviceProperties.LineSwitchShowNote2 =
                    bool.Parse(lineSwitchFeatureParameters[LINESWITCH_SHOW_NOTE_2]);

            // Note1HighVoltageMaxValue is parsed as int with no range check.
            if (lineSwitchFeatureParameters.ContainsKey(LINESWITCH_NOTE_1_HIGH_VOLTAGE_MAX_VALUE))
                deviceProperties.LineSwitchNote1HighVoltageMaxValue =
                        int.Parse(lineSwitchFeatureParameters[LINESWITCH_NOTE_1_HIGH_VOLTAGE_MAX_VALUE]);

            if (lineSwitchFeatureParameters.ContainsKey(LINESWITCH_SHOW_FADE_OPTIONS))
                deviceProperties.LineSwitchShowFadeOptions =
                    bool.Parse(lineSwitchFeatureParameters[LINESWITCH_SHOW_FADE_OPTIONS]);

            if (lineSwitchFeatureParameters.ContainsKey(LINESWITCH_HAS_LEVEL_TWO))
                deviceProperties.LineSwitchHasLevelTwo =
                    bool.Parse(lineSwitchFeatureParameters[LINESWITCH_HAS_LEVEL_TWO]);
        }
    }

    /// <summary>
    /// Populate lpt feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateLuminaireProductionTest(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        if (features.ContainsKey(FeatureSet.Lpt.FeatureId))
        {
            var featureParameters = features[FeatureSet.Lpt.FeatureId];
            // The mask is parsed as a 32-bit int and split into its four bytes in the machine's
            // byte order. On a little-endian machine, "258" becomes 2, 1, 0, 0 and "-1" becomes
            // 255, 255, 255, 255.
            if (featureParameters.ContainsKey(LPT_TEST_ID_MASK))
                deviceProperties.LptTestIdMask = BitConverter.GetBytes(int.Parse(featureParameters[LPT_TEST_ID_MASK])).ToList();
        }
    }

    /// <summary>
    /// Populate LumenSelection feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateLumenSelection(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        // With no LumenSelection feature, MinLumen, MaxLumen and StepSize keep their previous
        // values.
        if (features.ContainsKey(FeatureSet.LumenSelection.FeatureId))
        {
            var dynadimFeatureParameters = features[FeatureSet.LumenSelection.FeatureId];
            if (dynadimFeatureParameters.ContainsKey(LUMEN_MIN))
                deviceProperties.MinLumen = int.Parse(dynadimFeatureParameters[LUMEN_MIN]);
            if (dynadimFeatureParameters.ContainsKey(LUMEN_MAX))
                deviceProperties.MaxLumen =
                    int.Parse(dynadimFeatureParameters[LUMEN_MAX]);
            // StepSize is stored as given, and it is not compared with MinLumen or MaxLumen.
            if (dynadimFeatureParameters.ContainsKey(LUMEN_STEPSIZE))
                deviceProperties.StepSize = int.Parse(dynadimFeatureParameters[LUMEN_STEPSIZE]);
        }
    }

    /// <summary>
    /// Populate MinDimLevelOneToTenVolt feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateMinDimLevel1To10V(Dictionary<string, Dictionary<string, string>> features,
    DeviceProperties deviceProperties)
    {
        // Reads up to eleven keys: Min and Max as ints and nine booleans. Each key is tested on
        // its own.
        if (features.ContainsKey(FeatureSet.MinDimLevelOneToTenVolt.FeatureId))
        {
            var minDimLevel1To10VFeatureParameters =
                features[FeatureSet.MinDimLevelOneToTenVolt.FeatureId];
            if (minDimLevel1To10VFeatureParameters.ContainsKey(MIN_DIM_LEVEL_1_TO_10_V_MIN))
                deviceProperties.MinDimLvl1To10VMin =
                    int.Parse(minDimLevel1To10VFeatureParameters[MIN_DIM_LEVEL_1_TO_10_V_MIN]);
            if (minDimLevel1To10VFeatureParameters.ContainsKey(MIN_DIM_LEVEL_1_TO_10_V_MAX))
                deviceProperties.MinDimLvl1To10VMax =
                    int.Parse(minDimLevel1To10VFeatureParameters[MIN_DIM_LEVEL_1_TO_10_V_MAX]);
            if (minDimLevel1To10VFeatureParameters.ContainsKey(MIN_DIM_LEVEL_1_TO_10_V_HAS_ENABLED))
                deviceProperties.MinDimLvl1To10VHasEnabled =
                    bool.Parse(minDimLevel1To10VFeatureParameters[MIN_DIM_LEVEL_1_TO_10_V_HAS_ENABLED]);
            if (minDimLevel1To10VFeatureParameters.ContainsKey(MIN_DIM_LEVEL_1_TO_10_V_CURVE_SELECTION))
                deviceProperties.MinDimLvl1To10VCurveSelection =
                    bool.Parse(minDimLevel1To10VFeatureParameters[MIN_DIM_LEVEL_1_TO_10_V_CURVE_SELECTION]);

            // The selectable flags are independent of each other and of HasCurveSelection. Each
            // flag is written only when its own key is present.
            if (minDimLevel1To10VFeatureParameters.ContainsKey(MIN_DIM_LEVEL_1_TO_10_V_CURVED_SELECTABLE))
                deviceProperties.MinDimLvl1To10VCurvedSelectable =
                    bool.Parse(minDimLevel1To10VFeatureParameters[MIN_DIM_LEVEL_1_TO_10_V_CURVED_SELECTABLE]);

            if (minDimLevel1To10VFeatureParameters.ContainsKey(MIN_DIM_LEVEL_1_TO_8_V_LINEAR_SELECTABLE))
                deviceProperties.MinDimLvl1To8VLinearSelectable =
                    bool.Parse(minDimLevel1To10VFeatureParameters[MIN_DIM_LEVEL_1_TO_8_V_LINEAR_SELECTABLE]);

            if (minDimLevel1To10VFeatureParameters.ContainsKey(MIN_DIM_LEVEL_1_TO_8_V_LOG_SELECTABLE))
                deviceProperties.MinDimLvl1To8VLogSelectable =
                    bool.Parse(minDimLevel1To10VFeatureParameters[MIN_DIM_LEVEL_1_TO_8_V_LOG_SELECTABLE]);

            if (minDimLevel1To10VFeatureParameters.ContainsKey(MIN_DIM_LEVEL_1_TO_9_V_LINEAR_SELECTABLE))
                deviceProperties.MinDimLvl1To9VLinearSelectable =
                    bool.Parse(minDimLevel1To10VFeatureParameters[MIN_DIM_LEVEL_1_TO_9_V_LINEAR_SELECTABLE]);

            if (minDimLevel1To10VFeatureParameters.ContainsKey(MIN_DIM_LEVEL_1_TO_9_V_REVERSED_LINEAR_SELECTABLE))
                deviceProperties.MinDimLvl1To9VReversedLinearSelectable =
                    bool.Parse(minDimLevel1To10VFeatureParameters[MIN_DIM_LEVEL_1_TO_9_V_REVERSED_LINEAR_SELECTABLE]);

            if (minDimLevel1To10VFeatureParameters.ContainsKey(MIN_DIM_LEVEL_0_TO_5_V_REVERSED_LINEAR_SELECTABLE))
                deviceProperties.MinDimLvl0To5VReversedLinearSelectable =
                    bool.Parse(minDimLevel1To10VFeatureParameters[MIN_DIM_LEVEL_0_TO_5_V_REVERSED_LINEAR_SELECTABLE]);

            if (minDimLevel1To10VFeatureParameters.ContainsKey(MIN_DIM_LEVEL_1_TO_10_V_HAS_DIM_TO_OFF))
                deviceProperties.HasDimToOff =
                    bool.Parse(minDimLevel1To10VFeatureParameters[MIN_DIM_LEVEL_1_TO_10_V_HAS_DIM_TO_OFF]);
        }
    }

    /// <summary>
    /// Reads the MtpIndoor table. Unlike the other populators, it always writes
    /// ShutdownTemperatureMtpConfigurable and DimStartStopDelta while the feature is present, using
    /// false and 8 when their keys are absent.
    /// </summary>
    private static void PopulateMtpIndoor(Dictionary<string, Dictionary<string, string>> features,
    DeviceProperties deviceProperties)
    {
        if (features.ContainsKey(FeatureSet.MtpIndoor.FeatureId))
        {
            var featureParameters = features[FeatureSet.MtpIndoor.FeatureId];

            // Indoor Shutdown Temperature Configurable
            deviceProperties.ShutdownTemperatureMtpConfigurable =
                featureParameters.ContainsKey(MTP_INDOOR_SHUTDOWN_CONFIGURABLE)
                    ? bool.Parse(featureParameters[MTP_INDOOR_SHUTDOWN_CONFIGURABLE])
                    : false;

            // Example: a table without DimStartStopDelta sets 8, and one holding "5" sets 5. A
            // value left from an earlier device is therefore overwritten whenever the feature
            // exists.
            deviceProperties.DimStartStopDelta =
                featureParameters.ContainsKey(MTP_INDOOR_DIM_START_STOP_DELTA)
                    ? int.Parse(featureParameters[MTP_INDOOR_DIM_START_STOP_DELTA])
                    : 8;

            // Led Light Engines
            if (featureParameters.ContainsKey(MTP_HAS_LED_LIGHT_ENGINES))
            {
                deviceProperties.HasLedLightEngines = bool.Parse(featureParameters[MTP_HAS_LED_LIGHT_ENGINES]);
            }

            // When AvailableNtcs is absent, all five selectable flags keep their previous values
            // rather than being cleared.
            if (featureParameters.ContainsKey(MTP_AVAILABLE_NTCS))
            {
                // Pieces are compared as they are with LINQ Contains, without the Trim used for
                // interfaces, so each piece must equal the Ntc member exactly. Each flag is
                // assigned true or false, so an NTC missing from the list is cleared even if it
                // was set before.
                var splittedAvailableNtcs = featureParameters[MTP_AVAILABLE_NTCS].Split(Comma);

                // NTC2
                deviceProperties.Ntc2Selectable = splittedAvailableNtcs.Contains(Ntc2);
                // NTC3
                deviceProperties.Ntc3Selectable = splittedAvailableNtcs.Contains(Ntc3);
                // NTC4
                deviceProperties.Ntc4Selectable = splittedAvailableNtcs.Contains(Ntc4);
                // NTC1
                deviceProperties.Ntc1Selectable = splittedAvailableNtcs.Contains(Ntc1);
                // NTC5
                deviceProperties.Ntc5Selectable = splittedAvailableNtcs.Contains(Ntc5);
            }

            // MtpEnabled written here may be overwritten by PopulateMtpOutdoor, which runs later.
            if (featureParameters.ContainsKey(MTP_ENABLED))
            {
                deviceProperties.MtpEnabled = bool.Parse(featureParameters[MTP_ENABLED]);
            }
        }
    }

    /// <summary>
    /// Populate MtpOutdoor feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateMtpOutdoor(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        // The outdoor feature reads only HasLedLightEngines and MtpEnabled. The NTC flags,
        // DimStartStopDelta and the shutdown flag stay as the indoor feature or earlier code left
        // them.
        if (features.ContainsKey(FeatureSet.MtpOutdoor.FeatureId))
        {
            var featureParameters = features[FeatureSet.MtpOutdoor.FeatureId];

            // Led Light Engines
            if (featureParameters.ContainsKey(MTP_HAS_LED_LIGHT_ENGINES))
            {
                deviceProperties.HasLedLightEngines = bool.Parse(featureParameters[MTP_HAS_LED_LIGHT_ENGINES]);
            }

            if (featureParameters.ContainsKey(MTP_ENABLED))
            {
                deviceProperties.MtpEnabled = bool.Parse(featureParameters[MTP_ENABLED]);
            }
        }
    }

    /// <summary>
    /// Populate Step Dimming
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateStepDimming(Dictionary<string, Dictionary<string, string>> features,
    DeviceProperties deviceProperties)
    {
        // Each of the six dim level bounds is stored on its own, with no check that a Min is below
        // its Max.
        if (features.ContainsKey(FeatureSet.StepDimming.FeatureId))
        {
            var featureParameters = features[FeatureSet.StepDimming.FeatureId];
            if (featureParameters.ContainsKey(STEPDIMMING_BI_DIM_LEVEL_MIN))
                deviceProperties.BiMinDimLevel = int.Parse(featureParameters[STEPDIMMING_BI_DIM_LEVEL_MIN]);
            if (featureParameters.ContainsKey(STEPDIMMING_BI_DIM_LEVEL_MAX))
                deviceProperties.BiMaxDimLevel = int.Parse(featureParameters[STEPDIMMING_BI_DIM_LEVEL_MAX]);
            if (featureParameters.ContainsKey(STEPDIMMING_TRILINE1_DIM_LEVEL_MIN))
                deviceProperties.TriLine1MinDimLevel = int.Parse(featureParameters[STEPDIMMING_TRILINE1_DIM_LEVEL_MIN]);
            if (featureParameters.ContainsKey(STEPDIMMING_TRILINE1_DIM_LEVEL_MAX))
                deviceProperties.TriLine1MaxDimLevel = int.Parse(featureParameters[STEPDIMMING_TRILINE1_DIM_LEVEL_MAX]);
            if (featureParameters.ContainsKey(STEPDIMMING_TRILINE2_DIM_LEVEL_MIN))
                deviceProperties.TriLine2MinDimLevel = int.Parse(featureParameters[STEPDIMMING_TRILINE2_DIM_LEVEL_MIN]);
            if (featureParameters.ContainsKey(STEPDIMMING_TRILINE2_DIM_LEVEL_MAX))
                deviceProperties.TriLine2MaxDimLevel = int.Parse(featureParameters[STEPDIMMING_TRILINE2_DIM_LEVEL_MAX]);
            // StepDimmingHasEnabled uses bool.Parse, so "1" throws FormatException.
            if (featureParameters.ContainsKey(STEPDIMMING_HAS_ENABLED))
                deviceProperties.StepDimmingHasEnabled = bool.Parse(featureParameters[STEPDIMMING_HAS_ENABLED]);
        }
    }

    /// <summary>
    /// Populate NtcOnLedSet
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateNtcOnLedSet(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        // NtcOnLedSet values are read only when the feature exists. The two resistor bounds are
        // parsed as int, with no check of their order.
        if (features.ContainsKey(FeatureSet.NtcOnLedSet.FeatureId))
        {
            var featureParameters = features[FeatureSet.NtcOnLedSet.FeatureId];
            if (featureParameters.ContainsKey(NTC_ON_LED_SET_MIN_RESISTOR))
                deviceProperties.LedSetMinResistorValue = int.Parse(featureParameters[NTC_ON_LED_SET_MIN_RESISTOR]);
            if (featureParameters.ContainsKey(NTC_ON_LED_SET_MAX_RESISTOR))
                deviceProperties.LedSetMaxResistorValue = int.Parse(featureParameters[NTC_ON_LED_SET_MAX_RESISTOR]);
            // The two warning flags are separate: one is shown on the Lanralin tab, the other on the
            // LED-set tab.
            if (featureParameters.ContainsKey(NTC_ON_LED_SET_SHOW_LEDSET_WARNING_ON_LANRALIN_TAB))
                deviceProperties.ShowNtcOnLedSetWarningOnLanralinTab = bool.Parse(featureParameters[NTC_ON_LED_SET_SHOW_LEDSET_WARNING_ON_LANRALIN_TAB]);
            if (featureParameters.ContainsKey(NTC_ON_LED_SET_SHOW_LANRALIN_WARNING_ON_LEDSET_TAB))
                deviceProperties.ShowLanralinWarningOnNtcOnLedSetTab = bool.Parse(featureParameters[NTC_ON_LED_SET_SHOW_LANRALIN_WARNING_ON_LEDSET_TAB]);
        }
    }

    /// <summary>
    /// Populate SelfContainedEmergency feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateSelfContainedEmergency(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        if (features.ContainsKey(FeatureSet.SelfContainedEmergency.FeatureId))
        {
            var featureParameters = features[FeatureSet.SelfContainedEmergency.FeatureId];

            if (featureParameters.ContainsKey(TRUSTSIGHT_EMERGENCY_BATTERY_TYPE))
            {
                // The text is looked up in _batteryTypes. A name that is unlisted or cased
                // differently throws KeyNotFoundException, and PopulateDeviceFeatures then stops
                // before the populators that follow.
                deviceProperties.SelfContainedEmergencyBatteryType = _batteryTypes[featureParameters[TRUSTSIGHT_EMERGENCY_BATTERY_TYPE]];
            }

            if (featureParameters.ContainsKey(TRUSTSIGHT_EMERGENCY_BATTERY_TYPE_CONFIGURABLE))
            {
                // Convert.ToBoolean returns false for a null value and throws FormatException for
                // text other than true or false.
                deviceProperties.SelfContainedEmergencyBatteryTypeConfigurable = Convert.ToBoolean(featureParameters[TRUSTSIGHT_EMERGENCY_BATTERY_TYPE_CONFIGURABLE]);
            }
        }
    }

    /// <summary>
    /// Populate SrBridgeLoadSpecification feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateSrBridgeLoadSpecification(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        if (features.ContainsKey(FeatureSet.SrBridgeLoadSpecification.FeatureId))
        {
            Dictionary<string, string> featureParameters = features[FeatureSet.SrBridgeLoadSpecification.FeatureId];

            // SrbMaxPowerLimit is the only value read from this feature, and it is parsed as int.
            if (featureParameters.ContainsKey(SRB_MAX_POWER_LIMIT))
                deviceProperties.SrbMaxPowerLimit = int.Parse(featureParameters[SRB_MAX_POWER_LIMIT]);
        }
    }

    /// <summary>
    /// Populate LanralinMultiChannel feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateLanralinMultiChannel(Dictionary<string, Dictionary<string, string>> features,
    DeviceProperties deviceProperties)
    {
        // The channel pairs are read independently, so channel 6 values are stored even when
        // MultiChannelMaxNumberOfChannels is 2.
        if (features.ContainsKey(FeatureSet.LanralinMultiChannel.FeatureId))
        {
            var featureParameters = features[FeatureSet.LanralinMultiChannel.FeatureId];

            if (featureParameters.ContainsKey(AOCMC_MAX_NUMBER_OF_CHANNELS))
                deviceProperties.MultiChannelMaxNumberOfChannels = int.Parse(featureParameters[AOCMC_MAX_NUMBER_OF_CHANNELS]);
            if (featureParameters.ContainsKey(AOCMC_MIN_SUM_CHANNELS))
                deviceProperties.MultiChannelLanralinMinCurrentSum = int.Parse(featureParameters[AOCMC_MIN_SUM_CHANNELS]);
            if (featureParameters.ContainsKey(AOCMC_MAX_SUM_CHANNELS))
                deviceProperties.MultiChannelLanralinMaxCurrentSum = int.Parse(featureParameters[AOCMC_MAX_SUM_CHANNELS]);

            // Each channel's Min and Max are separate keys. A table with only the Max for a
            // channel updates just that member.
            if (featureParameters.ContainsKey(AOCMC_MIN_CHANNEL1))
                deviceProperties.MultiChannelLanralinMinCurrentChannel1 = int.Parse(featureParameters[AOCMC_MIN_CHANNEL1]);
            if (featureParameters.ContainsKey(AOCMC_MAX_CHANNEL1))
                deviceProperties.MultiChannelLanralinMaxCurrentChannel1 =
                    int.Parse(featureParameters[AOCMC_MAX_CHANNEL1]);

            if (featureParameters.ContainsKey(AOCMC_MIN_CHANNEL2))
                deviceProperties.MultiChannelLanralinMinCurrentChannel2 = int.Parse(featureParameters[AOCMC_MIN_CHANNEL2]);
            if (featureParameters.ContainsKey(AOCMC_MAX_CHANNEL2))
                deviceProperties.MultiChannelLanralinMaxCurrentChannel2 =
                    int.Parse(featureParameters[AOCMC_MAX_CHANNEL2]);

            if (featureParameters.ContainsKey(AOCMC_MIN_CHANNEL3))
                deviceProperties.MultiChannelLanralinMinCurrentChannel3 = int.Parse(featureParameters[AOCMC_MIN_CHANNEL3]);
            if (featureParameters.ContainsKey(AOCMC_MAX_CHANNEL3))
                deviceProperties.MultiChannelLanralinMaxCurrentChannel3 =
                    int.Parse(featureParameters[AOCMC_MAX_CHANNEL3]);

            if (featureParameters.ContainsKey(AOCMC_MIN_CHANNEL4))
                deviceProperties.MultiChannelLanralinMinCurrentChannel4 = int.Parse(featureParameters[AOCMC_MIN_CHANNEL4]);
            if (featureParameters.ContainsKey(AOCMC_MAX_CHANNEL4))
                deviceProperties.MultiChannelLanralinMaxCurrentChannel4 =
                    int.Parse(featureParameters[AOCMC_MAX_CHANNEL4]);

            if (featureParameters.ContainsKey(AOCMC_MIN_CHANNEL5))
                deviceProperties.MultiChannelLanralinMinCurrentChannel5 = int.Parse(featureParameters[AOCMC_MIN_CHANNEL5]);
            if (featureParameters.ContainsKey(AOCMC_MAX_CHANNEL5))
                deviceProperties.MultiChannelLanralinMaxCurrentChannel5 =
                    int.Parse(featureParameters[AOCMC_MAX_CHANNEL5]);

            if (featureParameters.ContainsKey(AOCMC_MIN_CHANNEL6))
                deviceProperties.MultiChannelLanralinMinCurrentChannel6 = int.Parse(featureParameters[AOCMC_MIN_CHANNEL6]);
            if (featureParameters.ContainsKey(AOCMC_MAX_CHANNEL6))
                deviceProperties.MultiChannelLanralinMaxCurrentChannel6 =
                    int.Parse(featureParameters[AOCMC_MAX_CHANNEL6]);
        }
    }

    /// <summary>
    /// Populate SrPowerSupply feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateSrPowerSupply(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        // Each SrPowerSupply flag is optional. bool.Parse rejects values such as "1" or "yes" with
        // FormatException.
        if (features.ContainsKey(FeatureSet.SrPowerSupply.FeatureId))
        {
            Dictionary<string, string> featureParameters = features[FeatureSet.SrPowerSupply.FeatureId];

            if (featureParameters.ContainsKey(HAS_SR_PSU_CURRENT_SELECT))
                deviceProperties.HasSrPsuCurrentSelect = bool.Parse(featureParameters[HAS_SR_PSU_CURRENT_SELECT]);

            if (featureParameters.ContainsKey(HAS_SR_PSU_AUTO_DISABLE))
                deviceProperties.HasSrPsuAutoDisable = bool.Parse(featureParameters[HAS_SR_PSU_AUTO_DISABLE]);

            if (featureParameters.ContainsKey(HAS_SR_PSU_HEART_BEAT))
                deviceProperties.HasSrPsuHeartBeat = bool.Parse(featureParameters[HAS_SR_PSU_HEART_BEAT]);

            if (featureParameters.ContainsKey(HAS_SR_PSU_LAST_GASP))
                deviceProperties.HasSrPsuLastGasp = bool.Parse(featureParameters[HAS_SR_PSU_LAST_GASP]);
        }
    }

    /// <summary>
    /// Populate StartUpFadeTime feature parameters
    /// </summary>
    /// <param name="features"></param>
    /// <param name="deviceProperties"></param>
    private static void PopulateStartUpFadeTime(Dictionary<string, Dictionary<string, string>> features,
        DeviceProperties deviceProperties)
    {
        // StartUpFadeTime fills MinimumAstValue and MaximumAstValue from its own table. Both keep
        // their previous values when the feature is absent.
        if (features.ContainsKey(FeatureSet.StartUpFadeTime.FeatureId))
        {
            var startUpFadeTimeFeatureParameters = features[FeatureSet.StartUpFadeTime.FeatureId];
            // Looks up the "Min" key in the StartUpFadeTime table. A missing key leaves
            // MinimumAstValue unchanged.
            if (startUpFadeTimeFeatureParameters.ContainsKey(MIN_DIM_LEVEL_1_TO_10_V_MIN))
            {
                deviceProperties.MinimumAstValue =
                    int.Parse(startUpFadeTimeFeatureParameters[MIN_DIM_LEVEL_1_TO_10_V_MIN]);
            }

            // The "Max" key is read the same way. Nothing checks that it is at least the Min
            // value.
            if (startUpFadeTimeFeatureParameters.ContainsKey(MIN_DIM_LEVEL_1_TO_10_V_MAX))
            {
                deviceProperties.MaximumAstValue =
                    int.Parse(startUpFadeTimeFeatureParameters[MIN_DIM_LEVEL_1_TO_10_V_MAX]);
            }
        }
    }
}
