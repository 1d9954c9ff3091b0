/*
 * Holds the general settings of one wired ActiLume feature as a keyed dictionary of typed
 * parameters, with the modes the device offers kept in a separate list. The public constructor
 * builds the dictionary and then sets each numeric parameter's Min and Max from the matching table
 * in ActiLumeWiredGeneralViewModelDefaults, or from the mode list. The DeviceDefaults setter fills
 * in starting values. Clone, Copy and the two equality methods carry or compare the mode list next
 * to the parameters that base.Copy and ParametersAreEqualExcept handle. Every typed property reads
 * the shared Parameters dictionary through a key from ParameterKeys, so keys, entries and casts
 * must stay in step.
 */
namespace FeaturesHandler.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FeatureGenerics.ViewModel;
    using FeatureGenerics.Validator;
    using FeaturesHandler.ViewModelDefaults;
    using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;

    /// <summary>
    /// Holds the ActiLume wired general settings model.
    /// </summary>
    public class ActiLumeWiredGeneralViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Builds the model and fixes its value ranges. The order matters: the mode list is checked
        /// before AvailableModes.Min() runs, and the dictionary is built before any entry is cast
        /// and bounded.
        /// </summary>
        public ActiLumeWiredGeneralViewModelData(string featureId, string readableName, List<int> availableModes, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // This general settings feature has no enabled flag of its own, so HasEnabled is
            // cleared before anything else.
            HasEnabled = false;
            AvailableModes = availableModes;
            // A null or empty list is rejected here because the Min() and Max() calls further down
            // would fail on an empty sequence.
            if (AvailableModes == null || !AvailableModes.Any())
            {
                throw new ArgumentNullException(StringsViewModel.DeviceViewModelGroupViewModelListIsNull);
            }

            // The night mode validator provides both the validation delegate and the correction
            // delegate, and the copy constructor sets the same pair.
            ValidateModelDelegate = NightModeValidator.CheckNightModeSettings;
            CorrectModelDelegate = NightModeValidator.CheckNightMode;
            // Parameters is only filled by this call, so each cast and bound below depends on it
            // having run first.
            InitializeParameterDictionary();

            // Each range runs from the smallest key of its defaults table to the largest. Only the
            // two ends are set, so with keys {0, 1, 3} the bounds are 0 and 3, and 2 also falls
            // inside them.
            var configurations = ActiLumeWiredGeneralViewModelDefaults.Configurations;
            ((Parameter<int>)Parameters[ParameterKeys.ConfigurationKey]).Min = configurations.Keys.Min();
            ((Parameter<int>)Parameters[ParameterKeys.ConfigurationKey]).Max = configurations.Keys.Max();

            ((Parameter<int>)Parameters[ParameterKeys.ModeKey]).Min = AvailableModes.Min();
            ((Parameter<int>)Parameters[ParameterKeys.ModeKey]).Max = AvailableModes.Max();

            var irChannels = ActiLumeWiredGeneralViewModelDefaults.IrChannels;
            ((Parameter<int>)Parameters[ParameterKeys.IrChannelKey]).Min = irChannels.Keys.Min();
            ((Parameter<int>)Parameters[ParameterKeys.IrChannelKey]).Max = irChannels.Keys.Max();

            var regions = ActiLumeWiredGeneralViewModelDefaults.Regions;
            ((Parameter<int>)Parameters[ParameterKeys.RegionKey]).Min = regions.Keys.Min();
            ((Parameter<int>)Parameters[ParameterKeys.RegionKey]).Max = regions.Keys.Max();

            var occupancyModes = ActiLumeWiredGeneralViewModelDefaults.OccupancyModes;
            ((Parameter<int>)Parameters[ParameterKeys.OccupancySharingKey]).Min = occupancyModes.Keys.Min();
            ((Parameter<int>)Parameters[ParameterKeys.OccupancySharingKey]).Max = occupancyModes.Keys.Max();

            // Presence sensitivity takes its bounds from table keys like the others. The
            // calibrated setpoint that follows takes its bounds from two fixed constants instead
            // of a table.
            var presenceSensorSensitivityValues = ActiLumeWiredGeneralViewModelDefaults.PresenceSensorSensitivityValues;
            ((Parameter<int>)Parameters[ParameterKeys.PresenceSensorSensitivityKey]).Min = presenceSensorSensitivityValues.Keys.Min();
            ((Parameter<int>)Parameters[ParameterKeys.PresenceSensorSensitivityKey]).Max = presenceSensorSensitivityValues.Keys.Max();
            ((Parameter<int>)Parameters[ParameterKeys.CalibratedSetpointKey]).Min = ActiLumeWiredGeneralViewModelDefaults.MinCalibratedSetpoint;
            ((Parameter<int>)Parameters[ParameterKeys.CalibratedSetpointKey]).Max = ActiLumeWiredGeneralViewModelDefaults.MaxCalibratedSetpoint;

            // The three night mode settings follow the same pattern, each bounded by the keys of
            // its own defaults table.
            var holdTimes = ActiLumeWiredGeneralViewModelDefaults.NightModeHoldTimes;
            ((Parameter<int>)Parameters[ParameterKeys.NightModeHoldTimeKey]).Min = holdTimes.Keys.Min();
            ((Parameter<int>)Parameters[ParameterKeys.NightModeHoldTimeKey]).Max = holdTimes.Keys.Max();

            var backgroundLevels = ActiLumeWiredGeneralViewModelDefaults.NightModeBackgroundLevels;
            ((Parameter<int>)Parameters[ParameterKeys.NightModeBackgroundLevelKey]).Min = backgroundLevels.Keys.Min();
            ((Parameter<int>)Parameters[ParameterKeys.NightModeBackgroundLevelKey]).Max = backgroundLevels.Keys.Max();

            var prolongTimes = ActiLumeWiredGeneralViewModelDefaults.NightModeProlongTimes;
            ((Parameter<int>)Parameters[ParameterKeys.NightModeProlongTimeKey]).Min = prolongTimes.Keys.Min();
            ((Parameter<int>)Parameters[ParameterKeys.NightModeProlongTimeKey]).Max = prolongTimes.Keys.Max();
        }

        /// <summary>
        /// Used by Clone. It rebuilds the dictionary with new Parameter objects and then lets
        /// base.Copy move the source's values into them. It calls base.Copy rather than this.Copy,
        /// so building a clone raises no view-model-changed notification. This constructor sets no
        /// Min or Max values itself.
        /// </summary>
        protected ActiLumeWiredGeneralViewModelData(ActiLumeWiredGeneralViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // Takes a new list so that the clone and the source never share, or change, the same
            // mode list.
            AvailableModes = new List<int>(model.AvailableModes);
            ValidateModelDelegate = NightModeValidator.CheckNightModeSettings;
            CorrectModelDelegate = NightModeValidator.CheckNightMode;
            InitializeParameterDictionary();
            base.Copy(model);
        }

        /// <summary>
        /// Gets available modes
        /// </summary>
        public List<int> AvailableModes { get; private set; }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        public Parameter<int> Configuration
        {
            // Each property below casts its dictionary entry to the type created in
            // InitializeParameterDictionary. A key or type that does not match throws when the
            // property is read.
            get { return (Parameter<int>)Parameters[ParameterKeys.ConfigurationKey]; }
        }

        /// <summary>
        /// Gets the mode.
        /// </summary>
        public Parameter<int> Mode
        {
            get { return (Parameter<int>)Parameters[ParameterKeys.ModeKey]; }
        }

        public Parameter<int> IrChannel
        {
            get { return (Parameter<int>)Parameters[ParameterKeys.IrChannelKey]; }
        }

        public Parameter<int> Region
        {
            get { return (Parameter<int>)Parameters[ParameterKeys.RegionKey]; }
        }

        public Parameter<int> OccupancySharing
        {
            get { return (Parameter<int>)Parameters[ParameterKeys.OccupancySharingKey]; }
        }

        public Parameter<bool> LocalDaylightSensing
        {
            get { return (Parameter<bool>)Parameters[ParameterKeys.LocalDaylightSensingKey]; }
        }

        public Parameter<bool> LocalPresenceSensing
        {
            get { return (Parameter<bool>)Parameters[ParameterKeys.LocalPresenceSensingKey]; }
        }

        public Parameter<int> PresenceSensorSensitivity
        {
            get { return (Parameter<int>)Parameters[ParameterKeys.PresenceSensorSensitivityKey]; }
        }

        public Parameter<int> CalibratedSetpoint
        {
            get { return (Parameter<int>)Parameters[ParameterKeys.CalibratedSetpointKey]; }
        }

        public Parameter<int> NightModeHoldTime
        {
            get { return (Parameter<int>)Parameters[ParameterKeys.NightModeHoldTimeKey]; }
        }

        public Parameter<int> NightModeBackgroundLevel
        {
            get { return (Parameter<int>)Parameters[ParameterKeys.NightModeBackgroundLevelKey]; }
        }

        public Parameter<int> NightModeProlongTime
        {
            get { return (Parameter<int>)Parameters[ParameterKeys.NightModeProlongTimeKey]; }
        }

        public Parameter<bool> SendHvacMessages
        {
            get { return (Parameter<bool>)Parameters[ParameterKeys.SendHvacMessagesKey]; }
        }

        public Parameter<bool> DaliOccupancyReporting
        {
            get { return (Parameter<bool>)Parameters[ParameterKeys.DaliOccupancyReportingKey]; }
        }

        /// <summary>
        /// Write-only. Assigning a device's default set writes all fourteen parameter values in one
        /// step and leaves the mode list and the bounds as they are.
        /// </summary>
        internal IActiLumeWiredGeneralDeviceSpecificDefaults DeviceDefaults
        {
            set
            {
                // Only Value is set on each parameter, and the Parameter objects themselves stay
                // in place, so code holding references from the properties keeps seeing the
                // current values.
                Configuration.Value = value.Configuration;
                Mode.Value = value.Mode;
                IrChannel.Value = value.IrChannel;
                Region.Value = value.Region;
                OccupancySharing.Value = value.OccupancySharing;
                LocalDaylightSensing.Value = value.LocalDaylightSensing;
                LocalPresenceSensing.Value = value.LocalPresenceSensing;
                PresenceSensorSensitivity.Value = value.PresenceSensorSensitivity;
                CalibratedSetpoint.Value = value.CalibratedSetpoint;
                NightModeHoldTime.Value = value.NightModeHoldTime;
                NightModeBackgroundLevel.Value = value.NightModeBackgroundLevel;
                NightModeProlongTime.Value = value.NightModeProlongTime;
                SendHvacMessages.Value = value.SendHvacMessages;
                DaliOccupancyReporting.Value = value.DaliOccupancyReporting;
            }
        }

        /// <summary>
        /// Clones the view model.
        /// </summary>
        /// <returns>An instance of a view model that is described by the model.</returns>
        public override object Clone()
        {
            // Goes through the protected copy constructor, so the result has its own parameter
            // objects and its own mode list.
            return new ActiLumeWiredGeneralViewModelData(this);
        }

        /// <summary>
        /// Compares this view model with a view model read from the device.
        /// </summary>
        /// <param name="other">The view model to compare to.</param>
        /// <returns>True, if version, enabled state, modes and, if requested, parameters are equal; false otherwise</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // A model of any other type, or null, is never equal to this one.
            var model = other as ActiLumeWiredGeneralViewModelData;

            if (model == null)
            {
                return false;
            }

            // FeatureVersion, HasEnabled and the mode list are always compared, and the modes in
            // order, so {1, 2} against {2, 1} is unequal. Parameters are compared only when
            // compareConfiguration is true, and CalibratedSetpoint is left out, so two models that
            // differ only in setpoint compare as equal.
            var theyAreEqual = FeatureVersion == model.FeatureVersion && HasEnabled == model.HasEnabled && AvailableModes.SequenceEqual(model.AvailableModes) && (!compareConfiguration || ParametersAreEqualExcept(new List<string> { ParameterKeys.CalibratedSetpointKey }, model));

            return theyAreEqual;
        }

        /// <summary>
        /// Copies all values of a third-level model into this instance.
        /// </summary>
        /// <param name="model">The model that shall overwrite the current view model.</param>
        public override void Copy(FeatureViewModel model)
        {
            // Copying across feature types is refused with an ArgumentException instead of copying
            // only part of the values.
            var source = model as ActiLumeWiredGeneralViewModelData;
            if (source == null)
            {
                throw new ArgumentException(StringsViewModel.FeaturesHandlerInvalidTypeActiLumeSceneGroup);
            }

            // The mode list is copied before base.Copy, so the whole model holds the source's
            // state before anyone is notified.
            AvailableModes = new List<int>(source.AvailableModes);

            base.Copy(source);
            // Raised only after the modes and parameters are both in place, so listeners never see
            // the model half copied.
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Check whether or not two objects are equal to each other
        /// </summary>
        /// <param name="other">The object to compare to</param>
        /// <returns>True, if they are equal, false otherwise</returns>
        public override bool ExtendedEquals(FeatureViewModel other)
        {
            // When other is null or of another type, otherModel is null. The null-conditional
            // Count is then null, and comparing it with an int gives false.
            var otherModel = other as ActiLumeWiredGeneralViewModelData;
            // Checks the mode lists by position. With equal counts, [1, 2, 3] against [1, 2, 4]
            // finds one mismatch at index 2 and returns false.
            return AvailableModes.Count == otherModel?.AvailableModes.Count && !AvailableModes.Where((t, i) => t != otherModel.AvailableModes[i]).Any();
        }

        /// <summary>
        /// Sealed because both constructors call it. It replaces the whole dictionary, so calling
        /// it again throws away all current values and bounds.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // The generic type of each entry here must match the cast in its property. The four
            // timing and level entries also carry a display unit, and NightModeProlongTime uses
            // the same unit string as NightModeHoldTime.
            Parameters = new Dictionary<string, Parameter>
            {
                { ParameterKeys.ConfigurationKey, new Parameter<int>(ParameterKeys.ConfigurationKey, StringsViewModel.Configuration) },
                { ParameterKeys.ModeKey, new Parameter<int>(ParameterKeys.ModeKey, StringsViewModel.Mode) },
                { ParameterKeys.IrChannelKey, new Parameter<int>(ParameterKeys.IrChannelKey, StringsViewModel.ActiLumeWiredGeneralIrChannel) },
                { ParameterKeys.RegionKey, new Parameter<int>(ParameterKeys.RegionKey, StringsViewModel.ActiLumeWiredGeneralRegion) },
                { ParameterKeys.OccupancySharingKey, new Parameter<int>(ParameterKeys.OccupancySharingKey, StringsViewModel.ActiLumeWiredGeneralOccupancySharing) },
                { ParameterKeys.LocalDaylightSensingKey, new Parameter<bool>(ParameterKeys.LocalDaylightSensingKey, StringsViewModel.ActiLumeWiredGeneralLocalDaylightSensing) },
                { ParameterKeys.LocalPresenceSensingKey, new Parameter<bool>(ParameterKeys.LocalPresenceSensingKey, StringsViewModel.ActiLumeWiredGeneralLocalPresenceSensing) },
                { ParameterKeys.PresenceSensorSensitivityKey, new Parameter<int>(ParameterKeys.PresenceSensorSensitivityKey, StringsViewModel.ActiLumeWiredGeneralPresenceSensorSensitivity) },
                { ParameterKeys.CalibratedSetpointKey, new Parameter<int>(ParameterKeys.CalibratedSetpointKey, StringsViewModel.ActiLumeWiredGeneralCalibratedSetpoint) { Unit = StringsViewModel.ActiLumeWiredGeneralCalibratedSetpointUnit } },
                { ParameterKeys.NightModeHoldTimeKey, new Parameter<int>(ParameterKeys.NightModeHoldTimeKey, StringsViewModel.ActiLumeWiredGeneralNightModeHoldTime) { Unit = StringsViewModel.ActiLumeWiredGeneralNightModeHoldTimeUnit } },
                { ParameterKeys.NightModeBackgroundLevelKey, new Parameter<int>(ParameterKeys.NightModeBackgroundLevelKey, StringsViewModel.ActiLumeWiredGeneralNightModeBackgroundLevel) { Unit = StringsViewModel.ActiLumeWiredGeneralNightModeBackgroundLevelUnit } },
                { ParameterKeys.NightModeProlongTimeKey, new Parameter<int>(ParameterKeys.NightModeProlongTimeKey, StringsViewModel.ActiLumeWiredGeneralNightModeProlongTime) { Unit = StringsViewModel.ActiLumeWiredGeneralNightModeHoldTimeUnit } },
                { ParameterKeys.SendHvacMessagesKey, new Parameter<bool>(ParameterKeys.SendHvacMessagesKey, StringsViewModel.ActiLumeWiredGeneralSendHvacMessages) },
                { ParameterKeys.DaliOccupancyReportingKey, new Parameter<bool>(ParameterKeys.DaliOccupancyReportingKey, StringsViewModel.ActiLumeWiredGeneralDaliOccupancyReporting) }            
            };
        }
        /// <summary>
        /// The states of the settings that are only off or on.
        /// </summary>
        public static class Type
        {
            /// <summary>
            /// Two-state settings with default enum values, so Inactive is 0 and Active is 1.
            /// </summary>
            public enum SendHvacMessages
            {
                Inactive,
                Active
            }

            public enum DaliOccupancyReporting
            {
                Inactive,
                Active
            }
        }

        /// <summary>
        /// Each key is the nameof of the outer property it serves, so a dictionary key always
        /// equals its property's name, and renaming a property renames its key as well.
        /// </summary>
        private static class ParameterKeys
        {
            /// <summary>
            /// Inside this nested class, nameof resolves to the outer class's property and yields
            /// the plain name, for example "Configuration".
            /// </summary>
            public static string ConfigurationKey
            {
                get
                {
                    return nameof(Configuration);
                }
            }

            public static string ModeKey
            {
                get
                {
                    return nameof(Mode);
                }
            }

            public static string IrChannelKey
            {
                get
                {
                    return nameof(IrChannel);
                }
            }

            public static string RegionKey
            {
                get
                {
                    return nameof(Region);
                }
            }

            public static string OccupancySharingKey
            {
                get
                {
                    return nameof(OccupancySharing);
                }
            }

            public static string LocalDaylightSensingKey
            {
                get
                {
                    return nameof(LocalDaylightSensing);
                }
            }

            public static string LocalPresenceSensingKey
            {
                get
                {
                    return nameof(LocalPresenceSensing);
                }
            }

            public static string PresenceSensorSensitivityKey
            {
                get
                {
                    return nameof(PresenceSensorSensitivity);
                }
            }

            public static string CalibratedSetpointKey
            {
                get
                {
                    return nameof(CalibratedSetpoint);
                }
            }

            public static string NightModeHoldTimeKey
            {
                get
                {
                    return nameof(NightModeHoldTime);
                }
            }

            public static string NightModeBackgroundLevelKey
            {
                get
                {
                    return nameof(NightModeBackgroundLevel);
                }
            }

            public static string NightModeProlongTimeKey
            {
                get
                {
                    return nameof(NightModeProlongTime);
                }
            }

            public static string SendHvacMessagesKey
            {
                get
                {
                    return nameof(SendHvacMessages);
                }
            }

            public static string DaliOccupancyReportingKey
            {
                get
                {
                    return nameof(DaliOccupancyReporting);
                }
            }            
        }
    }
}
