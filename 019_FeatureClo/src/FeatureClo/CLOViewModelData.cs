/*
 * Keeps a CLO dimming schedule, which is a list of CLOScene entries held in the parameter
 * dictionary under ParameterKeys.ScheduleKey. Alongside it are the step value, maximum burning
 * hours and maximum dim level that new scenes are built with. Schedules come from CloUtility
 * (linear or default) or from AddScene, which inserts a copied or interpolated scene, and most
 * edits end with ValidateAndCorrect. Both constructors install the TrimScenes and
 * ValidateSceneCount callbacks and build the dictionary. Cloning goes through the copy
 * constructor, and device comparison works on a clone whose duplicate scenes are removed.
 */
using System;
using System.Collections.Generic;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;

namespace FeatureClo
{
    public class CLOViewModelData : FeatureViewModel
    {
        /// <summary>
        /// AddScene does nothing once the schedule holds this many scenes.
        /// </summary>
        private const int MAX_NR_OF_SCENES = 16;

        /// <summary>
        /// Starts enabled with 2000 burning hours, dim level 200 and a step of 10.
        /// ApplyDeviceProperties can later replace the step and the dim limit.
        /// </summary>
        public CLOViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) :
            base(featureId, readableName, featureVersion, featureIdExtension)
        {
            _enabled = true;

            MaxBurningHours = 2000;
            MaxDimLevel = 200;

            StepValue = 10;

            CorrectModelDelegate = ModelCallbacks.TrimScenes;
            ValidateModelDelegate = ModelCallbacks.ValidateSceneCount;

            InitializeParameterDictionary();
        }

        /// <summary>
        /// Used by Clone. It calls base.Copy directly rather than the override, so no type check
        /// runs and no change event is raised. A new dictionary is built before base.Copy runs.
        /// </summary>
        private CLOViewModelData(CLOViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            StepValue = model.StepValue;
            MaxBurningHours = model.MaxBurningHours;
            MaxDimLevel = model.MaxDimLevel;

            CorrectModelDelegate = ModelCallbacks.TrimScenes;
            ValidateModelDelegate = ModelCallbacks.ValidateSceneCount;

            InitializeParameterDictionary();        
            base.Copy(model);
        }

        #region Public properties

        /// <summary>
        /// Gets the step value.
        /// </summary>
        public int StepValue { get; set; }

        /// <summary>
        /// Gets the maximum burning hours.
        /// </summary>
        public int MaxBurningHours { get; set; }

        /// <summary>
        /// Gets the maximum dim level.
        /// </summary>
        public int MaxDimLevel { get; set; }

        /// <summary>
        /// The maximum number of scenes.
        /// </summary>
        public int MaxNumberOfScenes => MAX_NR_OF_SCENES;

        /// <summary>
        /// Gets the schedule.
        /// </summary>
        public ContainerParameter<CLOScene> Schedule => (ContainerParameter<CLOScene>)Parameters[ParameterKeys.ScheduleKey];

        /// <summary>
        /// Gets the type of the schedule graph line.
        /// </summary>
        /// <value>
        /// The type of the graph.
        /// </value>
        public CloScheduleGraphLine ScheduleGraphLine => (CloScheduleGraphLine)(FeatureVersion == 0 ? 0 : 1);

        #endregion

        #region Public methods

        public override object Clone()
        {
            return new CLOViewModelData(this);
        }

        public void AddScene(int selectedScene)
        {
            //check if antyhing left to add.
            if (Schedule.Parameters.Count >= MAX_NR_OF_SCENES)
                return;

            // when the schedule is empty -> create a new schedule
            if (Schedule.Parameters.Count == 0)
            {
                // An empty schedule becomes two linear scenes from level 0 up to MaxDimLevel
                // across MaxBurningHours. This path returns without ValidateAndCorrect or a change
                // event.
                ContainerParameter<CLOScene> defaultSchedule = CloUtility.GetLineairSchedule(StepValue, MaxBurningHours, MaxDimLevel, 2, 0,
                    MaxDimLevel, MaxBurningHours);
                Schedule.Parameters = defaultSchedule.Parameters;
                return;
            }  

            int hours, dim;
            CLOScene s = new CLOScene(StepValue, MaxBurningHours, MaxDimLevel);

            //copy the scene above and adjust a little bit
            if (Schedule.Parameters.Count < selectedScene + 2)
            {
                // Here selectedScene is the last valid index, so the new scene keeps its dim level
                // and lies two steps later. For example, 500 hours with a step of 10 gives 520.
                s.DimLevel.Value = Schedule.Parameters[selectedScene].DimLevel.Value;
                s.WorkingHours.Value = Schedule.Parameters[selectedScene].WorkingHours.Value + StepValue * 2;
            }
            else
            {
                // Between two scenes the new one takes the integer midpoints. For example, dims
                // 100 and 151 give 125, and hours 500 and 700 give 600.
                dim = (Schedule.Parameters[selectedScene].DimLevel.Value + Schedule.Parameters[selectedScene + 1].DimLevel.Value) / 2;
                hours = (Schedule.Parameters[selectedScene].WorkingHours.Value + Schedule.Parameters[selectedScene + 1].WorkingHours.Value) / 2;

                s.DimLevel.Value = dim;
                s.WorkingHours.Value = hours;                
            }

            // The scene is inserted directly after the selected one, then the schedule is
            // corrected and a change is raised.
            Schedule.Parameters.Insert(selectedScene + 1, s);
            ValidateAndCorrect();
            InvokeViewModelChanged(true);
        }

        public void NewSchedule(int numberOfScenes, int startLevel, int stopLevel, int maxWorkHours)
        {
            // Replaces the scene list with a linear schedule built from the arguments and the
            // current limits. Unlike AddScene, no change event is raised here.
            ContainerParameter<CLOScene> s = CloUtility.GetLineairSchedule(StepValue, MaxBurningHours, MaxDimLevel, numberOfScenes, startLevel, stopLevel, maxWorkHours);
            Schedule.Parameters = s.Parameters;
            ValidateAndCorrect();
        }

        public void DefaultSchedule()
        {
            // Same replace-then-correct order as NewSchedule, using CloUtility's default schedule.
            ContainerParameter<CLOScene> s = CloUtility.GetDefaultSchedule(StepValue, MaxBurningHours, MaxDimLevel);
            Schedule.Parameters = s.Parameters;
            ValidateAndCorrect();
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            CLOViewModelData o = other as CLOViewModelData;

            if (o == null)
                return false;

            // The duplicate-free schedule is set on a clone rather than on this model, and the
            // comparison is done by the other model's EqualsWithParams.
            CLOViewModelData self = (CLOViewModelData)Clone();
            self.Parameters[ParameterKeys.ScheduleKey] = CloUtility.RemoveDuplicateScenes(Schedule);

            return o.EqualsWithParams(self, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            // Throws ArgumentException for null or any non-CLO model. The limits are copied before
            // base.Copy, and a change event follows.
            CLOViewModelData m = model as CLOViewModelData;

            if (m == null)
            {
                throw new ArgumentException("Copy has been invoked with a wrong object.");
            }

            StepValue = m.StepValue;
            MaxBurningHours = m.MaxBurningHours;
            MaxDimLevel = m.MaxDimLevel;
            base.Copy(model);
            InvokeViewModelChanged(true);
        }

        public override bool ExtendedEquals(FeatureViewModel other)
        {
            CLOViewModelData viewmodel = other as CLOViewModelData;

            if (viewmodel == null)
            {
                return false;
            }

            // Compares only the three limits; the schedule plays no part in this check.
            if (StepValue != viewmodel.StepValue)
            {
                return false;
            }
            if (MaxBurningHours != viewmodel.MaxBurningHours)
            {
                return false;
            }
            return MaxDimLevel == viewmodel.MaxDimLevel;
        }

        #endregion


        /// <summary>
        /// Replaces the whole dictionary with a single empty schedule container. It is sealed, so
        /// derived types cannot change what the constructors build through it.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                {
                    ParameterKeys.ScheduleKey, new ContainerParameter<CLOScene>(ParameterKeys.ScheduleKey, "")
                }
            };
        }
    }
}
