using System;
using System.Collections.Generic;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Validator;
using DeviceLayerInterface;

namespace FeatureOccupancyDaylight
{
    /// <summary>
    /// The view model class of the Occupancy and Daylight feature.
    /// </summary>
    public class OccupancyDaylightViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Gets the parameters names.
        /// </summary>
        private static class ParameterNames
        {
            /// <summary>
            /// These strings are both the dictionary keys and the parameter names. Renaming one
            /// changes the key that device data and comparisons match on. The background light
            /// level key is "DaylightMin", not the property name.
            /// </summary>
            public static string HoldTimeKey             { get { return "HoldTime"; }     }
            public static string ProlongTimeKey          { get { return "ProlongTime"; }  }
            public static string GraceFadingKey          { get { return "GraceFading"; }  }
            public static string BackgroundLightLevelKey { get { return "DaylightMin"; }  }
            public static string LedIndicatorKey         { get { return "LedIndicator"; } }
            public static string OccupancyKey            { get { return "Occupancy"; }    }
            public static string DaylightBasedControlKey { get { return "Daylight"; }     }
            public static string OccupancyModeKey        { get { return "OccupancyMode"; } }
            public static string EcoLevelKey             { get { return "EcoLevel"; }     }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OccupancyDaylightViewModelData"/> class.
        /// </summary>
        /// <param name="featureId">The feature id.</param>
        /// <param name="readableName">The feature readable name.</param>
        /// <param name="featureVersion">The feature version.</param>
        /// <param name="featureIdExtension">The feature id extension.</param>
        public OccupancyDaylightViewModelData(string featureId, string readableName, int featureVersion = 1,
            int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Both constructors install the same validate and correct delegates, so clones
            // validate exactly like the original.
            this.ValidateModelDelegate = OccupancyDaylightValidator.ValidateViewModel;
            this.CorrectModelDelegate = OccupancyDaylightValidator.Validate;
            // InitializeParameterDictionary must run before the limits below are set, because
            // every cast that follows looks up an entry in Parameters. Without it, those lookups
            // find no entries.
            this.InitializeParameterDictionary();

            this.HoldTimeMultiplyFactor = ValueProvider.ii(0);
            (this.Parameters[ParameterNames.HoldTimeKey] as Parameter<int>).Min = ValueProvider.dx(0);
            (this.Parameters[ParameterNames.HoldTimeKey] as Parameter<int>).Max = ValueProvider.dx(10);
            (this.Parameters[ParameterNames.HoldTimeKey] as Parameter<int>).Value = ValueProvider.dx(17);
            (this.Parameters[ParameterNames.ProlongTimeKey] as Parameter<int>).Min = 0;
            (this.Parameters[ParameterNames.ProlongTimeKey] as Parameter<int>).Max = ValueProvider.dx(3);
            (this.Parameters[ParameterNames.ProlongTimeKey] as Parameter<int>).Value = 0;
            (this.Parameters[ParameterNames.GraceFadingKey] as Parameter<int>).Min = 0;
            (this.Parameters[ParameterNames.GraceFadingKey] as Parameter<int>).Max = ValueProvider.dx(11);
            (this.Parameters[ParameterNames.GraceFadingKey] as Parameter<int>).Value = 0;
            (this.Parameters[ParameterNames.BackgroundLightLevelKey] as Parameter<int>).Min = 0;
            (this.Parameters[ParameterNames.BackgroundLightLevelKey] as Parameter<int>).Max = ValueProvider.dx(12);
            (this.Parameters[ParameterNames.BackgroundLightLevelKey] as Parameter<int>).Value = ValueProvider.dx(18);
            (this.Parameters[ParameterNames.LedIndicatorKey] as Parameter<bool>).Value = ValueProvider.dx(0) != 0;
            (this.Parameters[ParameterNames.OccupancyKey] as Parameter<bool>).Value = ValueProvider.dx(0) != 0;
            (this.Parameters[ParameterNames.DaylightBasedControlKey] as Parameter<bool>).Value = ValueProvider.dx(0) != 0;

            // The OccupancyMode and EcoLevel entries exist for every version, but they get limits
            // and defaults only from this version threshold on. Older versions keep the Parameter
            // defaults.
            if (featureVersion >= ValueProvider.dx(1))
            {
                (this.Parameters[ParameterNames.OccupancyModeKey] as Parameter<byte>).Min = (byte)0;
                (this.Parameters[ParameterNames.OccupancyModeKey] as Parameter<byte>).Max = (byte)ValueProvider.dx(1);
                (this.Parameters[ParameterNames.OccupancyModeKey] as Parameter<byte>).Value = (byte)0;
                (this.Parameters[ParameterNames.EcoLevelKey] as Parameter<byte>).Min = (byte)ValueProvider.dx(8);
                (this.Parameters[ParameterNames.EcoLevelKey] as Parameter<byte>).Max = (byte)ValueProvider.dx(12);
                (this.Parameters[ParameterNames.EcoLevelKey] as Parameter<byte>).Value = (byte)ValueProvider.dx(12);
            }
            // Prolong time starts finite. Only the copy paths set it otherwise.
            this.ProlongTimeInfinite = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OccupancyDaylightViewModelData"/> class.
        /// </summary>
        /// <param name="model">The model to be copied.</param>
        private OccupancyDaylightViewModelData(OccupancyDaylightViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            this.ValidateModelDelegate = OccupancyDaylightValidator.ValidateViewModel;
            this.CorrectModelDelegate = OccupancyDaylightValidator.Validate;

            // These three values live outside Parameters, so base.Copy does not carry them and
            // they are copied by hand.
            this.HoldTimeMultiplyFactor = model.HoldTimeMultiplyFactor;
            this.ProlongTimeInfinite = model.ProlongTimeInfinite;
            this.HasScriptV2Values = model.HasScriptV2Values;

            // The copy gets its own Parameter objects instead of sharing the source's, so the two
            // view models edit separately. base.Copy then fills them from the source.
            this.InitializeParameterDictionary();

            // This calls base.Copy directly rather than the override, so cloning raises no
            // ViewModelChanged.
            base.Copy(model);
        }

        /// <summary>
        /// Check if script V2 values are present.
        /// </summary>
        public bool HasScriptV2Values { get; set; }

        /// <summary>
        /// Gets or sets the coefficient that transforms HalfMinutes to Seconds.
        /// </summary>
        public double HoldTimeMultiplyFactor { get; set; }

        /// <summary>
        /// Gets a value indicating whether the prolong time is infinite.
        /// </summary>
        public bool ProlongTimeInfinite { get; set; }

        #region parameters wrappers

        /// <summary>
        /// Gets the HoldTime parameter .
        /// </summary>
        public Parameter<int> HoldTime { get { return this.Parameters[ParameterNames.HoldTimeKey] as Parameter<int>; } }

        /// <summary>
        /// Gets the ProlongTime parameter.
        /// </summary>
        public Parameter<int> ProlongTime { get { return this.Parameters[ParameterNames.ProlongTimeKey] as Parameter<int>; } }

        /// <summary>
        /// Gets the GraceFading parameter.
        /// </summary>
        public Parameter<int> GraceFading { get { return this.Parameters[ParameterNames.GraceFadingKey] as Parameter<int>; } }

        /// <summary>
        /// Gets the DaylightMin parameter.
        /// </summary>
        public Parameter<int> BackgroundLightLevel { get { return this.Parameters[ParameterNames.BackgroundLightLevelKey] as Parameter<int>; } }

        /// <summary>
        /// Gets the LedIndicator parameter.
        /// </summary>
        public Parameter<bool> LedIndicator { get { return this.Parameters[ParameterNames.LedIndicatorKey] as Parameter<bool>; } }

        /// <summary>
        /// Gets the Occupancy parameter.
        /// </summary>
        public Parameter<bool> Occupancy { get { return this.Parameters[ParameterNames.OccupancyKey] as Parameter<bool>; } }

        /// <summary>
        /// Gets the Daylight parameter.
        /// </summary>
        public Parameter<bool> DaylightBasedControl { get { return this.Parameters[ParameterNames.DaylightBasedControlKey] as Parameter<bool>; } }

        /// <summary>
        /// Gets the OccupancyMode parameter.
        /// </summary>
        public Parameter<byte> OccupancyMode { get { return this.Parameters[ParameterNames.OccupancyModeKey] as Parameter<byte>; } }

		/// <summary>
		/// Gets the EcoLevel parameter.
		/// </summary>
        public Parameter<byte> EcoLevel { get { return this.Parameters[ParameterNames.EcoLevelKey] as Parameter<byte>; } }

        #endregion

		/// <summary>
        /// Implementation of ICloneable interface for separating the view models between presenters.
        /// </summary>
        /// <returns>the cloned object.</returns>
        public override object Clone()
        {
            return new OccupancyDaylightViewModelData(this);
        }

        /// <summary>
        /// Compares this instance of type FeatureViewModel with other instance.
        /// </summary>
        /// <param name="other">the other instance to be compared with.</param>
        /// <param name="compareEnable">compare or not the Enable property.</param>
        /// <param name="compareConfiguration">compare or not the configuration params.</param>
        /// <returns>true if the compared objects are equal otherwise false.</returns>
        /// <exception cref="ArgumentException">On wrong input</exception>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable,
            bool compareConfiguration)
        {
            var model = other as OccupancyDaylightViewModelData;

            // Passing the wrong type, or null, throws instead of returning false.
            if (model == null)
            {
                throw new ArgumentException(Messages.OccupancyDaylightInvalidCastErrorMessage);
            }

            // ProlongTimeInfinite is not held in Parameters, so EqualsWithParams cannot see it. It
            // is compared here first, and any difference means not equal.
            if (this.ProlongTimeInfinite != model.ProlongTimeInfinite)
            {
                return false;
            }

            return this.EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Copies the specified model.
        /// </summary>
        /// <param name="model">The FeatureViewModel model.</param>
        /// <exception cref="System.ArgumentException">Invalid model</exception>
        public override void Copy(FeatureViewModel model)
        {
            var source = model as OccupancyDaylightViewModelData;

            if (source == null)
            {
                throw new ArgumentException(Messages.OccupancyDaylightInvalidCastErrorMessage);
            }

            // Only these two extra values are taken over here. HasScriptV2Values keeps this
            // instance's value.
            this.HoldTimeMultiplyFactor = source.HoldTimeMultiplyFactor;

            this.ProlongTimeInfinite = source.ProlongTimeInfinite;

            // The parameters are copied before the change notification, so listeners read the new
            // values.
            base.Copy(model);

            this.InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Initialize the Dictionary containing view model parameters using predefined Name property and the ExtentedFeature parameters.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            var parameters = new Dictionary<string, Parameter>();

            // Each key must be unique, because Dictionary.Add throws on a duplicate. HoldTime is
            // kept in half minutes, and HoldTimeMultiplyFactor holds the factor that turns it into
            // seconds. ProlongTime and GraceFading are in seconds.
            parameters.Add(ParameterNames.HoldTimeKey, new Parameter<int>(ParameterNames.HoldTimeKey, Strings.HoldTimeLabel) { Unit = FeatureGenericStrings.ViewModel_HalfMinutes });
            parameters.Add(ParameterNames.ProlongTimeKey, new Parameter<int>(ParameterNames.ProlongTimeKey, Strings.ProlongTimeLabel) { Unit = FeatureGenericStrings.ViewModel_Seconds });
            parameters.Add(ParameterNames.GraceFadingKey, new Parameter<int>(ParameterNames.GraceFadingKey, Strings.GraceFadingLabel) { Unit = FeatureGenericStrings.ViewModel_Seconds });
            parameters.Add(ParameterNames.BackgroundLightLevelKey, new Parameter<int>(ParameterNames.BackgroundLightLevelKey, Strings.BackgroundLightLevelLabel) { Unit = FeatureGenericStrings.ViewModel_Percentage });
            parameters.Add(ParameterNames.LedIndicatorKey, new Parameter<bool>(ParameterNames.LedIndicatorKey, Strings.LedIndicatorLabel));
            parameters.Add(ParameterNames.OccupancyKey, new Parameter<bool>(ParameterNames.OccupancyKey, Strings.OccupancyLabel));
            parameters.Add(ParameterNames.DaylightBasedControlKey, new Parameter<bool>(ParameterNames.DaylightBasedControlKey, Strings.DaylightBasedControlLabel));
            parameters.Add(ParameterNames.OccupancyModeKey, new Parameter<byte>(ParameterNames.OccupancyModeKey, Strings.OccupancyModeLabel));
            parameters.Add(ParameterNames.EcoLevelKey, new Parameter<byte>(ParameterNames.EcoLevelKey, Strings.EcoLevelLabel));

            // The whole dictionary is replaced, so calling this again drops every Min, Max and
            // Value set earlier and leaves fresh Parameter objects with their own defaults.
            this.Parameters = parameters;
        }
    }
}
