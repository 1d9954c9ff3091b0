using FeatureGenerics.ViewModel;
using System.Collections.Generic;

namespace FeatureBurnIn
{
    /// <summary>
    /// FeatureBurnIn view-model class. 
    /// </summary>
    public class BurnInViewModelData : FeatureGenerics.ViewModel.FeatureViewModel
    {
        /// <summary>
        /// Parameter keys.
        /// </summary>
        private static class ParameterKeys
        {
            /// <summary>
            /// Returns the "burnInTime" string.
            /// </summary>
            public static string TimeKey => "burnInTime";

            /// <summary>
            /// Returns the "burnInLevel" string.
            /// </summary>
            public static string LevelKey => "burnInLevel";

            /// <summary>
            /// Returns the "defaultLevel" string.
            /// </summary>
            public static string DefaultLevelKey => "defaultLevel";

            /// <summary>
            /// Returns the "defaultTime" string.
            /// </summary>
            public static string DefaultTimeKey => "defaultTime";
        }

        /// <summary>
        /// Initialise a new instance of the <see cref="BurnInViewModelData" /> class.
        /// <param name="featureId">The feature ID this instance will represent.</param>
        /// <param name="readableName">The readable name in the specified localization.</param>
        /// <param name="featureVersion">The version of the feature.</param>
        /// </summary>
        public BurnInViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The parameter properties look up this dictionary, so it must be built before any of
            // them is set below; setting them first would throw a KeyNotFoundException.
            this.InitializeParameterDictionary();

            this._enabled = false;
            // Limits are set before Value so the starting value is applied against the final
            // range. Both default flags start false, so level and time are compared with the
            // device until the user picks the default.
            this.BurnInLevel.Max = ConstantSource.GetInt32(14);
            this.BurnInLevel.Min = ConstantSource.GetInt32(6);
            this.BurnInLevel.Value = ConstantSource.GetInt32(15);
            this.BurnInTime.Max = ConstantSource.GetInt32(8);
            this.BurnInTime.Min = 0;
            this.BurnInTime.Value = ConstantSource.GetInt32(16);
            this.DefaultLevel.Value = false;
            this.DefaultTime.Value = false;
        }

        /// <summary>
        /// Initialise a new instance of the <see cref="BurnInViewModelData" /> class
        /// using an existing instance as basis for the content.
        /// </summary>
        /// <param name="model">The  <see cref="BurnInViewModelData" /> instance to copy the content from.</param>
        private BurnInViewModelData(BurnInViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // A fresh dictionary is built first so the copy gets its own parameter objects for
            // base.Copy to fill, rather than sharing them with the source.
            this.InitializeParameterDictionary();
            base.Copy(model);
        }

        /// <summary> Gets the BurnInLevel. </summary>
        public Parameter<int> BurnInLevel => (Parameter<int>)this.Parameters[ParameterKeys.LevelKey];

        /// <summary> Gets the BurnInTime. </summary>
        public Parameter<int> BurnInTime => (Parameter<int>)this.Parameters[ParameterKeys.TimeKey];

        /// <summary> Gets the DefaultLevel. </summary>
        public Parameter<bool> DefaultLevel => (Parameter<bool>)this.Parameters[ParameterKeys.DefaultLevelKey];

        /// <summary> Gets the DefaultTime. </summary>
        public Parameter<bool> DefaultTime => (Parameter<bool>)this.Parameters[ParameterKeys.DefaultTimeKey];

        /// <summary>
        /// Creates a deep copy of the <see cref="BurnInViewModelData" /> instance.
        /// </summary>
        /// <returns>A new instance that is a deep copy of the instance this method is called on.</returns>
        public override object Clone()
        {
            // The copy keeps the source's feature ID, name, version and extension, then takes its
            // parameter values through the private constructor.
            return new BurnInViewModelData(this);
        }

        /// <summary>
        /// Compares two <see cref="BurnInViewModelData" /> instances together.
        /// </summary>
        /// <param name="other">The other <see cref="FeatureViewModel" /> instance.</param>
        /// <param name="compareEnable">Whether to compare enabled state.</param>
        /// <param name="compareConfiguration">Whether to compare configuration state.</param>
        /// <returns>True if the instances contains the same values, false if not</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // Any other type, including null, is never equal, so a mismatched feature type always
            // counts as different from the device.
            var otherInstance = other as BurnInViewModelData;
            if (otherInstance == null)
            {
                return false;
            }

            // Presence of an enable option and the feature version are always compared, whatever
            // the two flags say.
            bool equal = this.HasEnabled == otherInstance.HasEnabled;
            equal &= this.FeatureVersion == otherInstance.FeatureVersion;

            if (compareEnable)
            {
                equal &= this.FeatureEnabled == otherInstance.FeatureEnabled;
            }

            // With compareConfiguration false, only the enable and version checks above decide the
            // result.
            if (!compareConfiguration)
            {
                return equal;
            }

            // Only this instance's default flag is checked. When it is set, the level is not
            // compared at all, so any device level matches. The flags themselves are never
            // compared.
            if (!this.DefaultLevel.Value)
            {
                equal &= this.BurnInLevel.Equals(otherInstance.BurnInLevel);
            }

            if (!this.DefaultTime.Value)
            {
                equal &= this.BurnInTime.Equals(otherInstance.BurnInTime);
            }

            return equal;
        }

        /// <summary>
        /// Copies content from an existing <see cref="BurnInViewModelData" /> instance.
        /// </summary>
        /// <param name="model">The <see cref="BurnInViewModelData" /> instance to copy content from.</param>
        public override void Copy(FeatureViewModel model)
        {
            // Listeners are told only after every value has been copied, so they never see a
            // half-copied model.
            base.Copy(model);
            this.InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Initial the list of parameters used by this FeatureBurnIn module
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // The keys here must match those read by the parameter properties. A missing entry
            // makes that property throw, and an entry of the wrong type makes its cast fail.
            var parameter = new Dictionary<string, Parameter>
            {
                { ParameterKeys.LevelKey, new Parameter<int>(ParameterKeys.LevelKey, Strings.LevelLabel) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Percentage } },
                { ParameterKeys.TimeKey, new Parameter<int>(ParameterKeys.TimeKey, Strings.TimeLabel) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Minutes } },
                { ParameterKeys.DefaultLevelKey, new Parameter<bool>(ParameterKeys.DefaultLevelKey, Strings.DefaultLevelLabel) },
                { ParameterKeys.DefaultTimeKey, new Parameter<bool>(ParameterKeys.DefaultTimeKey, Strings.DefaultTimeLabel) }
            };
            this.Parameters = parameter;
        }
    }
}
