using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureClo;
using System;
using System.Linq;
using System.Collections.Generic;

namespace FeatureClo
{
    /// <summary>
    /// This class holds the BLL model.
    /// it is used by the view
    /// and by the device
    /// </summary>
    public class CloLiteViewModelData: FeatureViewModel
    {

		/// <summary>
        /// 1 second is the value the controller works with when making changes to the percentage
        /// </summary>
        private const int STEP_VALUE = 1000;

        /// <summary>
        /// Each schedule may have 16 scenes
        /// </summary>
        private const int NUMBER_OF_SCENES = 16;

		/// <summary>
        /// Settings for the minimum working hours.
        /// </summary>
        private const int MIN_MAX_WORKING_HOURS = 0;

		/// <summary>
        /// Settings for the maximum working hours.
        /// </summary>
        private const int MAX_MAX_WORKING_HOURS = 120000;

		/// <summary>
        /// Settings for the default maximum working hours
        /// </summary>
        private const int DEFAULT_MAX_WORKING_HOURS = 64000;

        /// <summary>
        ///     The Initial Power Level reflects the percentage of power the CLO LITE device will be starting at.
        /// </summary>
        private const int MIN_INITIAL_POWER_LEVEL = 1;

        /// <summary>
        ///     The Initial Power Level reflects the percentage of power the CLO LITE device will be starting at.
        /// </summary>
        private const int MAX_INITIAL_POWER_LEVEL = 100;

        /// <summary>
        ///     Default value of the initial power level
        /// </summary>
        private const int DEFAULT_INITIAL_POWER_LEVEL = 80;

        #region Constructors 
		
		/// <summary>
        /// The constructor for the ViewModel calls the CloLiteViewModelData constructor with default parameters
        /// </summary>
        /// <param name="featureId"></param>
        /// <param name="readableName"></param>
        /// <param name="featureVersion"></param>
        /// <param name="featureIdExtension"></param>
        public CloLiteViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
			//Set enabled to false
			_enabled = false;

            // Update StepValue to default step value
			StepValue = STEP_VALUE;

            // The parameter dictionary must exist before the Min, Max and Value setters below,
            // since those properties look their parameter up in it.
            InitializeParameterDictionary();

            // Update MaximumWorkingHours Min and Max values
            MaximumWorkingHours.Min = MIN_MAX_WORKING_HOURS;
            // Min and Max are set before Value so the default is judged against the final range;
            // 64000 lies within 0 to 120000.
            MaximumWorkingHours.Max = MAX_MAX_WORKING_HOURS;
			MaximumWorkingHours.Value		= DEFAULT_MAX_WORKING_HOURS;

            // Update InitialPowerLevel Min and Max values
            InitialPowerLevel.Min = MIN_INITIAL_POWER_LEVEL;
            InitialPowerLevel.Max = MAX_INITIAL_POWER_LEVEL;
            // The default of 80 lies inside the 1 to 100 range set just above.
            InitialPowerLevel.Value			= DEFAULT_INITIAL_POWER_LEVEL;
        }

		/// <summary>
        /// This constructor is called when the ViewModel is cloned.
        /// </summary>
        /// <param name="model"></param>
        private CloLiteViewModelData(CloLiteViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // StepValue is a plain property outside the parameter dictionary, so base.Copy does
            // not carry it and it is copied by hand.
            StepValue = model.StepValue;

            // A fresh dictionary is built so the clone holds its own Parameter objects, which
            // base.Copy then fills from the source.
            InitializeParameterDictionary();

            // Use built-in copy functionality
            base.Copy(model);
        }

		
		#endregion

		#region Properties
		
        /// <summary>
        ///     The step value stands for the percentage-eslapsed values.
        ///     These values are based on the step value.
        ///     The scenes can only take these eslapsed values as input in terms of seconds.
        /// </summary>
        public int StepValue { get; set; }

		/// <summary>
        ///     This is the Maximum Working Hours that is used for the device.
        ///     Cast to int.
        /// </summary>
        public FeatureGenerics.ViewModel.Parameter<int> MaximumWorkingHours
        {
            // Throws if InitializeParameterDictionary has not run or the key is missing; the cast
            // relies on the entry being a Parameter<int>.
            get { return (Parameter<int>)Parameters[ParameterNames.MaximumWorkingHoursKey]; }
        }

        /// <summary>
        ///     This is the Initial Power Level that is used for the device.
        ///     Cast to int.
        /// </summary>
        public FeatureGenerics.ViewModel.Parameter<int> InitialPowerLevel
        {
            get { return (Parameter<int>)Parameters[ParameterNames.InitialPowerLevelKey]; }
        }
		

		#endregion
		
        /// <summary>
        ///     This method generates a line graph based on MaximumWorkingHours and InitialPowerLevel.
        /// </summary>
        /// <returns>
        ///     A clipped schedule representing a line graph.
        /// </returns>
        public ContainerParameter<CLOScene> GenerateSchedule()
        {
            // The Max values of the parameters give the scale of the line, and the Value fields
            // give the chosen start level and end point.
            ContainerParameter<CLOScene> schedule = CloUtility.GetLineairSchedule(
                StepValue, MaximumWorkingHours.Max,
                InitialPowerLevel.Max, NUMBER_OF_SCENES,
                InitialPowerLevel.Value, InitialPowerLevel.Max,
                MaximumWorkingHours.Value);

            // Clean to avoid errors
            schedule.Clip();

            // The schedule is clipped before it is returned, so callers never receive scenes
            // outside the range that Clip allows.
            return schedule;
        }

        /// <summary>
        ///     This method sets the schedule with the data retrieved from the device.
        /// </summary>
        /// <param name="schedule"></param>
        public void SetSchedule(ContainerParameter<CLOScene> schedule)
        {
            // An empty schedule from the device cannot describe a line, so both values are zeroed
            // and flagged as errors.
            if (!schedule.Parameters.Any())
            {
                MaximumWorkingHours.Value = 0;
                InitialPowerLevel.Value = 0;
                SetStatusesIncorrect();
                return;
            }

            // The last scene's working hours and the first scene's dim level are the two inputs
            // that define the line.
            MaximumWorkingHours.Value = schedule.Parameters.Last().WorkingHours.Value;
            InitialPowerLevel.Value = schedule.Parameters.First().DimLevel.Value;

            // The constants are used here instead of StepValue and the parameter Max values, so
            // the check does not depend on the current ranges of this view model.
            ContainerParameter<CLOScene> eslapsedSchedule = CloUtility.GetLineairSchedule(STEP_VALUE, MAX_MAX_WORKING_HOURS, MAX_INITIAL_POWER_LEVEL, NUMBER_OF_SCENES,
                InitialPowerLevel.Value, MAX_INITIAL_POWER_LEVEL, MaximumWorkingHours.Value);

            eslapsedSchedule.Clip();

            // Duplicates are removed before comparing, so that a line rebuilt from the same two
            // inputs can equal the schedule read from the device.
            ContainerParameter<CLOScene> cleanScheduleTemp = CloUtility.RemoveDuplicateScenes(eslapsedSchedule);

            // Any difference means the device schedule is not this straight line, so both
            // parameters are marked as errors while keeping the values read above.
            if (!schedule.Equals(cleanScheduleTemp))
            {
                SetStatusesIncorrect();
                return;
            }

            SetStatusesNormal();
        }

        #region Abstract
		
        /// <summary>
        /// Clone method
        /// All ViewModels must inherit the FeatureViewModel and implement this clone method.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The private copy constructor builds a separate dictionary, so edits to the clone do
            // not reach this instance.
            return new CloLiteViewModelData(this);
        }
		
         /// <summary>
		/// Compare this viewModel (data from screen) with the data from the device that is stored in feature.
		/// </summary>
		/// <param name="other"></param>
		/// <param name="compareEnable"></param>
		/// <param name="compareConfiguration"></param>
		/// <returns>True or False</returns>
		public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
		{
            CloLiteViewModelData compareObj = other as CloLiteViewModelData;

            // If the other model is null or invalid
            // return false 
           if (compareObj == null)
            {
                // A model of another feature type never counts as equal, so the parameter
                // comparison below is skipped.
                return false;
            }

			return EqualsWithParams(other, compareEnable, compareConfiguration);
		}

		/// <summary>
        ///     This method copies the viewModel into the current viewModel
        /// </summary>
        /// <param name="model"></param>
        public override void Copy(FeatureViewModel model)
        {
            // If this model is invalid, throw an exception
            if (!(model is CloLiteViewModelData))
            {
                // Only a CloLiteViewModelData can be copied; any other type would lose StepValue.
                throw new ArgumentException();
            }

            CloLiteViewModelData featureViewModel = model as CloLiteViewModelData;

            StepValue				= featureViewModel.StepValue;

            base.Copy(model);
            // Listeners are told only after both StepValue and the parameters have been copied.
            InvokeViewModelChanged(false);
        }

        /// <summary>
        ///     This method initializes the Parameter dictionary for the feature
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // The keys must match ParameterNames, because the typed properties look their entries
            // up with those same keys.
            Parameters = new Dictionary<string, Parameter>
               {
                   {
                    ParameterNames.MaximumWorkingHoursKey,
                    new Parameter<int>(ParameterNames.MaximumWorkingHoursKey, Strings.CloLiteMaximumWorkingHoursReadableName)
                    {
                        Unit = FeatureGenericStrings.ViewModel_Hours
                    }
                },
                {
                    ParameterNames.InitialPowerLevelKey,
                    new Parameter<int>(ParameterNames.InitialPowerLevelKey, Strings.CloLiteInitialPowerLevelReadableName)
                    {
                        Unit = FeatureGenericStrings.ViewModel_Percentage
                    }
                }
            };
        }
		
		#endregion

		#region Private
		
		/// <summary>
        ///     This method marks all statuses as incorrect when the schedule does not match a line graph.
        /// </summary>
        private void SetStatusesIncorrect()
        {
            MaximumWorkingHours.Status = ParameterStatus.Error;
            InitialPowerLevel.Status = ParameterStatus.Error;
            // Both parameters get the same message, because a schedule that is not a line cannot
            // be traced to just one input.
            MaximumWorkingHours.StatusMessage = Strings.CLOLiteIncorrectSchedule;
            InitialPowerLevel.StatusMessage = Strings.CLOLiteIncorrectSchedule;
        }

		/// <summary>
        ///     This method sets all statuses to normal when a correct schedule is found
        /// </summary>
        private void SetStatusesNormal()
        {
            MaximumWorkingHours.Status = ParameterStatus.Normal;
            InitialPowerLevel.Status = ParameterStatus.Normal;
            // The messages are cleared as well as the statuses, so an earlier error text does not
            // remain.
            InitialPowerLevel.StatusMessage = string.Empty;
            MaximumWorkingHours.StatusMessage = string.Empty;
        }
		
		#endregion
    }
}
