/*
 * Defines the view model for a single integer hours parameter, keyed "Value", with a minimum of 0
 * and a starting value of 0. The data class builds the parameter dictionary, sets its limits, and
 * supports cloning, copying and comparison. The sealed subclass adds event subscriptions that keep
 * TempModel in step with Model, and it suspends them while Copy runs.
 */
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System.Collections.Generic;


namespace FeatureWorkingHours
{
    /// <summary>
    /// ViewModel for WorkingHours feature
    /// </summary>
    public sealed class WorkingHoursViewModel : WorkingHoursViewModelData
    {
        public WorkingHoursViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Subscribe to events for updating TempModel based on Model changes
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            // Events are detached while parameters are copied, so the copy does not trigger the
            // Model-to-TempModel update handlers part way through; they are reattached and a
            // change notification is raised afterwards.
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }
    }

    /// <summary>
    /// Data ViewModel for WorkingHours feature
    /// </summary>
    public class WorkingHoursViewModelData : FeatureViewModel
    {
        #region Initialization

        public WorkingHoursViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Initialize Parameter list
            InitializeParameterDictionary();

            // HasEnabled is switched off, and the hours parameter gets its range: Max from
            // DataTables.GetInt(3), Min 0, and an initial value of 0.
            HasEnabled = false;
            ((Parameter<int>)Parameters[ParameterNames.WorkingHoursKey]).Max = DataTables.GetInt(3);
            ((Parameter<int>)Parameters[ParameterNames.WorkingHoursKey]).Min = 0;
            ((Parameter<int>)Parameters[ParameterNames.WorkingHoursKey]).Value = 0;
        }

        /// <summary>
        /// Copy constructor required by Clone
        /// </summary>
        private WorkingHoursViewModelData(WorkingHoursViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // Initialize Parameter list
            InitializeParameterDictionary();

            // Copy data from model
            base.Copy(model);
        }

        #endregion


        #region ViewModel Functions and properties

        public Parameter<int> WorkingHours
        {
            get
            {
                return (Parameter<int>)Parameters[ParameterNames.WorkingHoursKey];
            }
        }

        #endregion

        /// <summary>
        /// Clone returns the data class, not WorkingHoursViewModel, so the clone carries no event
        /// subscriptions; the private copy constructor gives it its own new Parameter objects
        /// before base.Copy fills in the values.
        /// </summary>
        public override object Clone()
        {
            return new WorkingHoursViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            WorkingHoursViewModelData otherVm = other as WorkingHoursViewModelData;
            // A null or differently typed argument makes the as cast yield null, so the result is
            // false rather than an exception.
            if (otherVm != null)
            {
                return EqualsWithParams(other, compareEnable, compareConfiguration);
            }
            return false;
        }

        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Sealed because it runs from the constructors; it replaces Parameters outright with a
        /// dictionary holding only the hours entry, whose unit is hours.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Dictionary<string, Parameter> parameters = new Dictionary<string, Parameter>();

            parameters.Add(ParameterNames.WorkingHoursKey, new Parameter<int>(ParameterNames.WorkingHoursKey, Strings.LocalizedString) { Unit = FeatureGenericStrings.ViewModel_Hours });

            Parameters = parameters;
        }

        private static class ParameterNames
        {
            public static string WorkingHoursKey { get { return "Value"; } }
        }
    }
}
