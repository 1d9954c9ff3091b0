using System;
using System.Collections.Generic;
using FeatureGenerics.Validator;
using Utility;
using FeatureGenerics.ViewModel;
using FeaturesHandler.Activity;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeDefaults;

namespace FeaturesHandler.ViewModel
{
    /// <summary>
    /// Represents the data of an MTP outdoor feature view.
    /// </summary>
    public class MTPOutdoorViewModelData : FeatureViewModel
    {
        private const int MIN_TEMPERATURE = 50;
        private bool _hasMTPExtend;
        /// <summary>
        /// The upper bound for the stop temperature; it is raised to the extended stop only when
        /// the extend option is present and a resistance other than Off is selected.
        /// </summary>
        private int _maxTemperature = DefaultValues.TemperatureStop;

        /// <summary>
        /// The smallest allowed gap between the start and stop temperatures; it narrows both
        /// schedule limits.
        /// </summary>
        public int MinValueDistance { get; set; } = DefaultValues.ConsecutiveTimeMinValue;

        public static readonly int RDIM_START = DefaultValues.RDIM_START;

        public static readonly int RDIM_STOP = DefaultValues.RDIM_END;

        /// <summary>
        /// Initializes a new instance of the <see cref="MTPOutdoorViewModelData"/> class.
        /// </summary>
        /// <param name="featureId">Feature Id.</param>
        /// <param name="readableName">Name of the readable.</param>
        /// <param name="featureVersion">The feature Version.</param>
        /// <param name="featureIdExtension">Optional feature id extension for certain feature types.</param>
        public MTPOutdoorViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Both delegates are assigned before the parameters exist; they are only stored here
            // and are called later during validation.
            ValidateModelDelegate = ScheduleStatusHelper.UpdateScheduleStatus;
            CorrectModelDelegate = ScheduleStatusHelper.AdjustScheduleDimensions;
            InitializeParameterDictionary();
            // The limits are applied before the default values are set, so the schedule starts
            // with a valid range.
            CorrectMinForResistance();
            CorrectSchedule();
        }

        /// <summary>Initializes a new instance of the <see cref="MTPOutdoorViewModelData"/> class.</summary>
        /// <param name="model">The model.</param>
        private MTPOutdoorViewModelData(MTPOutdoorViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // The cloning constructor skips the default schedule and takes the source's extend
            // flag, distance and parameters instead.
            ValidateModelDelegate = ScheduleStatusHelper.UpdateScheduleStatus;
            CorrectModelDelegate = ScheduleStatusHelper.AdjustScheduleDimensions;
            InitializeParameterDictionary();
            // Set on the field, not the property, so the property setter does not force the
            // resistance to the extended option before the copy.
            _hasMTPExtend = model.HasMTPExtend;
            MinValueDistance = model.MinValueDistance;
            // Copies the parameters last, so the source's values replace the freshly built
            // defaults.
            base.Copy(model);
        }

        /// <summary>
        /// Gets the selected resistance.
        /// </summary>
        public Parameter<int> SelectedResistance
        {
            get
            {
                return (Parameter<int>)Parameters[MTPOutdoorParameters.SelectedResistance];
            }
        }

        /// <summary>
        /// Gets the schedule.
        /// </summary>
        public MTPOutdoorSchedule Schedule
        {
            get
            {
                return (MTPOutdoorSchedule)Parameters[MTPOutdoorParameters.Schedule];
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has MTP extend.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has MTP extend; otherwise, <c>false</c>.
        /// </value>
        public bool HasMTPExtend
        {
            get
            {
                return _hasMTPExtend;
            }

            set
            {
                // A change takes effect only when the flag really changes; setting the same value
                // keeps the current selection.
                if (_hasMTPExtend != value)
                {
                    _hasMTPExtend = value;
                    ((Parameter<int>)Parameters[MTPOutdoorParameters.SelectedResistance]).Max = _hasMTPExtend ? (int)MTPOutdoorResistanceOption.ModelProtectionExtended_528 : (int)MTPOutdoorResistanceOption.PresenceDetector_480;
                    ((Parameter<int>)Parameters[MTPOutdoorParameters.SelectedResistance]).Min = (int)MTPOutdoorResistanceOption.Off;
                    // When extend is turned on, the extended resistance is selected. When it is
                    // turned off, a value above the new Max is lowered to that Max.
                    if (_hasMTPExtend)
                    {
                        ((Parameter<int>)Parameters[MTPOutdoorParameters.SelectedResistance]).Value = (int)MTPOutdoorResistanceOption.ModelProtectionExtended_528;
                    }
                    else if (((Parameter<int>)Parameters[MTPOutdoorParameters.SelectedResistance]).Value > (int)MTPOutdoorResistanceOption.PresenceDetector_480)
                    {
                        ((Parameter<int>)Parameters[MTPOutdoorParameters.SelectedResistance]).Value = (int)MTPOutdoorResistanceOption.PresenceDetector_480;
                    }
                }
            }
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>
        /// A new instance of MTPOutdoorViewModelData.
        /// </returns>
        public override object Clone()
        {
            MTPOutdoorViewModelData viewModel = new MTPOutdoorViewModelData(this);
            return viewModel;
        }

        /// <summary>
        /// Gets the available resistances.
        /// </summary>
        /// <returns>
        /// A dictionary with available resistances (the resistance option as key, the name as value).
        /// </returns>
        public Dictionary<int, string> GetAvailableResistances()
        {
            Dictionary<int, string> availableResistance = new Dictionary<int, string>();
            availableResistance.Add((int)MTPOutdoorResistanceOption.Off, StringsViewModel.Off);
            availableResistance.Add((int)MTPOutdoorResistanceOption.PresenceDetector_480, StringsViewModel.PresenceDetector480);
            if (HasMTPExtend)
            {
                availableResistance.Add((int)MTPOutdoorResistanceOption.ModelProtectionExtended_528, StringsViewModel.ModelProtection528);
            }

            return availableResistance;
        }

        /// <summary>
        /// Gets the displayable name of the selected resistance.
        /// </summary>
        /// <returns>The displayable name from available resistance depending on device version.</returns>
        public string GetDisplayableSelectedResistanceName()
        {
            // Throws KeyNotFoundException when the selected value is not among the listed options,
            // for example the extended option while HasMTPExtend is false.
            return GetAvailableResistances()[SelectedResistance.Value];
        }

        /// <summary>
        /// Compares the view model from device.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <param name="compareEnable">if set to <c>true</c> [compare enable].</param>
        /// <param name="compareConfiguration">if set to <c>true</c> [compare configuration].</param>
        /// <returns>
        ///   <c>true</c> if view model equals to the one read from the device; otherwise, <c>false</c>.
        /// </returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var viewModel = other as MTPOutdoorViewModelData;
            if (viewModel == null)
            {
                return false;
            }
            // The type check only rules out other feature types; the comparison itself uses the
            // shared parameter check and ignores HasMTPExtend.
            return EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Updates the distances, the maximum temperature and the schedule limits for the selected resistance.
        /// </summary>
        internal void UpdateResistanceDependentLimits()
        {
            // The distance and maximum are set first, because CorrectMinForResistance derives the
            // schedule limits from them.
            if (SelectedResistance.Value == (int)MTPOutdoorResistanceOption.Off)
            {
                MinValueDistance = DefaultValues.ConsecutiveTimeMinValue;
                _maxTemperature = DefaultValues.TemperatureStop;
                CorrectMinForResistance();
                return;
            }

            if (SelectedResistance.Value == (int)MTPOutdoorResistanceOption.PresenceDetector_480)
            {
                // With extend present, the presence-detector option uses the wider temperature
                // range and its own minimum gap.
                MinValueDistance = _hasMTPExtend ? DefaultValues.MinTimeDifferenceTemperature : DefaultValues.ConsecutiveTimeMinValue;
                _maxTemperature = _hasMTPExtend ? DefaultValues.TemperatureExtendedStop : DefaultValues.TemperatureStop;
                CorrectMinForResistance();
                return;
            }

            // This option keeps the current MinValueDistance, and it also resets the start and
            // stop temperatures to the extended defaults, unlike the other options.
            if (SelectedResistance.Value == (int)MTPOutdoorResistanceOption.ModelProtectionExtended_528)
            {
                _maxTemperature = _hasMTPExtend ? DefaultValues.TemperatureExtendedStop : DefaultValues.TemperatureStop;
                // Stop is written before start. The limits are still the old ones at this point
                // and are only applied by the call below.
                Schedule.TempStopDim.Value = DefaultValues.TemperatureExtendedStopDimDefault;
                Schedule.TempStartDim.Value = DefaultValues.TemperatureExtendedStartDimDefault;
                CorrectMinForResistance();
            }
        }

        /// <summary>
        /// Copies the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <exception cref="System.ArgumentException"></exception>
        public override void Copy(FeatureViewModel model)
        {
            var modelData = model as MTPOutdoorViewModelData;
            if (modelData == null)
            {
                throw new ArgumentException(AppConst.ModelDataMismatch);
            }

            MinValueDistance = modelData.MinValueDistance;
            // The field is set directly, so the resistance limits and selection are not changed
            // here; the parameter values come from base Copy.
            _hasMTPExtend = modelData.HasMTPExtend;
            base.Copy(modelData);
        }

        /// <summary>
        /// Compares the custom values of instances
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        /// True, if the values of both instances are equal
        /// </returns>
        public override bool ExtendedEquals(FeatureViewModel other)
        {
            var viewModel = other as MTPOutdoorViewModelData;
            if (viewModel == null)
            {
                return false;
            }
            // Only the extend flag is compared here; the parameters are compared elsewhere.
            return HasMTPExtend == viewModel.HasMTPExtend;
        }

        /// <summary>Initializes the parameter dictionary.</summary>
        public override sealed void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                { MTPOutdoorParameters.Schedule,            new MTPOutdoorSchedule() },
                { MTPOutdoorParameters.SelectedResistance,  new Parameter<int> (MTPOutdoorParameters.SelectedResistance,  StringsViewModel.SelectedResistance) },
            };
        }

        /// <summary>
        /// Applies the limits of the selected resistance and of the schedule.
        /// </summary>
        private void CorrectMinForResistance()
        {
            ((Parameter<int>)Parameters[MTPOutdoorParameters.SelectedResistance]).Max = _hasMTPExtend ? (int)MTPOutdoorResistanceOption.ModelProtectionExtended_528 : (int)MTPOutdoorResistanceOption.PresenceDetector_480;
            ((Parameter<int>)Parameters[MTPOutdoorParameters.SelectedResistance]).Min = (int)MTPOutdoorResistanceOption.Off;
            // Example: if MinValueDistance is 5 and _maxTemperature is 100, start may range from
            // TemperatureStart to 95, and stop from TemperatureStart+5 to 100.
            Schedule.TempStartDim.Min = DefaultValues.TemperatureStart;
            Schedule.TempStartDim.Max = _maxTemperature - MinValueDistance;
            Schedule.TempStopDim.Min = DefaultValues.TemperatureStart + MinValueDistance;
            Schedule.TempStopDim.Max = _maxTemperature;
            Schedule.DimLevel.Min = DefaultValues.RdimLevelMin_1;
            Schedule.DimLevel.Max = DefaultValues.RdimLevelMax;
        }

        /// <summary>
        /// Corrects the schedule.
        /// </summary>
        private void CorrectSchedule()
        {
            // A new model starts enabled, with the default schedule.
            _enabled = true;
            Schedule.DimLevel.Value = DefaultValues.RdimLevelMin_1;
            Schedule.TempStopDim.Value = DefaultValues.TemperatureStop;
            Schedule.TempStartDim.Value = DefaultValues.TemperatureStart;
        }
    }
}
