/*
 * A configuration view model for one mode of a wireless light feature. It keeps every setting as
 * an entry in the inherited Parameters dictionary, keyed by LookupStrings labels, and the typed
 * properties read those entries back by casting. The constructor builds the dictionary and sets
 * ranges and starting values. The DeviceSpecificDefaults setter then overwrites the values for the
 * stored mode. Clone, Copy and the equality methods carry the mode and the retention-time flag
 * alongside the parameter values.
 */
using FeatureGenerics.ViewModel;
using FeaturesHandler.ViewModelDefaults;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;
using System.Collections.Generic;
using System.Linq;

namespace FeaturesHandler.ViewModel
{
    public class ActiLumeWirelessModeViewModelData : FeatureViewModel
    {
        #region Properties
        /// <summary>
        /// Mode is fixed at construction and changes only through Copy. It selects which values
        /// DeviceSpecificDefaults reads from the defaults source.
        /// </summary>
        public int Mode => _mode;
        private int _mode;

        public bool HasRetentionTime { get; set; }

        /// <summary>
        /// Each typed property casts a dictionary entry, so it throws until
        /// InitializeParameterDictionary has run. A label mapped to the wrong Parameter type would
        /// fail here with an InvalidCastException.
        /// </summary>
        public Parameter<int> HoldTimer => (Parameter<int>)Parameters[LookupStrings.DisplayLabelOne];
        public Parameter<int> ProlongTimer => (Parameter<int>)Parameters[LookupStrings.DisplayLabelTwo];
        public Parameter<int> LightStatus => (Parameter<int>)Parameters[LookupStrings.DisplayLabelFour];
        public Parameter<int> ProlongTimeBackgroundLevel => (Parameter<int>)Parameters[LookupStrings.DisplayLabelFive];
        public Parameter<bool> ProlongTimeInfinite => (Parameter<bool>)Parameters[LookupStrings.DisplayLabelThree];
        public Parameter<int> CalibratedSetpoint => (Parameter<int>)Parameters[LookupStrings.DisplayLabelSeven];
        public Parameter<int> RetentionTime => (Parameter<int>)Parameters[LookupStrings.DisplayLabelEight];
        public ContainerParameter<ActiLumeWirelessModeGroupData> GroupData => (ContainerParameter<ActiLumeWirelessModeGroupData>)Parameters[LookupStrings.DisplayLabelSix];
        #endregion

        /// <summary>
        /// Sets how many group entries the container holds and how many the defaults setter fills;
        /// with 1, only index 0 exists.
        /// </summary>
        private const int NUMBER_OF_GROUPS = 1;

        public ActiLumeWirelessModeViewModelData(string featureId, string readableName, int mode, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            _mode = mode;

            // Only feature versions above 1 use the retention time; at version 1 the entry still
            // exists but keeps its unset range and is never filled.
            if (featureVersion > 1) HasRetentionTime = true;
            HasEnabled = false;

            // This must come before any property access below, because the properties read from
            // the dictionary it creates.
            InitializeParameterDictionary();
            HoldTimer.Value = ActiLumeWirelessModeViewModelDefaults.MinHoldTimer;
            HoldTimer.Min = ActiLumeWirelessModeViewModelDefaults.MinHoldTimer;
            HoldTimer.Max = ActiLumeWirelessModeViewModelDefaults.MaxHoldTimer;

            ProlongTimeInfinite.Value = false;
            ProlongTimer.Value = 0;
            ProlongTimer.Min = ActiLumeWirelessModeViewModelDefaults.MinProlongTimer;
            ProlongTimer.Max = ActiLumeWirelessModeViewModelDefaults.MaxProlongTimer;

            Dictionary<int, string> lightStatusValues = ActiLumeWirelessModeViewModelDefaults.LightStatusValues;
            // The light-status range spans the keys of the LightStatusValues map, and the value
            // starts at the lowest key. An empty map would make Min() throw.
            LightStatus.Value = lightStatusValues.Keys.Min();
            LightStatus.Min = lightStatusValues.Keys.Min();
            LightStatus.Max = lightStatusValues.Keys.Max();

            ProlongTimeBackgroundLevel.Value = ActiLumeWirelessModeViewModelDefaults.MinBackgroundLevel;
            ProlongTimeBackgroundLevel.Min = ActiLumeWirelessModeViewModelDefaults.MinBackgroundLevel;
            ProlongTimeBackgroundLevel.Max = ActiLumeWirelessModeViewModelDefaults.MaxBackgroundLevel;

            CalibratedSetpoint.Value = ActiLumeWirelessModeViewModelDefaults.MinCalibratedSetpoint;
            CalibratedSetpoint.Min = ActiLumeWirelessModeViewModelDefaults.MinCalibratedSetpoint;
            CalibratedSetpoint.Max = ActiLumeWirelessModeViewModelDefaults.MaxCalibratedSetpoint;
            if (HasRetentionTime)
            {
                RetentionTime.Min = ActiLumeWirelessModeViewModelDefaults.RetentionTime.Keys.Min();
                RetentionTime.Max = ActiLumeWirelessModeViewModelDefaults.RetentionTime.Keys.Max();
            }
        }

        /// <summary>
        /// Backs Clone. It rebuilds a fresh parameter dictionary so the copy does not share
        /// Parameter objects with the source, then passes the source to base.Copy.
        /// </summary>
        private ActiLumeWirelessModeViewModelData(ActiLumeWirelessModeViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            _mode = model.Mode;
            HasRetentionTime = model.HasRetentionTime;
            InitializeParameterDictionary();
            base.Copy(model);
        }

        /// <summary>
        /// Write-only property that loads device-specific values for the stored mode into every
        /// parameter.
        /// </summary>
        public IActiLumeWirelessModeDeviceSpecificDefaults DeviceSpecificDefaults
        {
            set
            {

                HoldTimer.Value = value.GetHoldTimer(_mode);

                int prolongTimer = value.GetProlongTimer(_mode);
                // A prolong timer equal to the integer ResourceReader returns for this key is
                // stored as the infinite flag with the timer at 0. Any other value, such as 30,
                // becomes ProlongTimer 30 with the flag false.
                if (prolongTimer == ResourceReader.GetInt(85))
                {
                    ProlongTimer.Value = 0;
                    ProlongTimeInfinite.Value = true;
                }
                else
                {
                    ProlongTimeInfinite.Value = false;
                    ProlongTimer.Value = prolongTimer;
                }
                LightStatus.Value = value.GetLightStatus(_mode);
                ProlongTimeBackgroundLevel.Value = value.GetBackgroundLevel(_mode);
                CalibratedSetpoint.Value = value.GetCalibratedSetpoint(_mode);
                // The retention time is loaded only when this feature version has one, matching
                // the range setup in the constructor.
                if (HasRetentionTime) RetentionTime.Value = value.GetRetentionTime(_mode);
                for (int group = 0; group < NUMBER_OF_GROUPS; group++)
                {
                    GroupData.Parameters[group].OccupancyMode.Value = value.GetOccupancyMode(_mode, group);
                }
            }
        }

        public override object Clone() => new ActiLumeWirelessModeViewModelData(this);

        /// <summary>
        /// Compares the feature metadata first, then the enable state and the configuration only
        /// when asked.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            if (!(other is ActiLumeWirelessModeViewModelData data)) return false;
            bool result = HasEnabled == data.HasEnabled;
            result &= FeatureVersion == data.FeatureVersion;
            result &= Mode == data.Mode;
            result &= HasRetentionTime.Equals(data.HasRetentionTime);
            if (compareEnable) result &= FeatureEnabled == data.FeatureEnabled;
            if (compareConfiguration)
            {
                // The prolong timer is left out of the general comparison. The infinite flag is
                // still compared there, so a difference in the flag makes the result false on its
                // own.
                result &= ParametersAreEqualExcept(new List<string> { LookupStrings.DisplayLabelTwo }, data);
                // The timer counts only when this instance is not infinite. Two infinite models
                // with different timer values still compare equal, since the timer is then forced
                // to 0 and ignored.
                if (!ProlongTimeInfinite.Value) result &= ((Parameter)ProlongTimer).Equals(data.ProlongTimer);
            }

            return result;
        }

        public override void Copy(FeatureViewModel model)
        {
            // Only the same concrete type can be copied; any other type raises an
            // ArgumentException.
            if (!(model is ActiLumeWirelessModeViewModelData other)) throw new System.ArgumentException(string.Format(StringsViewModel.ExceptionDifferentTypesCopy_Text, GetType().Name));

            // Mode and the retention flag are taken over before base.Copy, then listeners are
            // notified through InvokeViewModelChanged(false).
            _mode = other.Mode;
            HasRetentionTime = other.HasRetentionTime;
            base.Copy(other);
            base.InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Checks only the mode and the retention flag, not the parameter values.
        /// </summary>
        public override bool ExtendedEquals(FeatureViewModel other)
        {
            if (!(other is ActiLumeWirelessModeViewModelData other2)) return false;
            if(Mode != other2.Mode) return false;
            return HasRetentionTime == other2.HasRetentionTime;
        }

        /// <summary>
        /// Sealed so the call from the constructors always runs this version. Each call replaces
        /// the whole dictionary, and the typed properties afterwards resolve to the new objects.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            ContainerParameter<ActiLumeWirelessModeGroupData> groups = new ContainerParameter<ActiLumeWirelessModeGroupData>(LookupStrings.DisplayLabelSix, "");
            for (int i = 0; i < NUMBER_OF_GROUPS; i++) groups.Parameters.Add(new ActiLumeWirelessModeGroupData());

            Parameters = new Dictionary<string, Parameter>()
            {
                { LookupStrings.DisplayLabelOne, new Parameter<int>(LookupStrings.DisplayLabelOne, StringsViewModel.mpAdimLeadingEdgeRelay__HoldTimer) {Unit = StringsViewModel.UnitSeconds} },
                { LookupStrings.DisplayLabelTwo, new Parameter<int>(LookupStrings.DisplayLabelTwo, StringsViewModel.mpAdimLeadingEdgeRelay__ProlongTimer) {Unit = StringsViewModel.UnitSeconds} },
                { LookupStrings.DisplayLabelFour, new Parameter<int>(LookupStrings.DisplayLabelFour, StringsViewModel.mpAdimLeadingEdgeRelay__LightStatus) },
                { LookupStrings.DisplayLabelFive, new Parameter<int>(LookupStrings.DisplayLabelFive, StringsViewModel.mpAdimLeadingEdgeRelay__ProlongTimeBackgroundLevel) {Unit = StringsViewModel.Unit1To100Procent} },
                { LookupStrings.DisplayLabelSix, groups },
                { LookupStrings.DisplayLabelThree, new Parameter<bool>(LookupStrings.DisplayLabelThree, StringsViewModel.mpAdimLeadingEdgeRelay__ProlongTimeInfinite) },
                { LookupStrings.DisplayLabelSeven, new Parameter<int>(LookupStrings.DisplayLabelSeven, StringsViewModel.mpAdimLeadingEdgeRelay__CalibratedSetpoint) },
                { LookupStrings.DisplayLabelEight, new Parameter<int>(LookupStrings.DisplayLabelEight, StringsViewModel.mpAdim1VPc__RetentionTime_Time) }
            };
        }
    }
}
