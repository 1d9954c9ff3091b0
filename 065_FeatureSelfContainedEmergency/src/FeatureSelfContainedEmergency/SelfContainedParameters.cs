/*
 * Provides the string keys under which the view model stores and looks up its eight parameters.
 * Each key equals its property name, and the same property is used both when the dictionary is
 * filled and when a typed accessor reads it, so the two stay in step.
 */
using FeatureGenerics.ViewModel;

namespace FeatureSelfContainedEmergency
{
    public static class SelfContainedParameters
    {
        public static string EmOutputPowerPct { get { return "EmOutputPowerPct"; } }
        public static string EmRegion { get { return "EmRegion"; } }
        public static string EmDurationTestAcceptTime { get { return "EmDurationTestAcceptTime"; } }
        public static string EmSelfTestMode { get { return "EmSelfTestMode"; } }
        public static string EmFunctionTestInterval { get { return "EmFunctionTestInterval"; } }
        public static string EmDurationTestInterval { get { return "EmDurationTestInterval"; } }
        public static string EmBatteryCapacity { get { return "EmBatteryCapacity"; } }
        public static string EmBatteryType { get { return "EmBatteryType"; } }
    }
}
