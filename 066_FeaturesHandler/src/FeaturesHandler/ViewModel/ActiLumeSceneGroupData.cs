using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;
using FeaturesHandler.ViewModelDefaults;

namespace FeaturesHandler.ViewModel
{
    /// <summary>
    /// Viewmodel specific for an ActiLume Wired scene group.
    /// </summary>
    public class ActiLumeSceneGroupData : Parameter
    {
        /// <summary>
        /// The groups of a luminaire: all five with full functionality, the four fading ones
        /// without.
        /// </summary>
        internal const int MAX_NR_GROUPS = 5;
        internal const int NUMBER_OF_4_CHANNEL_GROUPS = MAX_NR_GROUPS;
        internal const int NUMBER_OF_FADING_GROUPS = MAX_NR_GROUPS - 1;

        #region Fields

        /// <summary>
        /// The three values of one group; each is also listed in the parameter map, which is what
        /// Equals, Clip, Validate and Serialize walk over.
        /// </summary>
        private readonly Parameter<bool> _enableDaylight = new Parameter<bool>(Constants.ActiLume.ActiLumeSceneGroupDataKeys.ENABLE_DAYLIGHT, StringsViewModel.ENABLE_DAYLIGHT);
        private readonly Parameter<bool> _overrideDaylight = new Parameter<bool>(Constants.ActiLume.ActiLumeSceneGroupDataKeys.OVERRIDE_DAYLIGHT, StringsViewModel.OVERRIDE_DAYLIGHT);
        private readonly Parameter<int> _dimLevel = new Parameter<int>(Constants.ActiLume.ActiLumeSceneGroupDataKeys.DIM_LEVEL, StringsViewModel.DIM_LEVEL) { Unit = StringsViewModel.PERCENT };

        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();

        #endregion

        #region Constructors

        /// <summary>
        /// Initialization of default ActiLumeSceneGroupData.
        /// </summary>
        public ActiLumeSceneGroupData() : base(Constants.ActiLume.ActiLumeSceneGroupDataKeys.LUMINAIRE_GROUP, string.Empty)
        {
            // Adds the fields to the map before the events are subscribed, since subscription
            // iterates the map.
            AddParameters();

            _enableDaylight.Min = false;
            _enableDaylight.Max = true;

            _overrideDaylight.Min = false;
            _overrideDaylight.Max = true;

            // The dim level range comes from the scene defaults; the two flags allow both values.
            _dimLevel.Min = ActiLumeSceneViewModelDefaults.MinDimLevel;
            _dimLevel.Max = ActiLumeSceneViewModelDefaults.MaxDimLevel;

            SubscribeParameterChanged();
        }

        /// <summary>
        /// Clones each value so the copy shares no parameter objects, then rebuilds the map and
        /// subscriptions to point at the clones.
        /// </summary>
        private ActiLumeSceneGroupData(ActiLumeSceneGroupData data) : base(data.Name, string.Empty)
        {
            _dimLevel = (Parameter<int>)data.DimLevel.Clone();
            _enableDaylight = (Parameter<bool>)data.EnableDaylight.Clone();
            _overrideDaylight = (Parameter<bool>)data.OverrideDaylight.Clone();
            AddParameters();
            SubscribeParameterChanged();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Enable Daylight parameter.
        /// </summary>
        public Parameter<bool> EnableDaylight => _enableDaylight;
        
        /// <summary>
        /// Override Daylight parameter.
        /// </summary>
        public Parameter<bool> OverrideDaylight => _overrideDaylight;

        /// <summary>
        /// Dim Level parameter.
        /// </summary>
        public Parameter<int> DimLevel => _dimLevel;

        /// <summary>
        /// Gets a value indicating whether the data is valid or not.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // The group is valid only when all three values are valid.
                if (!_dimLevel.IsValid || !_enableDaylight.IsValid)
                {
                    return false;
                }
                return _overrideDaylight.IsValid;
            }
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        internal Dictionary<string, Parameter> ParameterMap => _parameters;

        #endregion

        #region Methods

        /// <summary>
        /// Copy from other group data model
        /// </summary>
        /// <param name="other">Source model</param>
        public override void Copy(Parameter other)
        {
            // A direct cast: passing anything other than a group data object throws an invalid
            // cast instead of returning.
            ActiLumeSceneGroupData data = (ActiLumeSceneGroupData)other;

            // Events are detached while the three values are copied so listeners get one change
            // notice at the end instead of one per value.
            UnsubscribeParameterChanged();
            DimLevel.Copy(data.DimLevel);
            EnableDaylight.Copy(data.EnableDaylight);
            OverrideDaylight.Copy(data.OverrideDaylight);
            SubscribeParameterChanged();
            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Value);
        }

        /// <summary>
        /// Comparison of this and another using parameter equality
        /// </summary> 
        /// <param name="other">
        /// Object to compare with
        /// </param>
        /// <returns>
        /// True if equal, false if not
        /// </returns>
        public override bool Equals(Parameter other)
        {
            // Any other parameter type compares as unequal.
            ActiLumeSceneGroupData data = other as ActiLumeSceneGroupData;
            if(data == null)
            {
                return false;
            }
            bool retVal = true;
            foreach (KeyValuePair<string, Parameter> parameter in _parameters)
            {
                // Looks up each key in the other map; both maps always hold the same three keys
                // since AddParameters fills them.
                retVal &= parameter.Value.Equals(data.ParameterMap[parameter.Key]);
            }
            return retVal;
        }

        /// <summary>
        /// Override string conversion method
        /// </summary>
        /// <returns>String representation of this object</returns>
        public override string ToString()
        {
            string msg = string.Empty;

            msg += string.Format($"{DimLevel.Name}: {DimLevel.Value}" + Environment.NewLine);
            msg += string.Format($"{EnableDaylight.Name}: {EnableDaylight.Value}" + Environment.NewLine);
            msg += string.Format($"{OverrideDaylight.Name}: {OverrideDaylight.Value}" + Environment.NewLine);
            return msg;
        }

        /// <summary>
        /// Clones this object
        /// </summary>
        /// <returns>
        /// Reference to a new cloned object
        /// </returns>
        public override object Clone() => new ActiLumeSceneGroupData(this);

        /// <summary>
        /// Clip values that are &lt; min or &gt; max
        /// </summary>
        public override void Clip()
        {
            // Each value is clipped to its own min and max first, so the combined status reflects
            // the clipped values.
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.Clip();
            }

            // Update status of the whole feature
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        /// <summary>
        /// Check if valid status at this and child level
        /// For validation of data not the view
        /// </summary>
        public override void Validate()
        {
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.Validate();
            }

            // Update status of the whole feature
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        /// <summary>
        /// Serialize the view model.
        /// </summary>
        /// <returns>
        /// Serialized object in string format.
        /// </returns>
        public override SerializedFeatureItemData Serialize()
        {
            // The group is written as one item whose entries follow the map's order: dim level,
            // override, then enable daylight.
            SerializedFeatureItemData seriGroups = new SerializedFeatureItemData(ReadableName, string.Empty, string.Empty, null);
            foreach (Parameter parameter in _parameters.Values)
            {
                seriGroups.ItemValues.Add(parameter.Serialize());
            }
            return seriGroups;
        }

        #region Private Methods

        /// <summary>
        /// Add parameters to the dictionary
        /// </summary>
        private void AddParameters()
        {
            _parameters.Add(Constants.ActiLume.ActiLumeSceneGroupDataKeys.DIM_LEVEL, _dimLevel);
            _parameters.Add(Constants.ActiLume.ActiLumeSceneGroupDataKeys.OVERRIDE_DAYLIGHT, _overrideDaylight);
            _parameters.Add(Constants.ActiLume.ActiLumeSceneGroupDataKeys.ENABLE_DAYLIGHT, _enableDaylight);
        }

        /// <summary>
        /// Callback method when the parameter has changed.
        /// Used to known when one of the parameters has changed.
        /// Not to be used for list changes!
        /// </summary>
        /// <param name="sender">The object that call this</param>
        /// <param name="eventArgs">The argument of the event</param>
        private void SingleParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
            // Passes on which property changed so listeners of the group can tell value changes
            // from others.
            InvokeParameterChanged(eventArgs.PropertyThatChanged);
        }

        /// <summary>
        /// Iterates the dictionary of parameters and subscribes to the changed event,
        /// this is the preferred way to find changed on any parameters
        /// </summary>
        private void SubscribeParameterChanged()
        {
            // Each call adds a handler again; it must be paired with UnsubscribeParameterChanged
            // to avoid double notices.
            foreach (var item in _parameters.Values)
            {
                item.ParameterChanged += SingleParameterChanged;
            }
        }

        /// <summary>
        /// Iterates the dictionary of parameters and release the subscriber
        /// </summary>
        private void UnsubscribeParameterChanged()
        {
            foreach (var item in _parameters.Values)
            {
                item.ParameterChanged -= SingleParameterChanged;
            }
        }
        #endregion

        #endregion
    }
}
