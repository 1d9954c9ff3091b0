/*
 * Holds the settings for dimming driven by a temperature sensor's resistance as a dictionary of
 * typed parameters, with their default values and allowed ranges. The public constructor builds
 * the dictionary, writes the defaults, and then derives the ranges. That order matters because the
 * ranges read the selected resistance entry and the beta and resistance parameters. Each
 * assignment to the resistance list puts a Custom entry first, and the selected index points into
 * that list. Clone, Copy and the device comparison let the model be duplicated and checked against
 * values read back from a device.
 */
using FeatureGenerics;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;
using Utility;
using System;
using System.Collections.Generic;

namespace FeatureMtpIndoor
{
    public class MTPIndoorViewModelData : FeatureViewModel
    {
        public const int MIN_TEMP = 50;
        public const int MAX_TEMP = 150;
        public const int MIN_DIMLEVEL = 1;
        public const int MAX_DIMLEVEL = 100;

        /// <summary>
        /// Used only for MinValueDistance's upper bound: 5 + 10 gives a maximum of 15, while the
        /// default value written at construction is 10.
        /// </summary>
        private const int MIN_VALUES_DISTANCE = 5;

        /// <summary>
        /// The sensor of a new view model, the values it starts with. The second sensor's own
        /// constants are not in the source, so it takes the same ones.
        /// </summary>
        public const int DefaultViewModelBetaValue = 3577;
        public const int DefaultViewModelResistanceValue = 12343;
        public const int DefaultViewModelSeriesResitance = 0;
        public const int SynezaViewModelBetaValue = DefaultViewModelBetaValue;
        public const int SynezaViewModelResistanceValue = DefaultViewModelResistanceValue;
        public const int SynezaViewModelSeriesResitance = DefaultViewModelSeriesResitance;

        public enum NtcOptions
        {
            Custom = 0,
            /// <summary>
            /// USER is an alias of Custom, both 0, so a switch over this enum can't list both as
            /// separate cases.
            /// </summary>
            USER = Custom,
            Ntc1 = 1,
            Ntc2 = 2,
            Ntc3 = 3,
            NTC_2k_25C_KS = 4,
            NTC_10k_25C = 5,
            NTC_22k_25C = 6,
            NTC_330k_25C = 7
        }

        /// <summary>
        /// The call order below is required: the dictionary must exist before defaults are written
        /// into it, and the ranges can only be computed once a resistance entry is selected.
        /// </summary>
        public MTPIndoorViewModelData(string featureId, string readableName, ViewModelValidator.ValidateModel modelValidator, 
            ViewModelValidator.CorrectModel modelCorrector, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            HasEnabled = false;
            ValidateModelDelegate = modelValidator;
            // Must come before ReadFromMtpIndoorView, which writes into these entries and runs the
            // AvailableResistances setter, which reads BetaValue and ResistanceValue.
            InitializeParameterDictionary();
            CorrectModelDelegate = modelCorrector;
            ReadFromMtpIndoorView();
            // Runs last because it indexes the resistance list with the selected index set just
            // before; with the defaults that is entry 0, the Custom entry.
            InitMinMaxDefaults();
        }

        /// <summary>
        /// Used only by Clone. It writes the resistance field directly instead of using the setter,
        /// so no second Custom entry is put in front of the copied one and the list keeps the
        /// source's count.
        /// </summary>
        private MTPIndoorViewModelData(MTPIndoorViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // The source's delegates are not carried over: a clone gets the
            // MtpIndoorScheduleValidator pair whatever the source was built with.
            ValidateModelDelegate = MtpIndoorScheduleValidator.ValidateViewModel;
            InitializeParameterDictionary();
            CorrectModelDelegate = MtpIndoorScheduleValidator.ValidateAndApplyViewModel;

            // Copies the entries of the source model's resistance list into a separate list.
            _availableResistances = new List<MtpIndoorResistance>(model.AvailableResistances);
            HasLedLightEngines = model.HasLedLightEngines;
            // Calls FeatureViewModel's Copy directly rather than this class's override, so the
            // InvokeViewModelChanged call made by the override does not happen while cloning.
            base.Copy(model);
        }

        public bool HasLedLightEngines { get; set; }

        // Parameters
        public MTPIndoorSchedule Schedule => (MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule];
        public Parameter<int> BetaValue => (Parameter<int>)Parameters[MTPIndoorParameters.Betavalue];
        public Parameter<int> ResistanceValue => (Parameter<int>)Parameters[MTPIndoorParameters.Resistancevalue];
        public Parameter<int> MinValueDistance => (Parameter<int>)Parameters[MTPIndoorParameters.MinValueDistance];
        public Parameter<bool> HasTurnOffPoint => (Parameter<bool>)Parameters[MTPIndoorParameters.HasTurnOffPoint];
        public Parameter<bool> LightEnginesEnabled => (Parameter<bool>)Parameters[MTPIndoorParameters.LedLightEnginesEnabled];
        public Parameter<int> SelectedResistanceIndex => (Parameter<int>)Parameters[MTPIndoorParameters.SelectedResistance];

        private readonly List<MtpIndoorResistance> _availableResistances = new List<MtpIndoorResistance>();

        public List<MtpIndoorResistance> AvailableResistances
        {
            // Returns the live list; items added through it don't update
            // SelectedResistanceIndex.Max.
            get => _availableResistances;
            set
            {
                // The list is cleared and rebuilt, so the result always has value.Count + 1
                // entries. For example, three entries passed in give four entries and a valid
                // index range of 0 to 3.
                _availableResistances.Clear();
                // The Custom entry takes a snapshot of the current beta and resistance parameter
                // values, so the parameters must hold their intended values before this setter
                // runs.
                _availableResistances.Add(new MtpIndoorResistance(NtcOptions.Custom, BetaValue.Value,
                    ResistanceValue.Value, 0, false));
                // A null value throws here, after the list has already been reduced to the Custom
                // entry alone.
                _availableResistances.AddRange(value);
                SelectedResistanceIndex.Min = 0;
                SelectedResistanceIndex.Max = _availableResistances.Count - 1;
            }
        }

        public string GetDisplayableResistanceName(NtcOptions ntcOption)
        {
            switch (ntcOption)
            {
                case NtcOptions.Custom:
                    return Strings.LocalizedText06;
                case NtcOptions.Ntc1:
                    return Strings.LocalizedText03;
                case NtcOptions.Ntc2:
                    return Strings.LocalizedText04;
                case NtcOptions.Ntc3:
                    return Strings.LocalizedText05;
                // Ntc1 to Ntc3 and Custom have display names; NTC_2k_25C_KS through NTC_330k_25C,
                // values 4 to 7, end up here and throw.
                default:
                    throw new ArgumentOutOfRangeException(Strings.LocalizedText07);
            }
        }

        public string GetDisplayableSelectedResistanceName()
        {
            // An index outside the list throws from the list indexer, and the display-name lookup
            // that follows can throw as well.
            var ntcOption = AvailableResistances[SelectedResistanceIndex.Value].Name;
            return GetDisplayableResistanceName(ntcOption);
        }

        public override object Clone()
        {
            // A new instance is built from this one, so the resistance list and the parameters are
            // not shared with the original.
            return new MTPIndoorViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable,
            bool compareConfiguration)
        {
            // Any other view model type counts as different.
            if (!(other is MTPIndoorViewModelData modelData))
            {
                return false;
            }

            bool isEqual = true;
            // Without a configuration comparison, two models of this type are always reported as
            // equal.
            if (!compareConfiguration)
            {
                return isEqual;
            }

            // The schedule is left out of the bulk comparison and checked field by field below, so
            // that RTurnOff can be compared only when it applies.
            isEqual &= ParametersAreEqualExcept(new List<string> {MTPIndoorParameters.Schedule}, modelData);
            isEqual &= Schedule.DimLevel.Value == modelData.Schedule.DimLevel.Value;
            isEqual &= Schedule.RStartDim.Value == modelData.Schedule.RStartDim.Value;
            isEqual &= Schedule.RStopDim.Value == modelData.Schedule.RStopDim.Value;
            // The decision uses this model's flag. A difference in HasTurnOffPoint itself is
            // already caught by the parameter comparison above.
            if (HasTurnOffPoint.Value)
            {
                isEqual &= Schedule.RTurnOff.Value == modelData.Schedule.RTurnOff.Value;
            }

            return isEqual;
        }

        public override void Copy(FeatureViewModel model)
        {
            if (!(model is MTPIndoorViewModelData viewModelData))
            {
                throw new ArgumentException("MtpIndoorViewModel::EqualsViewFunctionFromData(): ViewModel not typeof " +
                                            nameof(MTPIndoorViewModelData));
            }

            base.Copy(viewModelData);
            HasLedLightEngines = viewModelData.HasLedLightEngines;
            // The notification is raised only after both the base values and the flag are in
            // place.
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Sealed, so the call from the constructors always runs this body and never a derived
        /// override.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // Replaces the whole dictionary with new parameter objects, so any earlier values are
            // discarded. This is why it runs before defaults are written or copied.
            Parameters = new Dictionary<string, Parameter>
            {
                {MTPIndoorParameters.Schedule, new MTPIndoorSchedule()},
                {MTPIndoorParameters.Betavalue, new Parameter<int>(MTPIndoorParameters.Betavalue, Strings.LocalizedText09)},
                {
                    MTPIndoorParameters.Resistancevalue,
                    new Parameter<int>(MTPIndoorParameters.Resistancevalue, Strings.LocalizedText14)
                    {
                        Unit = FeatureGenericStrings.ViewModel_Ohm
                    }
                },
                {
                    MTPIndoorParameters.MinValueDistance,
                    new Parameter<int>(MTPIndoorParameters.MinValueDistance, Strings.LocalizedText13)
                },
                {
                    MTPIndoorParameters.HasTurnOffPoint,
                    new Parameter<bool>(MTPIndoorParameters.HasTurnOffPoint, Strings.LocalizedText11)
                },
                {
                    MTPIndoorParameters.SelectedResistance,
                    new Parameter<int>(MTPIndoorParameters.SelectedResistance, Strings.LocalizedText18)
                },
                {
                    MTPIndoorParameters.LedLightEnginesEnabled,
                    new Parameter<bool>(MTPIndoorParameters.LedLightEnginesEnabled, Strings.LocalizedText12)
                }
            };
        }

        protected void InitMinMaxDefaults()
        {
            // The selected index must already be within the list; the constructor sets it to 0
            // just before this runs.
            MtpIndoorResistance resistance = _availableResistances[SelectedResistanceIndex.Value];
            // A Custom entry uses the live parameters rather than its stored snapshot, so edits
            // made after the list was built still count. Named sensors use their own stored
            // values.
            int beta = resistance.Name == NtcOptions.Custom
                ? ((Parameter<int>)Parameters[MTPIndoorParameters.Betavalue]).Value
                : resistance.BetaValue;
            int resistanceValue = resistance.Name == NtcOptions.Custom
                ? ((Parameter<int>)Parameters[MTPIndoorParameters.Resistancevalue]).Value
                : resistance.ResistanceValue;
            int seriesResistor = resistance.SeriesResistor;

            ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).DimLevel.Min = MIN_DIMLEVEL;
            ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).DimLevel.Max = MAX_DIMLEVEL;

            // The bounds shared by RStartDim, RStopDim and RTurnOff are the resistances at 50 and
            // 150 degrees for the chosen sensor. The 50-degree result becomes each Min and the
            // 150-degree result each Max.
            int min = Calculation.TemperatureToResistance(MIN_TEMP, beta, resistanceValue, seriesResistor);
            int max = Calculation.TemperatureToResistance(MAX_TEMP, beta, resistanceValue, seriesResistor);
            ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).RStartDim.Max = max;
            ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).RStartDim.Min = min;
            ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).RStopDim.Max = max;
            ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).RStopDim.Min = min;
            ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).RTurnOff.Max = max;
            ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).RTurnOff.Min = min;
            ((Parameter<int>)Parameters[MTPIndoorParameters.MinValueDistance]).Min = 0;
            ((Parameter<int>)Parameters[MTPIndoorParameters.MinValueDistance]).Max = MIN_VALUES_DISTANCE + 10;
            ((Parameter<int>)Parameters[MTPIndoorParameters.Resistancevalue]).Min = 1;
            ((Parameter<int>)Parameters[MTPIndoorParameters.Resistancevalue]).Max = 65535;
            ((Parameter<int>)Parameters[MTPIndoorParameters.Betavalue]).Min = 0;
            ((Parameter<int>)Parameters[MTPIndoorParameters.Betavalue]).Max = 5000;
            ((Parameter<int>)Parameters[MTPIndoorParameters.SelectedResistance]).Max = _availableResistances.Count - 1;
            ((Parameter<int>)Parameters[MTPIndoorParameters.SelectedResistance]).Min = 0;
            ((Parameter<bool>) Parameters[MTPIndoorParameters.LedLightEnginesEnabled]).Min = false;
            ((Parameter<bool>)Parameters[MTPIndoorParameters.LedLightEnginesEnabled]).Max = true;
        }

        private void ReadFromMtpIndoorView()
        {
            // The backing field is set directly, while HasEnabled was set to false just before
            // this call.
            _enabled = true;
            ((MTPIndoorSchedule) Parameters[MTPIndoorParameters.Schedule]).RStartDim.Value = 25;
            ((MTPIndoorSchedule) Parameters[MTPIndoorParameters.Schedule]).RStopDim.Value = 12;
            ((MTPIndoorSchedule) Parameters[MTPIndoorParameters.Schedule]).DimLevel.Value = 1;
            ((MTPIndoorSchedule) Parameters[MTPIndoorParameters.Schedule]).RTurnOff.Value = 25;
            ((Parameter<bool>) Parameters[MTPIndoorParameters.HasTurnOffPoint]).Value = true;
            ((Parameter<int>) Parameters[MTPIndoorParameters.MinValueDistance]).Value = 10;
            ((Parameter<int>) Parameters[MTPIndoorParameters.Resistancevalue]).Value = DefaultViewModelResistanceValue;
            ((Parameter<int>) Parameters[MTPIndoorParameters.Betavalue]).Value = DefaultViewModelBetaValue;
            ((Parameter<bool>) Parameters[MTPIndoorParameters.LedLightEnginesEnabled]).Value = false;
            // Beta and resistance are written above before this assignment, so the Custom entry
            // captures 3577 and 12343. The empty list leaves Custom as the only entry.
            AvailableResistances = new List<MtpIndoorResistance>();
            ((Parameter<int>) Parameters[MTPIndoorParameters.SelectedResistance]).Value = 0;

            HasLedLightEngines = false;
        }
    }
}
