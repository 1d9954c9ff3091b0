/*
 * Holds the fixed string keys that name the indoor MTP parameters. Each static property returns
 * the same literal on every read, and the schedule uses several of them as keys of its parameter
 * dictionary.
 */
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics.ViewModel;

namespace FeatureMtpIndoor
{
    public class MTPIndoorParameters
    {
        public static string Betavalue { get { return "Betavalue"; } }
        public static string Resistancevalue { get { return "Resistancevalue"; } }
        public static string Schedule { get { return "Schedule"; } }
        public static string MinValueDistance { get { return "MinValueDistance"; } }
        public static string HasTurnOffPoint { get { return "HasTurnOffPoint"; } }
        public static string RStartDim { get { return "RStartDim"; } }
        public static string RStopDim { get { return "RStopDim"; } }
        public static string RTurnOff { get { return "RTurnOff"; } }


        public static string DimLevel { get { return "DimLevel"; } }

        /// <summary>
        /// The key is "LightEnginesEnabled", not the property's own name, so any lookup by this key
        /// must use that text.
        /// </summary>
        public static string LedLightEnginesEnabled { get { return "LightEnginesEnabled"; } }
        public static string SelectedResistance { get { return "SelectedResistance"; } }
    }
}
