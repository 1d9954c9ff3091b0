using System.Collections.Generic;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureTouchAndDim
{
    /// <summary>
    /// Holds the touch-and-dim settings as three entries in Parameters, keyed by display strings:
    /// an int brown-out level in percent, plus two bools for use-last-known-level and
    /// ignore-toggle-limits. The public constructor builds the dictionary and then sets the level
    /// range to 0..BROWN_OUT_LEVEL_MAX and the defaults of 0, true and false. Clone uses the
    /// private constructor, which builds a fresh dictionary and fills it from the source through
    /// base.Copy. Device comparison only succeeds against another TouchAndDimViewModelData, and
    /// EqualsWithParams does the actual matching.
    /// </summary>
    public class TouchAndDimViewModelData : FeatureViewModel
    {
        private static class ParameterKeys
        {
            /// <summary>
            /// Each key string is used both as the dictionary key and as the name given to its
            /// Parameter.
            /// </summary>
            public static string BrownOutLevelKey { get { return "Brown out level"; } }

            public static string UseLastKnownLevelKey { get { return "Use last known level"; } }

            public static string IgnoreToggleLimitsKey { get { return "Ignore toggle limits"; } }
        }

        public TouchAndDimViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // This call has to come before the casts below, because it creates the entries they
            // index. Calling it afterwards would replace the dictionary and throw away Min, Max
            // and the defaults.
            InitializeParameterDictionary();

            ((Parameter<int>)Parameters[ParameterKeys.BrownOutLevelKey]).Min = 0;
            ((Parameter<int>)Parameters[ParameterKeys.BrownOutLevelKey]).Max = FeatureConstants.BROWN_OUT_LEVEL_MAX;
            ((Parameter<int>)Parameters[ParameterKeys.BrownOutLevelKey]).Value = 0;
            ((Parameter<bool>)Parameters[ParameterKeys.UseLastKnownLevelKey]).Value = true;
            ((Parameter<bool>)Parameters[ParameterKeys.IgnoreToggleLimitsKey]).Value = false;
        }

        private TouchAndDimViewModelData(TouchAndDimViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            // This calls base.Copy and not the virtual Copy, so cloning does not raise
            // InvokeViewModelChanged.
            base.Copy(model);
        }

        public bool HasIgnoreToggleLimits { get; set; }

        public Parameter<int> BrownOutLevel
        {
            // The cast depends on InitializeParameterDictionary storing a Parameter<int> under
            // this key. A different type would throw InvalidCastException.
            get { return (Parameter<int>)Parameters[ParameterKeys.BrownOutLevelKey]; }  
        }

        public Parameter<bool> UseLastKnownLevel
        {
            get { return (Parameter<bool>)Parameters[ParameterKeys.UseLastKnownLevelKey]; }
        }

        public Parameter<bool> IgnoreToggleLimits
        {
            get { return (Parameter<bool>)Parameters[ParameterKeys.IgnoreToggleLimitsKey]; }
        }

        public override object Clone()
        {
            return new TouchAndDimViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            TouchAndDimViewModelData touchAndDimOther = other as TouchAndDimViewModelData;
            // A null argument or any other view-model type counts as not equal.
            if(touchAndDimOther == null)
            {
                return false;
            }
            return EqualsWithParams(touchAndDimOther, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Sealing keeps derived classes such as TouchAndDimViewModel from changing the dictionary
        /// setup that both constructors rely on.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Dictionary<string, Parameter> parameters = new Dictionary<string, Parameter>();

            parameters.Add(ParameterKeys.BrownOutLevelKey, new Parameter<int>(ParameterKeys.BrownOutLevelKey, Strings.DisplayText) { Unit = FeatureGenericStrings.ViewModel_Percentage });
            parameters.Add(ParameterKeys.UseLastKnownLevelKey, new Parameter<bool>(ParameterKeys.UseLastKnownLevelKey, Strings.CaptionText));
            parameters.Add(ParameterKeys.IgnoreToggleLimitsKey, new Parameter<bool>(ParameterKeys.IgnoreToggleLimitsKey, Strings.TooltipText));

            // The whole dictionary is swapped out, so any entries or settings made before this
            // call are lost.
            Parameters = parameters;
        }
    }
}
