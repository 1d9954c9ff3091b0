/*
 * Holds the editable settings of one ActiLume wired operating mode as Parameter objects in the
 * inherited Parameters dictionary, keyed by ActiLumeWiredModeParameters names and exposed through
 * typed properties that cast the entries back. The public constructor stores the mode and mode
 * count, builds the dictionary through InitializeParameterDictionary, and then sets each
 * parameter's Min and Max from ActiLumeWiredModeViewModelDefaults. Values are filled later by
 * assigning an IActiLumeWiredModeDeviceSpecificDefaults provider to DeviceSpecificDefaults, which
 * reads each setting for the stored mode. Clone goes through a private copy constructor that
 * rebuilds the dictionary and then calls base.Copy. Copy, ExtendedEquals and
 * EqualsViewModelFromDevice each require the other model to be of this same type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Validator;
using FeaturesHandler.ViewModelDefaults;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;

namespace FeaturesHandler.ViewModel
{
    /// <summary>
    /// viewmodel for the ActiLume Wired mode operation
    /// </summary>
    public class ActiLumeWiredModeViewModelData : FeatureViewModelWithFullFunctionality
    {
        /// <summary>
        /// Group count. InitializeParameterDictionary creates exactly this many GroupData entries.
        /// EqualsViewModelFromDevice compares all of them when FullFunctionality is set, and only
        /// the first NUMBER_OF_GROUPS - 1 otherwise.
        /// </summary>
        private const int NUMBER_OF_GROUPS = 5;

        /// <summary>
        /// The number of operating modes available, including Day and Night mode, as well as Guest and 1 - 5 additional operating modes
        /// </summary>
        private readonly int _numberOfModes;

        /// <summary>
        /// Operation mode
        /// </summary>
        private int _mode;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="featureId">featureId for the model</param>
        /// <param name="readableName">Displayed name for the model</param>
        /// <param name="mode">Operation mode</param>
        /// <param name="numberOfModes">Total number of modes supported by the device</param>
        /// <param name="fullFunctionality">true if full functionality should be included</param>
        /// <param name="featureVersion">version of the feature, default 1</param>
        /// <param name="featureIdExtension">optional extension to featureId, default null</param>
        public ActiLumeWiredModeViewModelData(string featureId, string readableName, int mode, int numberOfModes, bool fullFunctionality, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Instances built by this constructor carry HasEnabled false.
            // EqualsViewModelFromDevice compares this flag first, so the other model must match it
            // to be equal.
            HasEnabled = false;

            // Add validation and correction
            CorrectModelDelegate = DaylightOffsetValidator.CheckDaylightOffsetEntry;
            // Both delegates point at DaylightOffsetValidator. The copy constructor assigns the
            // same pair, so a clone validates and corrects its entries the same way.
            ValidateModelDelegate = DaylightOffsetValidator.CheckDaylightOffset;

            // These fields must be set before InitializeParameterDictionary runs below. _mode
            // selects which per-mode values the DeviceSpecificDefaults setter reads, and
            // _numberOfModes decides how many ModeBasedLinking entries the dictionary gets.
            _mode = mode;
            // _numberOfModes is readonly, so it cannot change once it is set here. The
            // full-functionality loop below indexes ModeBasedLinking entries 0 to _numberOfModes -
            // 1, which relies on the container having been built with that same count.
            _numberOfModes = numberOfModes;
            // FullFunctionality decides whether the GraceTimer, RetentionTime and ModeBasedLinking
            // ranges are set below. It also decides how much EqualsViewModelFromDevice compares.
            FullFunctionality = fullFunctionality;

            // Initialize Parameter Dictionary
            InitializeParameterDictionary();

            // Get the range of the linking options
            int minLinkingOption = ActiLumeWiredModeViewModelDefaults.LinkingOptions.Keys.Min();
            // The smallest and largest LinkingOptions keys bound every group-based linking entry,
            // and under full functionality every mode-based one. For example, keys 0, 1 and 2 give
            // a range of 0 to 2. LINQ Min and Max throw InvalidOperationException if
            // LinkingOptions is empty.
            int maxLinkingOption = ActiLumeWiredModeViewModelDefaults.LinkingOptions.Keys.Max();

            // Without full functionality, the GraceTimer, RetentionTime and ModeBasedLinking
            // entries keep whatever Min and Max their new Parameter objects start with. The ranges
            // set after this block apply in both cases.
            if (fullFunctionality)
            {
                // Get the values for the GraceTimer
                Dictionary<int, string> graceTimerValues = ActiLumeWiredModeViewModelDefaults.GraceTimerValues;

                // Setting min GraceTimer value
                ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.GraceTimer]).Min = graceTimerValues.Min(temp => temp.Key);

                // Setting max GraceTimer value
                ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.GraceTimer]).Max = graceTimerValues.Max(temp => temp.Key);

                // Get the values for the RetentionTime
                Dictionary<int, string> retentionTimeValues = ActiLumeWiredModeViewModelDefaults.RetentionTimes;

                // Setting min RetentionTime value
                ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.RetentionTime]).Min = retentionTimeValues.Min(temp => temp.Key);

                // Setting max RetentionTime value
                ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.RetentionTime]).Max = retentionTimeValues.Max(temp => temp.Key);

                //Setting min and max value for ModeBasedLinkingValue parameters
                for (int i = 0; i < _numberOfModes; i++) 
                {
                    // Setting min ModeBasedLinkingValue value
                    ((ContainerParameter<Parameter<int>>)Parameters[ActiLumeWiredModeParameters.ModeBasedLinking]).Parameters[i].Min = minLinkingOption;

                    // Setting max ModeBasedLinkingValue value
                    ((ContainerParameter<Parameter<int>>)Parameters[ActiLumeWiredModeParameters.ModeBasedLinking]).Parameters[i].Max = maxLinkingOption;
                }
            }


            //Setting min and max value for GroupBasedLinking parameters
            for (int k = 0; k < ((ContainerParameter<Parameter<int>>)Parameters[ActiLumeWiredModeParameters.GroupBasedLinking]).Parameters.Count; k++)
            {
                // Setting min GroupBasedLinkingValue value
                ((ContainerParameter<Parameter<int>>)Parameters[ActiLumeWiredModeParameters.GroupBasedLinking]).Parameters[k].Min = minLinkingOption;

                // Setting max GroupBasedLinkingValue value
                ((ContainerParameter<Parameter<int>>)Parameters[ActiLumeWiredModeParameters.GroupBasedLinking]).Parameters[k].Max = maxLinkingOption;
            }

            // Setting min and max value for LightStatus
            Dictionary<int, string> lightStatusValues = ActiLumeWiredModeViewModelDefaults.LightStatusValues;
            ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.LightStatus]).Min = lightStatusValues.Keys.Min();
            ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.LightStatus]).Max = lightStatusValues.Keys.Max();

            // Setting min and max BackgroundLevel value
            ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.BackgroundLevel]).Min = ActiLumeWiredModeViewModelDefaults.MinBackgroundLevel;
            ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.BackgroundLevel]).Max = ActiLumeWiredModeViewModelDefaults.MaxBackgroundLevel;

            // Setting min HoldTimer value
            ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.HoldTimer]).Min = ActiLumeWiredModeViewModelDefaults.MinHoldTimer;

            // Setting max HoldTimer value
            ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.HoldTimer]).Max = ActiLumeWiredModeViewModelDefaults.MaxHoldTimer;

            // Setting min ProlongTimer value
            ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.ProlongTimer]).Min = ActiLumeWiredModeViewModelDefaults.MinProlongTimer;

            // Setting max ProlongTimer value
            ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.ProlongTimer]).Max = ActiLumeWiredModeViewModelDefaults.MaxProlongTimer;

            // Setting min SmartTimer value
            ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.SmartTimer]).Min = ActiLumeWiredModeViewModelDefaults.MinSmartTimer;

            // Setting max SmartTimer value
            ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.SmartTimer]).Max = ActiLumeWiredModeViewModelDefaults.MaxSmartTimer;

            // Setting min DwellTime value
            ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.DwellTime]).Min = ActiLumeWiredModeViewModelDefaults.MinDwellTime;

            // Setting max DwellTime value
            ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.DwellTime]).Max = ActiLumeWiredModeViewModelDefaults.MaxDwellTime;

            // Setting min CalibratedSetpoint value
            ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.CalibratedSetpoint]).Min = ActiLumeWiredModeViewModelDefaults.MinCalibratedSetpoint;

            // Setting max CalibratedSetpoint value
            ((Parameter<int>)Parameters[ActiLumeWiredModeParameters.CalibratedSetpoint]).Max = ActiLumeWiredModeViewModelDefaults.MaxCalibratedSetpoint;

            // Setting min DaylightRegulationCutoff value
            ((Parameter<byte>)Parameters[ActiLumeWiredModeParameters.DaylightRegulationCutoff]).Min = ActiLumeWiredModeViewModelDefaults.MinDaylightRegulationCutoff;

            // Setting max DaylightRegulationCutoff value
            ((Parameter<byte>)Parameters[ActiLumeWiredModeParameters.DaylightRegulationCutoff]).Max = ActiLumeWiredModeViewModelDefaults.MaxDaylightRegulationCutoff;

            // Setting DaylightRegulationCutoff value
            ((Parameter<byte>)Parameters[ActiLumeWiredModeParameters.DaylightRegulationCutoff]).Value = 1;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="model">Other FeatureViewModel, must be castable to ActiLumeWiredModeViewModelData</param>
        private ActiLumeWiredModeViewModelData(ActiLumeWiredModeViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion,
            model.FeatureIdExtension)
        {
            // Mode and the two linking flags are copied into this object before the dictionary is
            // rebuilt. This makes the clone describe the same mode as the source before any
            // parameter data is handled.
            _mode = model.Mode;

            HasGroupBasedLinking = model.HasGroupBasedLinking;

            HasModeBasedLinking = model.HasModeBasedLinking;

            // FullFunctionality is also taken from the source. The range-setting block of the
            // public constructor does not run on this path, so the clone's ranges depend on what
            // base.Copy transfers.
            FullFunctionality = model.FullFunctionality;

            // The validator delegates are assigned explicitly here, as in the public constructor,
            // so the clone checks and corrects daylight offset entries like its source.
            ValidateModelDelegate = DaylightOffsetValidator.CheckDaylightOffset;
            CorrectModelDelegate = DaylightOffsetValidator.CheckDaylightOffsetEntry;

            // Creates this instance's own parameter objects before base.Copy is handed the source
            // model. Without this call, the typed property casts would have no dictionary entries
            // to read.
            InitializeParameterDictionary();

            // Calls the base implementation directly rather than the override. This skips the
            // ArgumentException check and the InvokeViewModelChanged call while the object is
            // still being constructed.
            base.Copy((FeatureViewModel)model);
        }

        /// <summary>
        /// Triggered parameter setter
        /// mode the parameters belong to
        /// </summary>
        public IActiLumeWiredModeDeviceSpecificDefaults DeviceSpecificDefaults
        {
            // The setter is write-only and keeps no reference to the provider. Assigning one
            // overwrites the parameter values with the provider's values for the current _mode.
            // DaylightRegulationCutoff is not touched and keeps the value set in the constructor.
            set
            {
                ProlongTimer.Value = value.GetProlongTimer(_mode);
                // This flag is derived rather than read from the provider. It becomes true exactly
                // when the prolong timer just read equals MaxProlongTimer; a value one below that
                // maximum gives false. For that reason it must stay after the ProlongTimer
                // assignment above it.
                ProlongTimeInfinite.Value = ProlongTimer.Value == ActiLumeWiredModeViewModelDefaults.MaxProlongTimer;
                SmartTimer.Value = value.GetSmartTimer(_mode);
                LightStatus.Value = value.GetLightStatus(_mode);
                BackgroundLevel.Value = value.GetBackgroundLevel(_mode);
                HoldTimer.Value = value.GetHoldTimer(_mode);
                DwellTime.Value = value.GetDwellTime(_mode);
                CalibratedSetpoint.Value = value.GetCalibratedSetpoint(_mode);

                // Getting the group based linking supported values - changing into a temporary array
                int[] groupBasedLinkingValues = value.GetGroupBasedLinkingValues(_mode);
                // The loop runs over the provider's array and indexes the two GroupBasedLinking
                // entries with it, so the array must not be longer than two. A shorter array
                // leaves the remaining entries with their previous values.
                for (int i = 0; i < groupBasedLinkingValues.Length; i++)
                {
                    ((ContainerParameter<Parameter<int>>)Parameters[ActiLumeWiredModeParameters.GroupBasedLinking]).Parameters[i].Value = groupBasedLinkingValues[i];
                }

                // Getting the Mode based linking supported values - changing into a temporary array
                int[] modeBasedLinkingValues = value.GetModeBasedLinkingValues(_mode);
                // The same rule applies to mode-based linking. The array may not exceed the
                // _numberOfModes entries created by InitializeParameterDictionary. Entries beyond
                // the array's length keep their old values.
                for (int i = 0; i < modeBasedLinkingValues.Length; i++)
                {
                    ((ContainerParameter<Parameter<int>>)Parameters[ActiLumeWiredModeParameters.ModeBasedLinking]).Parameters[i].Value = modeBasedLinkingValues[i];
                }

                // Setting the values for the group data
                for (int i = 0;
                    i < ((ContainerParameter<ActiLumeWiredModeGroupData>)Parameters[ActiLumeWiredModeParameters.GroupData]).Parameters.Count;
                    i++)
                {
                    ((ContainerParameter<ActiLumeWiredModeGroupData>)Parameters[ActiLumeWiredModeParameters.GroupData]).Parameters[i]
                        .OccupancyMode.Value = value.GetOccupancyMode(_mode, i);
                    ((ContainerParameter<ActiLumeWiredModeGroupData>)Parameters[ActiLumeWiredModeParameters.GroupData]).Parameters[i]
                        .SwitchOnLevel.Value = value.GetSwitchOnLevel(_mode, i);
                    ((ContainerParameter<ActiLumeWiredModeGroupData>)Parameters[ActiLumeWiredModeParameters.GroupData]).Parameters[i]
                        .DaylightRegulation.Value = value.GetDaylightRegulation(_mode, i);
                    ((ContainerParameter<ActiLumeWiredModeGroupData>)Parameters[ActiLumeWiredModeParameters.GroupData]).Parameters[i]
                        .DaylightSwitching.Value = value.GetDaylightSwitching(_mode, i);
                    ((ContainerParameter<ActiLumeWiredModeGroupData>)Parameters[ActiLumeWiredModeParameters.GroupData]).Parameters[i]
                        .DaylightOverride.Value = value.GetDaylightOverride(_mode, i);
                    ((ContainerParameter<ActiLumeWiredModeGroupData>)Parameters[ActiLumeWiredModeParameters.GroupData]).Parameters[i]
                        .DaylightOffset.Value = value.GetDaylightRegulationOffset(_mode, i);
                }

                // GraceTimer, GraceFading and RetentionTime are read from the provider whatever
                // FullFunctionality is, after the group data loop has filled all five groups.
                GraceTimer.Value = value.GetGraceTimer(_mode);
                GraceFading.Value = value.GetGraceFading(_mode);
                RetentionTime.Value = value.GetRetentionTime(_mode);
            }
        }

        /// <summary>
        /// Operation mode
        /// </summary>
        public int Mode
        {
            // Read-only to callers. Only the two constructors and Copy assign the underlying
            // field.
            get { return _mode; }
        }

        /// <summary>
        /// True if group based linking is supported
        /// </summary>
        public bool HasGroupBasedLinking { get; set; }

        /// <summary>
        /// True if mode based linking is supported
        /// </summary>
        public bool HasModeBasedLinking { get; set; }

        /// <summary>
        /// True if group 5 is supported
        /// </summary>
        public bool HasGroup5 { get; set; }

        /// <summary>
        /// HoldTimer
        /// </summary>
        public Parameter<int> HoldTimer => (Parameter<int>)Parameters[ActiLumeWiredModeParameters.HoldTimer];

        /// <summary>
        /// ProlongTimer
        /// </summary>
        public Parameter<int> ProlongTimer => (Parameter<int>)Parameters[ActiLumeWiredModeParameters.ProlongTimer];

        /// <summary>
        /// Indicates if ProlongTimer can be set to infinite
        /// </summary>
        public Parameter<bool> ProlongTimeInfinite => (Parameter<bool>)Parameters[ActiLumeWiredModeParameters.ProlongTimeInfinite];

        /// <summary>
        /// SmartTimer
        /// </summary>
        public Parameter<int> SmartTimer => (Parameter<int>)Parameters[ActiLumeWiredModeParameters.SmartTimer];

        /// <summary>
        /// LightStatus
        /// </summary>
        public Parameter<int> LightStatus => (Parameter<int>)Parameters[ActiLumeWiredModeParameters.LightStatus];

        /// <summary>
        /// BackgroundLevel
        /// </summary>
        public Parameter<int> BackgroundLevel => (Parameter<int>)Parameters[ActiLumeWiredModeParameters.BackgroundLevel];


        /// <summary>
        /// DwellTime
        /// </summary>
        public Parameter<int> DwellTime => (Parameter<int>)Parameters[ActiLumeWiredModeParameters.DwellTime];

        /// <summary>
        /// CalibratedSetpoint
        /// </summary>
        public Parameter<int> CalibratedSetpoint => (Parameter<int>)Parameters[ActiLumeWiredModeParameters.CalibratedSetpoint];


        /// <summary>
        /// DaylightRegulationCutoff
        /// </summary>
        public Parameter<byte> DaylightRegulationCutoff => (Parameter<byte>)Parameters[ActiLumeWiredModeParameters.DaylightRegulationCutoff];
        
        /// <summary>
        /// Group data
        /// </summary>
        public ContainerParameter<ActiLumeWiredModeGroupData> GroupData => (ContainerParameter<ActiLumeWiredModeGroupData>)Parameters[ActiLumeWiredModeParameters.GroupData];

        /// <summary>
        /// Mode based linking values
        /// </summary>
        public ContainerParameter<Parameter<int>> ModeBasedLinkingValues => (ContainerParameter<Parameter<int>>)Parameters[ActiLumeWiredModeParameters.ModeBasedLinking];

        /// <summary>
        /// Group based linking values
        /// </summary>
        public ContainerParameter<Parameter<int>> GroupBasedLinkingValues => (ContainerParameter<Parameter<int>>)Parameters[ActiLumeWiredModeParameters.GroupBasedLinking];

        /// <summary>
        /// GraceTimer
        /// </summary>
        public Parameter<int> GraceTimer => (Parameter<int>)Parameters[ActiLumeWiredModeParameters.GraceTimer];

        /// <summary>
        /// GraceFading
        /// </summary>
        public Parameter<bool> GraceFading => (Parameter<bool>)Parameters[ActiLumeWiredModeParameters.GraceFading];

        /// <summary>
        /// RetentionTime
        /// </summary>
        public Parameter<int> RetentionTime => (Parameter<int>)Parameters[ActiLumeWiredModeParameters.RetentionTime];

        /// <summary>
        /// Deep copies this FeatureViewModel
        /// </summary>
        /// <returns>Deep copy of this FeatureViewModel</returns>
        public override object Clone()
        {
            // Cloning goes through the private copy constructor, which creates new parameter
            // objects before copying from this instance. The result can be cast back to
            // ActiLumeWiredModeViewModelData.
            return new ActiLumeWiredModeViewModelData(this);
        }

        /// <summary>
        /// Compares this model with another model for equality
        /// </summary>
        /// <param name="other">Other featureViewModel</param>
        /// <param name="compareEnable">Indicates if the FeatureEnabled parameter should be compared</param>
        /// <param name="compareConfiguration">Indicates if the ConfigurationParameters should be compared</param>
        /// <returns></returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // A null model, or a model of any other type, never compares equal.
            ActiLumeWiredModeViewModelData otherModeViewModel = other as ActiLumeWiredModeViewModelData;

            if (otherModeViewModel == null)
                return false;

            // Identity and capability checks come before any parameter values. Results are
            // accumulated with &= so later checks still run after a mismatch; the method leaves
            // early only where it returns directly below.
            bool equals = (HasEnabled == otherModeViewModel.HasEnabled) && (FeatureVersion == otherModeViewModel.FeatureVersion)
                && (FeatureIdExtension == otherModeViewModel.FeatureIdExtension);


            // Comparing FullFunctionality[general usere/SW expert]
            equals &= FullFunctionality == otherModeViewModel.FullFunctionality;

            // Comparing operational mode
            equals &= Mode == otherModeViewModel.Mode;

            // Differing linking support makes the models unequal even when compareConfiguration is
            // false, because these flags are checked unconditionally.
            equals &= HasGroupBasedLinking == otherModeViewModel.HasGroupBasedLinking;

            equals &= HasModeBasedLinking == otherModeViewModel.HasModeBasedLinking;

            // GraceTimer, GraceFading and RetentionTime are compared here whether or not
            // compareConfiguration is set.
            equals &= GraceTimer.Equals(otherModeViewModel.GraceTimer);
            equals &= GraceFading.Equals(otherModeViewModel.GraceFading);
            equals &= RetentionTime.Equals(otherModeViewModel.RetentionTime);

            // Handling FeatureEnabled
            if (compareEnable)
                equals &= FeatureEnabled == otherModeViewModel.FeatureEnabled;

            // Handling ConfigurationParameters
            if (compareConfiguration)
            {
                // ProlongTimer is passed in the exception list so ParametersAreEqualExcept leaves
                // it out. It is compared separately just below, depending on the infinite flag.
                equals &= ParametersAreEqualExcept(new List<string>() { ActiLumeWiredModeParameters.ProlongTimer }, otherModeViewModel);
                // Only this model's ProlongTimeInfinite value is consulted. When it is true, two
                // models whose ProlongTimer numbers differ can still compare equal.
                if (!ProlongTimeInfinite.Value)
                {
                    equals &= ProlongTimer.Equals(otherModeViewModel.ProlongTimer);
                }

                // Under full functionality the grace and retention parameters are compared again
                // inside the configuration branch. Because &= is used, repeating these checks
                // cannot turn a false result back to true.
                if (FullFunctionality)
                {
                    equals &= GraceTimer.Equals(otherModeViewModel.GraceTimer);
                    equals &= GraceFading.Equals(otherModeViewModel.GraceFading);
                    equals &= RetentionTime.Equals(otherModeViewModel.RetentionTime);
                }

                // Group data
                if (GroupData.Parameters.Count != otherModeViewModel.GroupData.Parameters.Count)
                    return false;

                // With FullFunctionality false, numberOfGroups is 5 - 1 = 4, so groups at indices
                // 0 to 3 are compared and the fifth is ignored. With it true, all 5 groups are
                // compared.
                int numberOfGroups = FullFunctionality ? NUMBER_OF_GROUPS : NUMBER_OF_GROUPS - 1;
                // Guards the indexed loop below. The line above already returned false when the
                // two counts differ, so checking this model's count covers both.
                if (GroupData.Parameters.Count < numberOfGroups)
                    return false;

                // Each group is matched with the other model's group at the same position. Group
                // entries share one key, so position is the only thing that tells them apart.
                for (int i = 0; i < numberOfGroups; i++)
                {
                    ActiLumeWiredModeGroupData otherData = otherModeViewModel.GroupData.Parameters[i];
                    ActiLumeWiredModeGroupData data = GroupData.Parameters[i];
                    // All six per-group settings take part in the result, and each one is compared
                    // through Parameter.Equals.
                    equals &= data.OccupancyMode.Equals(otherData.OccupancyMode);
                    equals &= data.SwitchOnLevel.Equals(otherData.SwitchOnLevel);
                    equals &= data.DaylightRegulation.Equals(otherData.DaylightRegulation);
                    equals &= data.DaylightSwitching.Equals(otherData.DaylightSwitching);
                    equals &= data.DaylightOverride.Equals(otherData.DaylightOverride);
                    equals &= data.DaylightOffset.Equals(otherData.DaylightOffset);
                }


                // Mode based linking, only in advanced mode
                if (FullFunctionality && HasModeBasedLinking)
                {
                    // The loop runs over this model's count and indexes the other model's
                    // container with it, so the other container must hold at least as many
                    // entries. It runs only when both full functionality and mode-based linking
                    // apply to this model.
                    for (int i = 0; i < ModeBasedLinkingValues.Parameters.Count; i++)
                    {
                        equals &= ModeBasedLinkingValues.Parameters[i].Equals(otherModeViewModel.ModeBasedLinkingValues.Parameters[i]);
                    }
                }


                // Group based linking
                if (HasGroupBasedLinking == false)
                    return equals;

                // Reached only when group-based linking is supported. Otherwise the return above
                // hands back the accumulated result without looking at these two entries.
                for (int i = 0; i < GroupBasedLinkingValues.Parameters.Count; i++)
                {
                    equals &= GroupBasedLinkingValues.Parameters[i].Equals(otherModeViewModel.GroupBasedLinkingValues.Parameters[i]);
                }
            }

            // The result is true only if no accumulated check has failed and no early return
            // fired.
            return equals;
        }

        /// <summary>
        /// Copy data from another FeatureViewModel
        /// </summary>
        /// <param name="model">other FeatureViewModel, must be castable to ActiLumeWiredModeViewModelData</param>
        /// <exception cref="ArgumentException">When model can not be cast to ActiLumeWiredModeViewModelData</exception>
        public override void Copy(FeatureViewModel model)
        {
            // A wrong type is rejected with an exception here, whereas the equality methods answer
            // false for it.
            ActiLumeWiredModeViewModelData other = model as ActiLumeWiredModeViewModelData;

            if (other == null)
                throw new ArgumentException("Model must be castable to ActiLumeWiredModeViewModelData");

            // Mode and the linking flags are taken over before base.Copy runs. Both are plain
            // fields and properties that base.Copy is handed no instruction to set.
            _mode = other.Mode;

            HasGroupBasedLinking = other.HasGroupBasedLinking;

            HasModeBasedLinking = other.HasModeBasedLinking;

            // The base copy receives the already-cast model. Its work depends on both dictionaries
            // having been built by InitializeParameterDictionary.
            base.Copy(other);

            // InvokeViewModelChanged is called with false only after all state, including the base
            // copy, has been taken over. Listeners therefore never observe a half-copied model.
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Calls ExtendedEquals on
        /// 
        /// HasGroupBasedLinking
        /// HasModeBasedLinking
        /// and Mode 
        /// 
        /// to check equality for the relevant parameters
        /// </summary>
        /// <param name="other">other FeatureViewModel</param>
        /// <returns></returns>
        public override bool ExtendedEquals(FeatureViewModel other)
        {
            // Compares only Mode and the two linking flags, returning false at the first
            // difference. Parameter values play no part, unlike in EqualsViewModelFromDevice.
            ActiLumeWiredModeViewModelData otherModeViewModel = other as ActiLumeWiredModeViewModelData;

            if (otherModeViewModel == null)
                return false;

            if (Mode != otherModeViewModel.Mode)
                return false;

            if (HasGroupBasedLinking != otherModeViewModel.HasGroupBasedLinking)
                return false;

            return (HasModeBasedLinking == otherModeViewModel.HasModeBasedLinking);
        }

        /// <summary>
        /// Initializes the parameter dictionary
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // Sealed, so derived classes cannot change what the constructors call. It replaces the
            // whole Parameters dictionary with new objects, so values or ranges set on earlier
            // objects are no longer reachable through Parameters after a repeat call.
            ContainerParameter<ActiLumeWiredModeGroupData> groupDataContainer = new ContainerParameter<ActiLumeWiredModeGroupData>(ActiLumeWiredModeParameters.GroupData, StringsViewModel.GroupData);
            // Always builds NUMBER_OF_GROUPS entries, regardless of FullFunctionality or
            // HasGroup5. Equality then decides how many of them count.
            for (int i = 0; i < NUMBER_OF_GROUPS; i++)
            {
                // All five entries use the key GroupModeValue. The readable name is numbered from
                // one, so index 0 is labelled with 1 and index 4 with 5.
                groupDataContainer.Parameters.Add(new ActiLumeWiredModeGroupData(ActiLumeWiredModeParameters.GroupModeValue, string.Format(StringsViewModel.GroupModeValueReadableName, i + 1)));
            }

            ContainerParameter<Parameter<int>> modeBasedLinking = new ContainerParameter<Parameter<int>>(ActiLumeWiredModeParameters.ModeBasedLinking, StringsViewModel.ModeBasedLinkingReadableName);
            // This relies on _numberOfModes already being set. With a value of 0, the container
            // stays empty and the constructor's range loop over it does nothing.
            for (int i = 0; i < _numberOfModes; i++)
            {
                // Each entry's readable name is numbered from one in the same way as the groups,
                // while all of them share the key ModeBasedLinkingValue.
                modeBasedLinking.Parameters.Add(new Parameter<int>(ActiLumeWiredModeParameters.ModeBasedLinkingValue, string.Format(StringsViewModel.ModeBasedLinkingValueReadableName, i + 1)));
            }

            ContainerParameter<Parameter<int>> groupBasedLinking = new ContainerParameter<Parameter<int>>(ActiLumeWiredModeParameters.GroupBasedLinking, StringsViewModel.GroupBasedLinkingReadableName);
            // Index 0 of GroupBasedLinking carries the not-master-group readable name and index 1
            // the master-group name. The DeviceSpecificDefaults setter fills them from its array
            // in this order.
            groupBasedLinking.Parameters.Add(new Parameter<int>(ActiLumeWiredModeParameters.GroupBasedLinkingValue, StringsViewModel.GroupBasedLinkingNotMasterGroupReadableName));

            groupBasedLinking.Parameters.Add(new Parameter<int>(ActiLumeWiredModeParameters.GroupBasedLinkingValue,
                StringsViewModel.GroupBasedLinkingMasterGroupReadableName));


            // General use- SW expert
            Parameters = new Dictionary<string, Parameter>()
            {
                { ActiLumeWiredModeParameters.HoldTimer, new Parameter<int>(ActiLumeWiredModeParameters.HoldTimer, StringsViewModel.HoldTimerReadableName) { Unit = StringsViewModel.HoldTimerUnit }},

                { ActiLumeWiredModeParameters.ProlongTimer, new Parameter<int>(ActiLumeWiredModeParameters.ProlongTimer, StringsViewModel.ProlongTimerReadableName) { Unit = StringsViewModel.MinutesUnit }},
                { ActiLumeWiredModeParameters.ProlongTimeInfinite, new Parameter<bool>(ActiLumeWiredModeParameters.ProlongTimeInfinite, StringsViewModel.ProlongTimeInfiniteReadableName) },

                { ActiLumeWiredModeParameters.SmartTimer, new Parameter<int>(ActiLumeWiredModeParameters.SmartTimer, StringsViewModel.SmartTimerReadableName) { Unit = StringsViewModel.MinutesUnit }},

                { ActiLumeWiredModeParameters.LightStatus, new Parameter<int>(ActiLumeWiredModeParameters.LightStatus, StringsViewModel.LightStatusReadableName) },
                { ActiLumeWiredModeParameters.BackgroundLevel, new Parameter<int>(ActiLumeWiredModeParameters.BackgroundLevel, StringsViewModel.BackgroundLevelReadableName) { Unit = StringsViewModel.PercentUnit }},

                { ActiLumeWiredModeParameters.DwellTime, new Parameter<int>(ActiLumeWiredModeParameters.DwellTime, StringsViewModel.DwellTimeReadableName) { Unit = StringsViewModel.SecondsUnit }},

                { ActiLumeWiredModeParameters.CalibratedSetpoint, new Parameter<int>(ActiLumeWiredModeParameters.CalibratedSetpoint, StringsViewModel.CalibratedSetpointReadableName) { Unit = StringsViewModel.LuxUnit }},
                { ActiLumeWiredModeParameters.DaylightRegulationCutoff, new Parameter<byte>(ActiLumeWiredModeParameters.DaylightRegulationCutoff, StringsViewModel.DaylightRegulationCutoffReadableName) { Unit = StringsViewModel.PercentUnit }},

                { ActiLumeWiredModeParameters.GroupData, groupDataContainer },
                { ActiLumeWiredModeParameters.ModeBasedLinking, modeBasedLinking },
                { ActiLumeWiredModeParameters.GroupBasedLinking, groupBasedLinking},

                // Advanced property - SW Expert / OEM ActiLume
                { ActiLumeWiredModeParameters.GraceTimer, new Parameter<int>(ActiLumeWiredModeParameters.GraceTimer, StringsViewModel.GraceTimerReadableName) { Unit = StringsViewModel.SecondsUnit }},
                { ActiLumeWiredModeParameters.GraceFading, new Parameter<bool>(ActiLumeWiredModeParameters.GraceFading, StringsViewModel.GraceFadingReadableName) },

                { ActiLumeWiredModeParameters.RetentionTime, new Parameter<int>(ActiLumeWiredModeParameters.RetentionTime, StringsViewModel.RetentionTimeReadableName) { Unit = StringsViewModel.MinutesUnit }}
            };
        }
    }
}
