/*
 * Groups six per-group lighting settings into one composite parameter: occupancy mode, daylight
 * override, daylight switching, daylight regulation, daylight offset and switch-on level. Each
 * child is registered in a map keyed by its resolved name, and that map drives validity, equality,
 * clipping, validation and serialization. Child change events are forwarded as the group's own.
 * Copy mutes that forwarding while it overwrites the children, then raises a single change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;
using FeaturesHandler.ViewModelDefaults;

namespace FeaturesHandler.ViewModel
{
    public class ActiLumeWiredModeGroupData : Parameter
    {
        #region Fields

        /// <summary>
        /// Keys match the first constructor argument of each field. Every whole-group operation
        /// iterates this map, so a child left out of AddParameters would be ignored by all of them.
        /// </summary>
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();
        private readonly Parameter<int> _occupancyMode = new Parameter<int>(StringResolver.GetString(15810), StringsViewModel.OccupancyMode);
        private readonly Parameter<bool> _daylightOverride = new Parameter<bool>(StringResolver.GetString(12833), StringsViewModel.DaylightOverride);
        private readonly Parameter<bool> _daylightSwitching = new Parameter<bool>(StringResolver.GetString(12816), StringsViewModel.DaylightSwitching);
        private readonly Parameter<bool> _daylightRegulation = new Parameter<bool>(StringResolver.GetString(12802), StringsViewModel.DaylightRegulation);
        private readonly Parameter<int> _daylightOffset = new Parameter<int>(StringResolver.GetString(12848), StringsViewModel.DaylightOffset) { Unit = StringsViewModel.Percantage };
        private readonly Parameter<int> _switchOnLevel = new Parameter<int>(StringResolver.GetString(12485), StringsViewModel.SwitchOnLevel) { Unit = StringsViewModel.Percantage };
        #endregion

        #region Constructors
        public ActiLumeWiredModeGroupData(string name, string readableName = "") : base(name, readableName)
        {
            AddParameters();
            var occupancyModes = ActiLumeWiredModeViewModelDefaults.OccupancyModes;
            var daylightRegulationOffsets = ActiLumeWiredModeViewModelDefaults.DaylightRegulationOffsets;
            // Limits come from the smallest and largest keys of the defaults tables. With keys {1,
            // 2, 5}, Min is 1 and Max is 5 even though 3 and 4 are not keys, so the limits
            // describe a range rather than the allowed set.
            _occupancyMode.Min = occupancyModes.Keys.Min();
            _occupancyMode.Max = occupancyModes.Keys.Max();
            _daylightOffset.Min = daylightRegulationOffsets.Keys.Min();
            _daylightOffset.Max = daylightRegulationOffsets.Keys.Max();
            _switchOnLevel.Min = ActiLumeWiredModeViewModelDefaults.MinSwitchOnLevel;
            _switchOnLevel.Max = ActiLumeWiredModeViewModelDefaults.MaxSwitchOnLevel;
            SubscribeChanges();
        }

        /// <summary>
        /// Field initializers run before this body, so the fields first get fresh parameters and
        /// are then replaced by clones. Min and Max are not reassigned here, so the limits are
        /// whatever the clones carry.
        /// </summary>
        public ActiLumeWiredModeGroupData(ActiLumeWiredModeGroupData data) : base(data.Name, data.ReadableName)
        {
            _occupancyMode = (Parameter<int>)data.OccupancyMode.Clone();
            _daylightOverride = (Parameter<bool>)data.DaylightOverride.Clone();
            _daylightSwitching = (Parameter<bool>)data.DaylightSwitching.Clone();
            _daylightRegulation = (Parameter<bool>)data.DaylightRegulation.Clone();
            _daylightOffset = (Parameter<int>)data.DaylightOffset.Clone();
            _switchOnLevel = (Parameter<int>)data.SwitchOnLevel.Clone();
            // This must follow the assignments because the map stores references. Registering
            // earlier would point the map at the discarded initializer instances. A second call
            // would throw, because Dictionary.Add rejects duplicate keys.
            AddParameters();
            SubscribeChanges();
        }
        #endregion

        #region Properties

        public Parameter<int> OccupancyMode
        {
            get { return _occupancyMode; }
        }

        public Parameter<bool> DaylightOverride
        {
            get { return _daylightOverride; }
        }

        public Parameter<bool> DaylightSwitching
        {
            get { return _daylightSwitching; }
        }

        public Parameter<bool> DaylightRegulation
        {
            get { return _daylightRegulation; }
        }

        public Parameter<int> DaylightOffset
        {
            get { return _daylightOffset; }
        }

        public Parameter<int> SwitchOnLevel
        {
            get { return _switchOnLevel; }
        }


        public override bool IsValid
        {
            get
            {
                bool valid = true;
                // The loop uses &= with no early exit, so every child's IsValid is evaluated. An
                // empty map yields true.
                foreach (Parameter item in _parameters.Values)
                {
                    valid &= item.IsValid;
                }

                return valid;
            }
        }

        internal Dictionary<string, Parameter> ParameterMap
        {
            get { return _parameters; }
        }
        #endregion

        #region Public Methods
        public override void Copy(Parameter other)
        {
            // The cast throws InvalidCastException if other is another Parameter type.
            var data = (ActiLumeWiredModeGroupData)other;

            // Handlers are detached first so notifications from the six child copies don't reach
            // this group's listeners. A single Value notification follows instead.
            UnSubscribeChanges();
            _occupancyMode.Copy(data.OccupancyMode);
            _daylightOverride.Copy(data.DaylightOverride);
            _daylightSwitching.Copy(data.DaylightSwitching);
            _daylightRegulation.Copy(data.DaylightRegulation);
            _daylightOffset.Copy(data.DaylightOffset);
            _switchOnLevel.Copy(data.SwitchOnLevel);
            SubscribeChanges();
            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Value);
        }

        public override bool Equals(Parameter other)
        {
            // Returns false for null or another type. Otherwise it compares children key by key,
            // relying on both maps having the same keys from AddParameters; a missing key would
            // throw KeyNotFoundException.
            var data = other as ActiLumeWiredModeGroupData;
            if (data == null) return false;
            bool equals = true;
            foreach (KeyValuePair<string, Parameter> keyValuePair in _parameters)
            {
                equals &= keyValuePair.Value.Equals(data._parameters[keyValuePair.Key]);
            }

            return equals;
        }

        public override string ToString()
        {
            string result = string.Empty;
            // Each line is the name immediately followed by the value, with no separator.
            result += string.Format(OccupancyMode.Name + "" + OccupancyMode.Value + Environment.NewLine);
            result += string.Format(DaylightOverride.Name + "" + DaylightOverride.Value + Environment.NewLine);
            result += string.Format(DaylightSwitching.Name + "" + DaylightSwitching.Value + Environment.NewLine);
            result += string.Format(DaylightRegulation.Name + "" + DaylightRegulation.Value + Environment.NewLine);
            result += string.Format(DaylightOffset.Name + "" + DaylightOffset.Value + Environment.NewLine);
            result += string.Format(SwitchOnLevel.Name + "" + SwitchOnLevel.Value + Environment.NewLine);
            return result;
        }

        public override object Clone()
        {
            // The copy constructor gives the clone its own map and subscriptions.
            return new ActiLumeWiredModeGroupData(this);
        }

        public override void Clip()
        {
            // Every child is clipped before the combined status is computed, so the inherited
            // _status and _message reflect the clipped values.
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.Clip();
            }

            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        public override void Validate()
        {
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.Validate();
            }

            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        public override SerializedFeatureItemData Serialize()
        {
            // Each child adds one serialized value, in the map's enumeration order.
            SerializedFeatureItemData result = new SerializedFeatureItemData(ReadableName, "", "");
            foreach (Parameter parameter in _parameters.Values)
            {
                result.ItemValues.Add(parameter.Serialize());
            }

            return result;
        }
        #endregion

        #region Private Methods
        private void AddParameters()
        {
            _parameters.Add(StringResolver.GetString(15810), _occupancyMode);
            _parameters.Add(StringResolver.GetString(12848), _daylightOffset);
            _parameters.Add(StringResolver.GetString(12833), _daylightOverride);
            _parameters.Add(StringResolver.GetString(12816), _daylightSwitching);
            _parameters.Add(StringResolver.GetString(12802), _daylightRegulation);
            _parameters.Add(StringResolver.GetString(12485), _switchOnLevel);
        }

        /// <summary>
        /// Re-raises a child's change as this group's change and keeps the child's property name.
        /// </summary>
        private void OnParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
            InvokeParameterChanged(eventArgs.PropertyThatChanged);
        }

        private void SubscribeChanges()
        {
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.ParameterChanged += OnParameterChanged;
            }
        }

        private void UnSubscribeChanges()
        {
            // Removing a handler that was never attached has no effect.
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.ParameterChanged -= OnParameterChanged;
            }
        }
        #endregion
    }
}
