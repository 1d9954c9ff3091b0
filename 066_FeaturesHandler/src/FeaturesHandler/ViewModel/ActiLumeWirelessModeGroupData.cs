using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;
using FeaturesHandler.FileHandler;
using FeaturesHandler.ViewModelDefaults;
using ConversionWrapper;

namespace FeaturesHandler.ViewModel
{
    /// <summary>
    /// Mode setting group. It holds only the occupancy mode. That mode is registered in _parameters
    /// so that validation, clipping, equality and serialization can walk the dictionary instead of
    /// naming each field.
    /// </summary>
    public class ActiLumeWirelessModeGroupData : Parameter
    {
        #region Fields

        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();

        private readonly Parameter<int> _occupancyMode = new Parameter<int>(Strings.LampOccupancyMode, StringsViewModel.SelectOccupancyMode);

        #endregion //Fields


        #region Constructors

        public ActiLumeWirelessModeGroupData() : base(Strings.Mode, string.Empty)
        {
            // This must run before SubscribeToParameterChangedEvents, because the subscription
            // walks _parameters and would find nothing if the dictionary were still empty.
            InitParameters();

            Dictionary<int, string> occupancyModes = ActiLumeWirelessModeViewModelDefaults.OccupancyModes;
            // The value starts at the lowest key and the limits cover the whole key range. For
            // example, keys {0, 1, 2} give value 0 with Min 0 and Max 2. An empty defaults
            // dictionary makes Min() throw.
            _occupancyMode.Value = occupancyModes.Keys.Min();
            _occupancyMode.Min = occupancyModes.Keys.Min();
            _occupancyMode.Max = occupancyModes.Keys.Max();

            SubscribeToParameterChangedEvents();

        }

        public ActiLumeWirelessModeGroupData(ActiLumeWirelessModeGroupData data) : base(data.Name, string.Empty)
        {
            // The clone is assigned before InitParameters so the dictionary holds this copy and
            // not the source's parameter.
            _occupancyMode = (Parameter<int>)data.OccupancyMode.Clone();

            InitParameters();
            SubscribeToParameterChangedEvents();
        }

        #endregion //Constructors

        #region Properties

        public Parameter<int> OccupancyMode => _occupancyMode;


        /// <summary>
        /// This is true only if every registered parameter is valid, and true when none are
        /// registered.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                bool valid = true;
                foreach (Parameter par in _parameters.Values)
                {
                    valid &= par.IsValid;
                }

                return valid;
            }
        }

        #endregion //Properties

        internal Dictionary<string, Parameter> Parameters => _parameters;


        #region Methods

        #region Exposed Methods

        /// <summary>
        /// copies all values from other
        /// </summary>
        public override void Copy(Parameter other)
        {
            // This throws InvalidCastException if other is not a mode group.
            ActiLumeWirelessModeGroupData data = (ActiLumeWirelessModeGroupData)other;

            // Events stay detached while copying, so listeners get one Children notification
            // instead of one per changed parameter.
            UnsubscribeFromParameterChangedEvents();

            _occupancyMode.Copy(data.OccupancyMode);

            SubscribeToParameterChangedEvents();

            base.InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Children);
        }

        public override bool Equals(Parameter other)
        {
            ActiLumeWirelessModeGroupData theOther = other as ActiLumeWirelessModeGroupData;

            if (theOther == null)
            {
                return false;
            }

            bool equals = true;

            foreach (KeyValuePair<string, Parameter> key in _parameters)
            {
                // The other group's dictionary is indexed by this group's keys. A key missing
                // there throws KeyNotFoundException.
                equals &= key.Value.Equals(theOther.Parameters[key.Key]);
            }

            return equals;
        }

        public override string ToString()
        {
            string result = string.Empty;

            result += string.Format("{0}{1}{2}{3}"
                , OccupancyMode.Name, Strings.Colon, OccupancyMode.Value, Environment.NewLine);

            return result;
        }

        public override object Clone()
        {
            return new ActiLumeWirelessModeGroupData(this);
        }

        public override void Clip()
        {
            foreach (Parameter param in _parameters.Values)
            {
                param.Clip();
            }

            // The combined status is computed after clipping, so it reflects the clipped values.
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList()
                , ref _message);
        }

        public override void Validate()
        {
            foreach (Parameter param in _parameters.Values)
            {
                param.Validate();
            }

            // The status and message are rebuilt from all children after each of them has
            // validated itself.
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList()
                , ref _message);
        }

        public override SerializedFeatureItemData Serialize()
        {
            SerializedFeatureItemData data = new SerializedFeatureItemData(ReadableName, string.Empty, string.Empty, null);

            foreach (Parameter param in _parameters.Values)
            {
                data.ItemValues.Add(param.Serialize());
            }

            return data;
        }

        #endregion Exposed Methods


        #region Helpers

        private void ParameterChangedInGroup(object sender, ParameterChangedEventArgs eventArgs)
        {
            base.InvokeParameterChanged(eventArgs.PropertyThatChanged);
        }

        private void SubscribeToParameterChangedEvents()
        {
            foreach (Parameter param in _parameters.Values)
            {
                param.ParameterChanged += ParameterChangedInGroup;
            }
        }

        private void UnsubscribeFromParameterChangedEvents()
        {
            foreach (Parameter param in _parameters.Values)
            {
                param.ParameterChanged -= ParameterChangedInGroup;
            }
        }


        private void InitParameters()
        {
            _parameters.Add(Strings.LampOccupancyMode, _occupancyMode);
        }

        #endregion Helpers

        #endregion //Methods
    }
}
