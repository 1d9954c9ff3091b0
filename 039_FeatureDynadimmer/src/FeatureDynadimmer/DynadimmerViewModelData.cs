/*
 * Holds the view-model state for a dimming schedule feature: a few display and capability flags
 * plus a dictionary of typed parameters (midnight offset, time-based mode, minimum dim level,
 * override switch and a container of scenes). The constructors build that dictionary through
 * InitializeParameterDictionary before anything reads or writes a parameter, and the typed
 * properties are casts over those entries. InitTimeBasedValue normalizes scene dates for display,
 * while AddScene and NewSchedule edit the schedule. Clone, Copy and the two equality methods carry
 * or compare the flags, with the parameter values handled through the base class.
 */
using System;
using System.Collections.Generic;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace FeatureDynadimmer
{
    public class DynadimmerViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Hour window of the graph: in time-based mode it spans 0 to 24 on one day; otherwise it
        /// runs from 15:00 to 10:00 on the following day, so the end hour is smaller than the
        /// start.
        /// </summary>
        public const int TIME_BASED_START_HOUR = 0;
        public const int TIME_BASED_END_HOUR = 24;
        public const int NOT_TIME_BASED_START_HOUR = 15;
        public const int NOT_TIME_BASED_END_HOUR = 10;

        /// <summary>
        /// Starting value for MaxNumberOfScenes on a freshly constructed model; the copy
        /// constructor takes the source's value instead.
        /// </summary>
        private const int DEFAULT_MAX_NUMBER_OF_SCENES = 5;

        public DynadimmerViewModelData(
            string featureId,
            string readableName,
            int featureVersion = 1,
            int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            FillStartOfGraph = true;
            // Must run before the casts below, because it replaces the whole dictionary and would
            // drop any ranges or values set earlier.
            InitializeParameterDictionary();
            ValidateModelDelegate = SceneScheduleHelper.ValidateSchedule;
            CorrectModelDelegate = SceneScheduleHelper.SortAndValidateSchedule;
            MaxNumberOfScenes = DEFAULT_MAX_NUMBER_OF_SCENES;
            ClipToMinDimLevel = false;
            TimeBasedType = DynadimTimeBased.TimeBased;
            ((Parameter<int>)Parameters[DynadimParameters.MidnightOffset]).Min = -60;
            ((Parameter<int>)Parameters[DynadimParameters.MidnightOffset]).Max = 60;
            ((Parameter<int>)Parameters[DynadimParameters.MinDimLevel]).Min = 0;
            ((Parameter<int>)Parameters[DynadimParameters.MinDimLevel]).Max = 84;
            ((Parameter<int>)Parameters[DynadimParameters.MidnightOffset]).Value = 0;
            ((Parameter<bool>)Parameters[DynadimParameters.TimeBased]).Value = false;
            ((Parameter<int>)Parameters[DynadimParameters.MinDimLevel]).Value = 0;
            _enabled = false;
            ((Parameter<bool>)Parameters[DynadimParameters.Override]).Value = false;
            HasOverride = false;
        }

        /// <summary>
        /// Builds a new parameter dictionary before handing the source to base.Copy, so the clone
        /// owns its own Parameter instances rather than sharing the source's.
        /// </summary>
        private DynadimmerViewModelData(DynadimmerViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            FillStartOfGraph = model.FillStartOfGraph;
            HasFadeTime = model.HasFadeTime;
            ClipToMinDimLevel = model.ClipToMinDimLevel;
            ValidateModelDelegate = SceneScheduleHelper.ValidateSchedule;
            CorrectModelDelegate = SceneScheduleHelper.SortAndValidateSchedule;
            NumberOfScenes = model.NumberOfScenes;
            MaxNumberOfScenes = model.MaxNumberOfScenes;
            TimeBasedType = model.TimeBasedType;
            HasOverride = model.HasOverride;
            InitializeParameterDictionary();
            base.Copy(model);
        }

        public int MaxNumberOfScenes { get; set; }

        public int NumberOfScenes { get; set; }

        public bool HasFadeTime { get; set; }

        public DynadimTimeBased TimeBasedType { get; set; }

        public bool HasOverride { get; set; }

        public bool FillStartOfGraph { get; set; }

        public bool ClipToMinDimLevel { get; set; }

        /// <summary>
        /// Depends on the current TimeBased parameter value, so it changes as soon as that flag is
        /// toggled.
        /// </summary>
        public int StartHour => TimeBased.Value
            ? TIME_BASED_START_HOUR
            : NOT_TIME_BASED_START_HOUR;

        public int EndHour => TimeBased.Value
            ? TIME_BASED_END_HOUR
            : NOT_TIME_BASED_END_HOUR;

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Needs to be an instance member for WPF XAML binding")]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public Parameter<int> MidnightOffset
        {
            // Typed view over the dictionary entry; the cast holds because
            // InitializeParameterDictionary registers this key as a Parameter<int>.
            get { return (Parameter<int>)Parameters[DynadimParameters.MidnightOffset]; }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Needs to be an instance member for WPF XAML binding")]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public Parameter<bool> OverrideEnabled
        {
            get { return (Parameter<bool>)Parameters[DynadimParameters.Override]; }
        }

        /// <summary>
        /// If true enable TimeMode. This mode makes the scenes in
        /// the schedule apply to a fixed time of day, rather than
        /// run relative to a variable midnight.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Needs to be an instance member for WPF XAML binding")]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public Parameter<bool> TimeBased
        {
            get { return (Parameter<bool>)Parameters[DynadimParameters.TimeBased]; }
        }

        /// <summary>
        /// Sets the lowest allowed dim level.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Needs to be an instance member for WPF XAML binding")]
        public Parameter<int> MinDimLevel
        {
            get { return (Parameter<int>)Parameters[DynadimParameters.MinDimLevel]; }
        }

        /// <summary>
        /// Gets the dyndadimmer schedule.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Needs to be an instance member for WPF XAML binding")]
        public ContainerParameter<DynadimScene> Schedule
        {
            get { return (ContainerParameter<DynadimScene>)Parameters[DynadimParameters.Schedule]; }
        }

        public override object Clone()
        {
            return new DynadimmerViewModelData(this);
        }

        /// <summary>
        /// Maps each entry's Label to its Weight; ToDictionary throws if two entries share a label.
        /// </summary>
        public Dictionary<string, int> GetCountryList() =>
            EntryTable.BuildEntries()
                .ToDictionary(
                    country => country.Label,
                    country => country.Weight);

        /// <summary>
        /// Call before displaying the values to the user.
        /// In time based mode all scenes are put on the same day; otherwise
        /// scenes before the start hour are moved to the next day.
        /// </summary>
        public void InitTimeBasedValue()
        {
            // A model whose TimeBasedType does not allow time-based operation always ends up with
            // the flag off, which also switches StartHour to 15.
            if (TimeBasedType != DynadimTimeBased.TimeBased)
            {
                TimeBased.Value = false;
            }

            // Work on a clone of the schedule; the original is only changed by the final copy.
            var ownSchedule = (ContainerParameter<DynadimScene>)Schedule.Clone();
            // Only the clone's scenes are edited here.
            foreach (DynadimScene p in ownSchedule.Parameters)
            {
                if (TimeBased.Value)
                {
                    // All scenes apply to the same day
                    p.Time.Value = new DateTime(1, 1, 1, p.Time.Value.Hour, p.Time.Value.Minute, 0);
                    continue;
                }

                DateTime hrMn = p.Time.Value;

                // Scenes before the start hour belong to the next day
                if (hrMn.Hour < StartHour && hrMn.Day == 1)
                {
                    p.Time.Value = new DateTime(1, 1, 2, hrMn.Hour, hrMn.Minute, 0);
                }
            }

            // Ordering comes from DynadimScene's own comparison, applied after the dates are
            // adjusted so next-day scenes follow the evening ones.
            ownSchedule.Parameters.Sort();

            ((Parameter)Schedule).Copy(ownSchedule);
        }

        /// <summary>
        /// Appends one scene with a fade time of 0, deriving its time and level from the last scene
        /// in the list, or from StartHour when the list is empty.
        /// </summary>
        public void AddScene()
        {
            var newParam = new DynadimScene();

            if (Schedule.Parameters.Count <= 0)
            {
                // First scene starts at the start of the graph
                newParam.Time.Value = new DateTime(1, 1, 1, StartHour, 0, 0);
                // The new scene starts at level 84; MinDimLevel also tops out at 84.
                newParam.DimLevel.Value = 84;
            }
            else
            {
                var lastParam = Schedule.Parameters.Last();

                // Follow on from the last scene
                newParam.Time.Value = lastParam.Time.Value.AddHours(1);
                // Wraps at 84: a last level of 80 gives 90 % 84 = 6, and 74 gives 0.
                newParam.DimLevel.Value = (lastParam.DimLevel.Value + 10) % 84;
            }

            newParam.FadeTime.Value = 0;

            Schedule.Parameters.Add(newParam);
        }

        /// <summary>
        /// Replaces every scene with one 23:00 scene at level 100 and no fade, building it on a
        /// clone and then copying it in.
        /// </summary>
        public void NewSchedule()
        {
            var ownSchedule = (ContainerParameter<DynadimScene>)Schedule.Clone();

            var testParam = new DynadimScene();

            ownSchedule.Parameters.Clear();
            testParam.Time.Value = new DateTime(1, 1, 1, 23, 0, 0);
            testParam.DimLevel.Value = 100;
            testParam.FadeTime.Value = 0;
            ownSchedule.Parameters.Add(testParam);

            ((Parameter)Schedule).Copy(ownSchedule);
        }

        /// <summary>
        /// Always checks HasEnabled and FeatureVersion; the enabled state and the configuration are
        /// checked only when the matching flag is set.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // A null argument or a different model type makes the cast yield null, and the method
            // returns false.
            var otherModel = other as DynadimmerViewModelData;

            if (ReferenceEquals(otherModel, null))
            {
                return false;
            }

            var isEqual =
                HasEnabled == otherModel.HasEnabled &&
                FeatureVersion == otherModel.FeatureVersion;

            if (compareEnable)
            {
                isEqual = isEqual && FeatureEnabled == otherModel.FeatureEnabled;
            }

            if (!compareConfiguration)
            {
                return isEqual;
            }

            // StartHour and EndHour come from TimeBased, so this also catches a change in
            // time-based mode; MinDimLevel is the one parameter left out of the comparison.
            isEqual = isEqual
                && HasFadeTime == otherModel.HasFadeTime
                && TimeBasedType == otherModel.TimeBasedType
                && StartHour == otherModel.StartHour
                && FillStartOfGraph == otherModel.FillStartOfGraph
                && EndHour == otherModel.EndHour
                && HasOverride == otherModel.HasOverride
                && ParametersAreEqualExcept(new List<string> { DynadimParameters.MinDimLevel }, otherModel);

            return isEqual;
        }

        public override void Copy(FeatureViewModel model)
        {
            // Null and other model types both leave otherModel null and throw.
            var otherModel = model as DynadimmerViewModelData;
            if (otherModel == null)
            {
                throw new ArgumentException("Model is not specified with same type");
            }

            // FillStartOfGraph is set before base.Copy and the other flags after it; listeners are
            // notified only once all of them are in place.
            FillStartOfGraph = otherModel.FillStartOfGraph;
            base.Copy(otherModel);
            HasOverride = otherModel.HasOverride;
            TimeBasedType = otherModel.TimeBasedType;
            HasFadeTime = otherModel.HasFadeTime;
            InvokeViewModelChanged(false);
        }

        #region ExtendedEquals

        /// <summary>
        /// Compares only the flags and derived hours; parameter values such as the schedule are not
        /// part of this check.
        /// </summary>
        public override bool ExtendedEquals(FeatureViewModel other)
        {
            var otherModel = other as DynadimmerViewModelData;
            if (ReferenceEquals(otherModel, null))
            {
                return false;
            }

            return
                HasFadeTime == otherModel.HasFadeTime &&
                TimeBasedType == otherModel.TimeBasedType &&
                (HasOverride == otherModel.HasOverride)
                && FillStartOfGraph == otherModel.FillStartOfGraph
                && StartHour == otherModel.StartHour
                && EndHour == otherModel.EndHour;
        }
        #endregion
        /// <summary>
        /// Sealed so the constructors can call it safely; each call creates new, default parameters
        /// under the DynadimParameters keys, and the schedule container is created with an empty
        /// label.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                { DynadimParameters.MidnightOffset, new Parameter<int>(DynadimParameters.MidnightOffset, Strings.ResourceText1){ Unit=FeatureGenericStrings.ViewModel_Minutes } },
                { DynadimParameters.TimeBased, new Parameter<bool>(DynadimParameters.TimeBased, Strings.ResourceText8) },
                { DynadimParameters.MinDimLevel, new Parameter<int>(DynadimParameters.MinDimLevel, Strings.ResourceText2) { Unit = FeatureGenericStrings.ViewModel_Percentage } },
                { DynadimParameters.Schedule, new ContainerParameter<DynadimScene>(DynadimParameters.Schedule, "") },
                { DynadimParameters.Override, new Parameter<bool>(DynadimParameters.Override, Strings.ResourceText3) },
            };
        }
    }

}
