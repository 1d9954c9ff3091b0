/*
 * Holds the active cooling feature's settings as a parameter dictionary containing a fan schedule,
 * a beta value and a resistance value, and derives a temperature view of the schedule from them.
 * The constructor builds the dictionary, writes default values and then sets min and max limits
 * that depend on those values, so that order must be kept. Copy takes over another model's
 * parameters and recomputes TempSchedule from the schedule's two resistances, clipped to 0..150.
 * Only after that does it raise the change event. Clone goes through a private copy constructor
 * that copies parameters without recalculating or notifying.
 */
using System;
using System.Collections.Generic;
using FeatureGenerics.ViewModel;
using Utility;
using FeatureGenerics;
using FeatureGenerics.Validator;

namespace FeatureActiveCooling
{
    public class ActiveCoolingViewModelData : FeatureViewModel
    {
        #region Constants

        /// <summary>
        /// Bounds for the derived temperatures in TempSchedule; InitMinMaxDefaults also passes
        /// these two to TemperatureToResistance to get the limits for both schedule resistances.
        /// </summary>
        public const int MIN_TEMP = 0;
        public const int MAX_TEMP = 150;
        /// <summary>
        /// Upper limit for all three fan levels, in either limit mode.
        /// </summary>
        public const int MAX_DIMLEVEL = 100;
        #endregion

        #region Constructors

        /// <summary>
        /// The steps run in a fixed order: the dictionary must exist before defaults are written,
        /// and InitMinMaxDefaults reads the beta, resistance and level defaults, so it comes last.
        /// TempSchedule is not recalculated here, so it keeps its initial values until Copy runs.
        /// </summary>
        public ActiveCoolingViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            HasEnabled = true;
            TempSchedule = new ActiveCoolingTempSchedule();

            // Both constructors assign the same rule delegates, so a clone validates and corrects
            // like its source.
            ValidateModelDelegate = FanScheduleRules.ValidateFanLevels;
            CorrectModelDelegate = FanScheduleRules.ValidateAndRecalculate;

            InitializeParameterDictionary();
            InitializeFeatureData();

            // Visibility of the Schedule parameter picks whether the fan level limits follow each
            // other or are each only capped at MAX_DIMLEVEL.
            InitMinMaxDefaults(ViewVisibilities[ActiveCoolingParameters.Schedule] == ViewVisibility.Visible);
        }

        // Copy-Constructor
        private ActiveCoolingViewModelData(ActiveCoolingViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // A new TempSchedule, so the clone never shares that object with its source.
            TempSchedule = new ActiveCoolingTempSchedule();
            ValidateModelDelegate = FanScheduleRules.ValidateFanLevels;
            CorrectModelDelegate = FanScheduleRules.ValidateAndRecalculate;
            InitializeParameterDictionary();
            // Calls the base Copy rather than this class's override, so cloning runs no
            // temperature recalculation and raises no change event.
            base.Copy(model);
        }

        #endregion

        #region Properties

        public ActiveCoolingSchedule Schedule
        {
            // Each property casts its dictionary entry; the entry types are fixed by
            // InitializeParameterDictionary.
            get { return (ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]; }
        }

        public Parameter<int> BetaValue
        {
            get { return (Parameter<int>)Parameters[ActiveCoolingParameters.Betavalue]; }
        }

        public Parameter<int> ResistanceValue
        {
            get { return (Parameter<int>)Parameters[ActiveCoolingParameters.Resistancevalue]; }
        }

        public ActiveCoolingTempSchedule TempSchedule { get; set; }
        #endregion

        #region Methods

        public override object Clone()
        {
            return new ActiveCoolingViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var model = other as ActiveCoolingViewModelData;
            // Only another ActiveCoolingViewModelData can be equal; for any other type or null the
            // result is false without comparing parameters.
            if (model != null)
            {
                return EqualsWithParams(other, compareEnable, compareConfiguration);
            }
            return false;
        }

        public override void Copy(FeatureViewModel model)
        {
            var coolingViewModel = model as ActiveCoolingViewModelData;
            // The as cast also yields null for a null argument, so null throws ArgumentException
            // too.
            if (coolingViewModel == null)
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, "ActiveCoolingViewModelData"));
            }

            base.Copy(coolingViewModel);

            CalculateTempvalues();

            // Listeners are told of the change only after the temperatures are recalculated, so
            // they read TempSchedule as it follows from the copied values.
            InvokeViewModelChanged(true);
        }

        /// <summary>
        /// Sealed, so the calls from both constructors always run this version; each call replaces
        /// the whole dictionary, dropping any earlier parameters.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
                             {
                                 { ActiveCoolingParameters.Schedule, new ActiveCoolingSchedule()},
                                 { ActiveCoolingParameters.Betavalue, new Parameter<int>(ActiveCoolingParameters.Betavalue, Strings.ActiveCooling_BetaValueDescription) { Unit = FeatureGenericStrings.ViewModel_Kelvin } },
                                 { ActiveCoolingParameters.Resistancevalue, new Parameter<int>(ActiveCoolingParameters.Resistancevalue, Strings.ActiveCooling_ResistanceValueDescription) { Unit = FeatureGenericStrings.ViewModel_Ohm } }
                             };
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Passes the fan-max and fan-start resistances with the current beta and resistance values
        /// to ResistanceToTemperature, then clips each result to MIN_TEMP..MAX_TEMP; for example a
        /// result of 162 becomes 150 and -5 becomes 0.
        /// </summary>
        protected void CalculateTempvalues()
        {
            var schedule = ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]);
            var betaValue = ((Parameter<int>)Parameters[ActiveCoolingParameters.Betavalue]).Value;
            var resistanceValue = ((Parameter<int>)Parameters[ActiveCoolingParameters.Resistancevalue]).Value;
            var maxTemp = Utility.Calculation.ResistanceToTemperature(schedule.RFanMaxTemperature.Value, betaValue, resistanceValue, 0);
            var startTemp = Utility.Calculation.ResistanceToTemperature(schedule.RFanStartTemperature.Value, betaValue, resistanceValue, 0);
            maxTemp = Validation.Clip(maxTemp, MIN_TEMP, MAX_TEMP);
            startTemp = Validation.Clip(startTemp, MIN_TEMP, MAX_TEMP);
            TempSchedule.FanMax = maxTemp;
            TempSchedule.FanStart = startTemp;
        }

        /// <summary>
        /// With variableScheduleValues the three levels limit each other so that min is at most
        /// start, start at most max and max at most 100, as far as each neighbour is valid; with
        /// the defaults 0, 30 and 100 this gives FanMinLevel 0..30, FanStartLevel 0..100 and
        /// FanMaxLevel 30..100. Otherwise each level is only capped at MAX_DIMLEVEL.
        /// </summary>
        protected void InitMinMaxDefaults(bool variableScheduleValues)
        {
            var betaValue = ((Parameter<int>)Parameters[ActiveCoolingParameters.Betavalue]).Value;
            var resistanceValue = ((Parameter<int>)Parameters[ActiveCoolingParameters.Resistancevalue]).Value;

            // The resistance from MIN_TEMP becomes the upper bound and the one from MAX_TEMP the
            // lower bound, and both schedule resistances get this same range.
            var maxResistance = Utility.Calculation.TemperatureToResistance(MIN_TEMP, betaValue, resistanceValue, 0);
            var minResistance = Utility.Calculation.TemperatureToResistance(MAX_TEMP, betaValue, resistanceValue, 0);

            var maxDimlevel = MAX_DIMLEVEL;

            if (variableScheduleValues)
            {
                // Values are read before any limit changes, so every limit uses the level as it
                // stood on entry.
                var maxFanMinLevel = ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanMinLevel.Value;
                var maxFanStartLevel = ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanStartLevel.Value;
                maxDimlevel = ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanMaxLevel.Value;

                ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanMinLevel.Min = 0;

                // Each limit taken from a neighbour is set only when that neighbour reports
                // IsValid; the checks run after earlier limits were applied, so their order
                // matters.
                if (((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanStartLevel.IsValid)
                {
                    ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanMinLevel.Max = maxFanStartLevel;
                }

                if (((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanMinLevel.IsValid)
                {
                    ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanStartLevel.Min = maxFanMinLevel;
                }

                if (((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanMaxLevel.IsValid)
                {
                    ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanStartLevel.Max = maxDimlevel;
                }

                if (((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanStartLevel.IsValid)
                {
                    ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanMaxLevel.Min = maxFanStartLevel;
                }

                ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanMaxLevel.Max = MAX_DIMLEVEL;
            }
            else
            {
                ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanMinLevel.Max = MAX_DIMLEVEL;
                ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanStartLevel.Max = MAX_DIMLEVEL;
                ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanMaxLevel.Max = MAX_DIMLEVEL;
            }

            ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).RFanMaxTemperature.Max = (int)maxResistance;
            ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).RFanStartTemperature.Min = (int)minResistance;
            ((Parameter<int>)Parameters[ActiveCoolingParameters.Resistancevalue]).Min = NumericTables.GetInt(17);
            ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).RFanStartTemperature.Max = (int)maxResistance;
            ((Parameter<int>)Parameters[ActiveCoolingParameters.Betavalue]).Min = 3000;
            ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).RFanMaxTemperature.Min = (int)minResistance;
            ((Parameter<int>)Parameters[ActiveCoolingParameters.Betavalue]).Max = NumericTables.GetInt(17);
            ((Parameter<int>)Parameters[ActiveCoolingParameters.Resistancevalue]).Max = 11000;
        }

        /// <summary>
        /// Writes defaults that InitMinMaxDefaults then derives limits from; only the public
        /// constructor calls this, while Clone takes values from the source instead.
        /// </summary>
        private void InitializeFeatureData()
        {
            ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanMinLevel.Value = 0;
            ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanStartLevel.Value = 30;
            ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).FanMaxLevel.Value = 100;
            ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).RFanMaxTemperature.Value = NumericTables.GetInt(21);
            ((ActiveCoolingSchedule)Parameters[ActiveCoolingParameters.Schedule]).RFanStartTemperature.Value = 5542;
            ((Parameter<int>)Parameters[ActiveCoolingParameters.Betavalue]).Value = 4500;
            ((Parameter<int>)Parameters[ActiveCoolingParameters.Resistancevalue]).Value = 3300;
        }
        #endregion
    }
}
