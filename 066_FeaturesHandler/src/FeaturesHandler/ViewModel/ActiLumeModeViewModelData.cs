/*
 * A per-mode lighting feature model that keeps its timers, levels, per-group daylight and
 * occupancy settings, and mode- and group-based linking tables as typed entries in the inherited
 * Parameters dictionary. InitializeParameterDictionary must run before any accessor or range
 * setup, because every property casts a dictionary entry looked up by key. The public constructor
 * then sets each integer entry's Min/Max from the keys of a matching defaults table. Assigning
 * DeviceSpecificDefaults fills the values for the stored mode, and Clone, Copy and the two
 * equality methods carry or compare the mode and full-functionality flag alongside the parameter
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Validator;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;
using FeaturesHandler.ViewModelDefaults;

namespace FeaturesHandler.ViewModel
{
	public class ActiLumeModeViewModelData : FeatureViewModelWithFullFunctionality
    {
        /// <summary>
        /// Count of entries created in the mode-based linking container, one per mode, labelled
        /// "Mode 1" to "Mode 16".
        /// </summary>
        private const int NUMBER_OF_MODES = 16;

        private const int NUMBER_OF_GROUPS = 5;

	    /// <summary>
	    /// Mode index used to select device defaults; it is set only by the constructors and Copy,
	    /// as the Mode property has no setter.
	    /// </summary>
	    private int _mode;

        #region Constructors
        /// <summary>
        /// Builds the parameter set, then clamps each integer parameter to the span of its defaults
        /// table, and installs the prolong-timer validators.
        /// </summary>
        public ActiLumeModeViewModelData(string featureId, string readableName, int mode, bool fullFunctionality, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            HasEnabled = false;
            
            // Must come before the range setup below: each lookup by key reads this dictionary,
            // and a missing key would throw KeyNotFoundException.
            InitializeParameterDictionary();
            _mode = mode;
            FullFunctionality = fullFunctionality;

            // Only the smallest and largest keys are taken, so for keys {0, 50, 100} the range
            // becomes 0..100 and the gaps between keys are not recorded in Min/Max. An empty table
            // would make Min() throw InvalidOperationException.
            Dictionary<int, string> backgroundLevels = ActiLumeModeViewModelDefaults.BackgroundLevels;
            Parameter<int> prolongTimeBackgroundLevel = (Parameter<int>) Parameters[ActiLumeModeParameters.ProlongTimeBackgroundLevel];
            prolongTimeBackgroundLevel.Min = backgroundLevels.Keys.Min();
            prolongTimeBackgroundLevel.Max = backgroundLevels.Keys.Max();

            Dictionary<int, string> prolongTimerValues = ActiLumeModeViewModelDefaults.ProlongTimerValues;
            
            ((Parameter<int>) Parameters[ActiLumeModeParameters.ProlongTimer]).Min = prolongTimerValues.Keys.Min();
            ((Parameter<int>) Parameters[ActiLumeModeParameters.ProlongTimer]).Max = prolongTimerValues.Keys.Max();

            Dictionary<int, string> holdTimerValues = ActiLumeModeViewModelDefaults.HoldTimerValues;
            ((Parameter<int>) Parameters[ActiLumeModeParameters.HoldTimer]).Min = holdTimerValues.Keys.Min();
            ((Parameter<int>) Parameters[ActiLumeModeParameters.HoldTimer]).Max = holdTimerValues.Keys.Max();

            Dictionary<int, string> smartTimerValues = ActiLumeModeViewModelDefaults.SmartTimerValues;
            ((Parameter<int>) Parameters[ActiLumeModeParameters.SmartTimer]).Min = smartTimerValues.Keys.Min();
            ((Parameter<int>) Parameters[ActiLumeModeParameters.SmartTimer]).Max = smartTimerValues.Keys.Max();

            Dictionary<int, string> graceTimerValues = ActiLumeModeViewModelDefaults.GraceTimerValues;
            ((Parameter<int>) Parameters[ActiLumeModeParameters.GraceTimer]).Min = graceTimerValues.Keys.Min();
            ((Parameter<int>) Parameters[ActiLumeModeParameters.GraceTimer]).Max = graceTimerValues.Keys.Max();

            Dictionary<int, string> lightStatusValues = ActiLumeModeViewModelDefaults.LightStatusValues;
            ((Parameter<int>)Parameters[ActiLumeModeParameters.LightStatus]).Min = lightStatusValues.Keys.Min();
            ((Parameter<int>)Parameters[ActiLumeModeParameters.LightStatus]).Max = lightStatusValues.Keys.Max();


            // Same pattern as above, and it repeats for each timer table: the cast fails if the
            // entry under that key is not a Parameter<int>.
            Dictionary<int, string> retentionTimes = ActiLumeModeViewModelDefaults.RetentionTimes;
            Parameter<int> retentionTime = (Parameter<int>)Parameters[ActiLumeModeParameters.RetentionTime];
            retentionTime.Min = retentionTimes.Keys.Min();
            retentionTime.Max = retentionTimes.Keys.Max();

            // One shared range is computed once and applied to every entry of both linking
            // containers, the 16 mode entries and the 2 group entries.
            int minLinkingOptions = ActiLumeModeViewModelDefaults.LinkingOptions.Keys.Min();
            int maxLinkingOptions = ActiLumeModeViewModelDefaults.LinkingOptions.Keys.Max();

            // The bound comes from the container's own count, so the loop follows whatever
            // InitializeParameterDictionary created.
            for (int i = 0; i < ((ContainerParameter<Parameter<int>>)Parameters[ActiLumeModeParameters.ModeBasedLinking]).Parameters.Count; i++)
            {
                ((ContainerParameter<Parameter<int>>)Parameters[ActiLumeModeParameters.ModeBasedLinking]).Parameters[i].Min = minLinkingOptions;
                ((ContainerParameter<Parameter<int>>)Parameters[ActiLumeModeParameters.ModeBasedLinking]).Parameters[i].Max = maxLinkingOptions;

            }

            for (int i = 0; i < ((ContainerParameter<Parameter<int>>)Parameters[ActiLumeModeParameters.GroupBasedLinking]).Parameters.Count; i++)
            {
                ((ContainerParameter<Parameter<int>>)Parameters[ActiLumeModeParameters.GroupBasedLinking]).Parameters[i].Min = minLinkingOptions;
                ((ContainerParameter<Parameter<int>>)Parameters[ActiLumeModeParameters.GroupBasedLinking]).Parameters[i].Max = maxLinkingOptions;

            }

            // Validation checks prolong timer together with daylight offset, while correction only
            // adjusts the prolong timer; the copy constructor sets the same pair so clones keep
            // them.
            ValidateModelDelegate = ProlongTimerValidator.CheckProlongTimerAndDaylightOffset;
            CorrectModelDelegate = ProlongTimerValidator.CheckProlongTimer;
        }

	    /// <summary>
	    /// Used only by Clone. It builds a fresh dictionary, then fills it through the base Copy,
	    /// not this class's override, so no ViewModelChanged notification is raised and the Min/Max
	    /// set by the public constructor are not reapplied here.
	    /// </summary>
	    private ActiLumeModeViewModelData(ActiLumeModeViewModelData model)
	        : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension) //private constructor to return cloned object
        {
	        _mode = model.Mode;
	        FullFunctionality = model.FullFunctionality;
            ValidateModelDelegate = ProlongTimerValidator.CheckProlongTimerAndDaylightOffset;
            CorrectModelDelegate = ProlongTimerValidator.CheckProlongTimer;

            // Must precede base.Copy so the copy has entries to fill.
            InitializeParameterDictionary();
	        base.Copy(model);
	    }
        #endregion

        #region Properties

        /// <summary>
        /// Write-only: each assignment pulls every value for the current _mode from the supplied
        /// defaults, so the mode must already be set. A null value throws at the first call.
        /// </summary>
        public IActiLumeModeDeviceSpecificDefaults DeviceSpecificDefaults
	    {
	        set
	        {
	            Parameter<int> holdTimer = HoldTimer;
	            holdTimer.Value = value.GetHoldTimer(_mode);

	            ProlongTimer.Value = value.GetProlongTimer(_mode);

	            SmartTimer.Value = value.GetSmartTimer(_mode);
	            GraceTimer.Value = value.GetGraceTimer(_mode);
	            LightStatus.Value = value.GetLightStatus(_mode);
	            ProlongTimeBackgroundLevel.Value = value.GetBackgroundLevel(_mode);

	            Parameter<int> retentionTime = this.RetentionTime;
	            retentionTime.Value = value.GetRetentionTime(_mode);

	            GraceFading.Value = value.GetGraceFading(_mode);

	            // Despite its name, this local holds the group-based values and is written into
	            // GroupBasedLinkingValues. The array length drives the loop, so it must not exceed
	            // the container's 2 entries.
	            int[] modeBasedLinkingValues = value.GetGroupBasedLinkingValues(_mode);

	            for (int i = 0; i < modeBasedLinkingValues.Length; i++)
	            {
	                this.GroupBasedLinkingValues.Parameters[i].Value = modeBasedLinkingValues[i];
	            }

                // Likewise this local holds the mode-based values, written into the 16-entry
                // ModeBasedLinkingValues container.
                int[] groupBasedLinkingValues = value.GetModeBasedLinkingValues(_mode);

                for (int i = 0; i < groupBasedLinkingValues.Length; i++)
                {
                    this.ModeBasedLinkingValues.Parameters[i].Value = groupBasedLinkingValues[i];
                }

	            // Fills every group created by InitializeParameterDictionary, since both loops run
	            // to MAX_NR_GROUPS.
	            for (int i = 0; i < ActiLumeSceneGroupData.MAX_NR_GROUPS; i++)
	            {
	                GroupData.Parameters[i].OccupancyMode.Value = value.GetOccupancyMode(_mode, i);
	                GroupData.Parameters[i].DaylightOverride.Value = value.GetDaylightOverride(_mode, i);
	                GroupData.Parameters[i].DaylightRegulation.Value = value.GetDaylightRegulation(_mode, i);
	                GroupData.Parameters[i].DaylightSwitching.Value = value.GetDaylightSwitching(_mode, i);
	                GroupData.Parameters[i].ActivateDaylightRegulation.Value = value.GetActivateDaylightRegulation(_mode, i);
	                GroupData.Parameters[i].DaylightOffset.Value = value.GetDaylightRegulationOffset(_mode, i);
	            }	            
	        }
	    }

	    /// <summary>
	    /// Read-only; change it only through Copy, which takes the mode from another model.
	    /// </summary>
	    public int Mode
	    {
            get { return _mode; }	       
	    }

	    /// <summary>
	    /// Each accessor casts its dictionary entry, so replacing an entry with another parameter
	    /// type breaks the accessor with an InvalidCastException.
	    /// </summary>
	    public Parameter<int> HoldTimer
	    {
            get { return (Parameter<int>)Parameters[ActiLumeModeParameters.HoldTimer]; }
	    }

        public Parameter<int> ProlongTimer
        {
            get { return (Parameter<int>) Parameters[ActiLumeModeParameters.ProlongTimer]; }
        }

        public Parameter<int> SmartTimer
	    {
            get { return (Parameter<int>)Parameters[ActiLumeModeParameters.SmartTimer]; }
	    }

        public Parameter<int> GraceTimer
	    {
            get { return (Parameter<int>)Parameters[ActiLumeModeParameters.GraceTimer]; }
        }

        public Parameter<int> LightStatus
        {
            get { return (Parameter<int>)Parameters[ActiLumeModeParameters.LightStatus]; }
        }

        public Parameter<int> ProlongTimeBackgroundLevel
	    {
            get { return (Parameter<int>)Parameters[ActiLumeModeParameters.ProlongTimeBackgroundLevel]; }
        }

        public Parameter<bool> GraceFading
	    {
            get { return (Parameter<bool>)Parameters[ActiLumeModeParameters.GraceFading]; }
        }

	    public Parameter<int> RetentionTime
	    {
	        get
	        {
	            return (Parameter<int>)Parameters[ActiLumeModeParameters.RetentionTime];
	        }
	    }

        /// <summary>
        /// Holds MAX_NR_GROUPS entries, each carrying occupancy and daylight settings for one
        /// group.
        /// </summary>
        public ContainerParameter<ActiLumeModeGroupData> GroupData
	    {
	        get { return (ContainerParameter<ActiLumeModeGroupData>) Parameters[ActiLumeModeParameters.GroupData]; }
	    }

	    public ContainerParameter<Parameter<int>> ModeBasedLinkingValues
	    {
            get { return (ContainerParameter<Parameter<int>>)Parameters[ActiLumeModeParameters.ModeBasedLinking]; }
	    }

		public ContainerParameter<Parameter<int>> GroupBasedLinkingValues
		{
            get { return (ContainerParameter<Parameter<int>>)Parameters[ActiLumeModeParameters.GroupBasedLinking]; }
		}
        #endregion

        #region Public methods

        /// <summary>
        /// Returns a new instance with its own parameter dictionary populated from this one.
        /// </summary>
        public override object Clone()
        {
            return new ActiLumeModeViewModelData(this);
        }
        

         /// <summary>
         /// Starts false, so a null or differently typed argument yields false. The always-checked
         /// part is HasEnabled and FeatureVersion; the two flags add the enable state and the
         /// configuration values.
         /// </summary>
         public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            bool equals = false;

            ActiLumeModeViewModelData model = other as ActiLumeModeViewModelData;

            if (model != null)
            {
                equals = HasEnabled == model.HasEnabled
                        && FeatureVersion == model.FeatureVersion;

                if (compareEnable)
                {
                    equals &= FullFunctionality == model.FullFunctionality;
                    equals &= Mode == model.Mode;
                    equals &= FeatureEnabled == model.FeatureEnabled;
                }

                if (compareConfiguration)
                {
                    equals &= HoldTimer.Equals(model.HoldTimer);
                    equals &= LightStatus.Equals(model.LightStatus);
                    equals &= ProlongTimeBackgroundLevel.Equals(model.ProlongTimeBackgroundLevel);
                    equals &= SmartTimer.Equals(model.SmartTimer);
                    equals &= ProlongTimer.Equals(model.ProlongTimer);

                    // Only this instance's flag decides, so a full-functionality model compares
                    // grace and retention settings even when the other model lacks full
                    // functionality.
                    if (FullFunctionality)
                    {
                        equals &= GraceTimer.Equals(model.GraceTimer);
                        equals &= GraceFading.Equals(model.GraceFading);
                        equals &= RetentionTime.Equals(model.RetentionTime);
                    }
                   
                    // These early returns discard any result built so far and give false outright.
                    if (GroupData.Parameters.Count != model.GroupData.Parameters.Count)
                        return false;

                    // Only the first nrGroups groups are compared; later groups can differ without
                    // affecting the result, and the count check above makes sure indexing up to
                    // nrGroups stays in range.
                    int nrGroups = FullFunctionality ? ActiLumeSceneGroupData.NUMBER_OF_4_CHANNEL_GROUPS : ActiLumeSceneGroupData.NUMBER_OF_FADING_GROUPS;

                    if (GroupData.Parameters.Count < nrGroups)
                        return false;

                    for (int i = 0; i < nrGroups; i++)
                    {
                        ActiLumeModeGroupData lhs = GroupData.Parameters[i];
                        ActiLumeModeGroupData rhs = model.GroupData.Parameters[i];
                        equals &= lhs.DaylightOverride.Equals(rhs.DaylightOverride);
                        equals &= lhs.DaylightOffset.Equals(rhs.DaylightOffset);
                        equals &= lhs.DaylightRegulation.Equals(rhs.DaylightRegulation);

                        // Activation of daylight regulation only counts in full-functionality
                        // mode, like the grace and retention fields.
                        if(FullFunctionality)
                            equals &= lhs.ActivateDaylightRegulation.Equals(rhs.ActivateDaylightRegulation);

                        equals &= lhs.DaylightSwitching.Equals(rhs.DaylightSwitching);
                        equals &= lhs.OccupancyMode.Equals(rhs.OccupancyMode);
                    }

					// Mode-based linking is compared only with full functionality, while the
					// group-based loop below always runs. Both loops index the other model by this
					// model's count, so both containers must have matching sizes, as
					// InitializeParameterDictionary gives them.
					if(FullFunctionality)
					{
						for(int i = 0; i < ModeBasedLinkingValues.Parameters.Count; i++)						
						{
                            equals &= ModeBasedLinkingValues.Parameters[i].Equals(model.ModeBasedLinkingValues.Parameters[i]);
						}
					}
					
                    for (int i = 0; i < GroupBasedLinkingValues.Parameters.Count; i++)
                    {
                        equals &= GroupBasedLinkingValues.Parameters[i].Equals(model.GroupBasedLinkingValues.Parameters[i]);
                    }
                }                     
            }

            return equals;
        }

        /// <summary>
        /// Throws ArgumentException for a null or differently typed model before changing anything.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            ActiLumeModeViewModelData otherModel = model as ActiLumeModeViewModelData;
            if (otherModel == null)
                throw new ArgumentException(string.Format(StringsViewModelDefaults.WrongViewModelTypeIsPassedToTheConverter, "ActiLumeModeViewModelData"));

            // Mode and flag are copied here because the base Copy handles only shared state.
            _mode = otherModel.Mode;
            FullFunctionality = otherModel.FullFunctionality;
            base.Copy(otherModel);

            // Raises the change notification after the copy completes; the copy constructor skips
            // this step by calling base.Copy directly.
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Matches identity rather than settings: true only when both the full-functionality flag
        /// and the mode are equal, false for a null or foreign type.
        /// </summary>
        public override bool ExtendedEquals(FeatureViewModel other)
        {
	        ActiLumeModeViewModelData model = other as ActiLumeModeViewModelData;

	        if (model == null)
	        {
	            return false;
	        }

            if (FullFunctionality == model.FullFunctionality)
                return Mode == model.Mode;

            return false;

        }

        /// <summary>
        /// Replaces the whole dictionary, so any earlier entries and their Min/Max ranges are lost.
        /// Called from both constructors.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            ContainerParameter<ActiLumeModeGroupData> groupData = new ContainerParameter<ActiLumeModeGroupData>(ActiLumeModeParameters.GroupData, StringsViewModel.GROUP_CHANNEL_DATA);
            
            for (int i = 0; i < ActiLumeSceneGroupData.MAX_NR_GROUPS; i++)
            {
                // Group labels are 1-based: index 0 becomes "Group 1". All groups share the same
                // GroupModeValue key inside the container.
                groupData.Parameters.Add(new ActiLumeModeGroupData(ActiLumeModeParameters.GroupModeValue, string.Format(StringsViewModel.GROUP, i + 1)));
            }
            
            ContainerParameter<Parameter<int>> modeBasedLinking = new ContainerParameter<Parameter<int>>(ActiLumeModeParameters.ModeBasedLinking, StringsViewModel.MODE_BASED_LINKING);

            for (int i = 0; i < NUMBER_OF_MODES; i++)
            {
                modeBasedLinking.Parameters.Add(new Parameter<int>(ActiLumeModeParameters.ModeBasedLinkingValue, string.Format(StringsViewModel.MODE, i + 1)));
            }

            ContainerParameter<Parameter<int>> groupBasedLinking = new ContainerParameter<Parameter<int>>(ActiLumeModeParameters.GroupBasedLinking, StringsViewModel.GROUP_BASED_LINKING);

            // Exactly two group-based linking entries exist, so group-based defaults arrays longer
            // than two cannot be stored.
            groupBasedLinking.Parameters.Add(new Parameter<int>(ActiLumeModeParameters.GroupBasedLinkingValue, StringsViewModel.GROUP1));
            groupBasedLinking.Parameters.Add(new Parameter<int>(ActiLumeModeParameters.GroupBasedLinkingValue, StringsViewModel.GROUP2));

            // The keys here are the ones every accessor and the constructor's range setup look up;
            // GraceFading is the only boolean entry.
            Parameters = new Dictionary<string, Parameter>()
                    {
                        {ActiLumeModeParameters.HoldTimer, new Parameter<int>(ActiLumeModeParameters.HoldTimer, "")
                        {
                            Unit = StringsViewModel.SECONDS
                        } },
                        {ActiLumeModeParameters.ProlongTimer, new Parameter<int>(ActiLumeModeParameters.ProlongTimer, "")
                        {
                            Unit = StringsViewModel.SECONDS
                        } },
                        {ActiLumeModeParameters.SmartTimer, new Parameter<int>(ActiLumeModeParameters.SmartTimer, "")
                        {
                            Unit = StringsViewModel.SECONDS
                        } },
                        {ActiLumeModeParameters.GraceTimer, new Parameter<int>(ActiLumeModeParameters.GraceTimer, "")
                        {
                            Unit = StringsViewModel.SECONDS_N_MINUTES
                        } },
                        {ActiLumeModeParameters.LightStatus, new Parameter<int>(ActiLumeModeParameters.LightStatus, "")
                        }, 
                        {ActiLumeModeParameters.ProlongTimeBackgroundLevel, new Parameter<int>(ActiLumeModeParameters.ProlongTimeBackgroundLevel, "")
                        {
                            Unit = StringsViewModel.PERCENTAGE_WITHOUT_SIGN
                        } },
                        {ActiLumeModeParameters.RetentionTime, new Parameter<int>(ActiLumeModeParameters.RetentionTime, "")
                        {
                            Unit = StringsViewModel.SECONDS
                        } },
                        {ActiLumeModeParameters.GraceFading, new Parameter<bool>(ActiLumeModeParameters.GraceFading, "")
                        },
                        {ActiLumeModeParameters.GroupData, groupData},
                        {ActiLumeModeParameters.ModeBasedLinking, modeBasedLinking},
                        {ActiLumeModeParameters.GroupBasedLinking, groupBasedLinking}
                    };
        }
        #endregion
    }
}
