/*
 * Groups six mode settings of a lighting control into one composite parameter: an integer
 * occupancy mode, an integer daylight offset and four boolean daylight flags. Each sub-parameter
 * is a field and is also registered in a name-keyed dictionary by Setup. Validity, equality,
 * clipping, validation and serialization all loop over that dictionary. Child ParameterChanged
 * events are forwarded as the group's own event. Setup must run before SubscribeEvents, because
 * subscribing walks the dictionary.
 */
using FeatureGenerics.ViewModel;
using FeaturesHandler.ViewModelDefaults;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FeaturesHandler.ViewModel
{
    public class ActiLumeModeGroupData : Parameter
    {
        /// <summary>
        /// Maps each StringsActiLumeMode name to the same object held in the matching field, so
        /// looping here reaches all six sub-parameters.
        /// </summary>
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();
        private readonly Parameter<int> _occupancyMode = new Parameter<int>(StringsActiLumeMode.OccupancyMode, "");
        private readonly Parameter<int> _daylightOffset = new Parameter<int>(StringsActiLumeMode.DaylightOffset, "") { Unit = StringsViewModel.PercentUnit };
        private readonly Parameter<bool> _daylightOverride = new Parameter<bool>(StringsActiLumeMode.DaylightOverride, "");
        private readonly Parameter<bool> _daylightSwitching = new Parameter<bool>(StringsActiLumeMode.DaylightSwitching, "");
        private readonly Parameter<bool> _daylightRegulation = new Parameter<bool>(StringsActiLumeMode.DaylightRegulation, "");
        private readonly Parameter<bool> _activateDaylightRegulation = new Parameter<bool>(StringsActiLumeMode.ActivateDaylightRegulation, "");

        /// <summary>
        /// Empty defaults dictionaries would make the Min and Max calls below throw
        /// InvalidOperationException.
        /// </summary>
        public ActiLumeModeGroupData(string valueName, string readableValueName = "") : base(valueName, readableValueName)
        {
            // Registers the field objects before subscribing; without this, SubscribeEvents would
            // find an empty dictionary and forward nothing.
            Setup();

            // The allowed range is the span of the defaults' keys; keys 0, 1 and 2 would give Min
            // 0 and Max 2.
            var occupancyModes = ActiLumeModeViewModelDefaults.OccupancyModes;
            _occupancyMode.Min = occupancyModes.Keys.Min();
            _occupancyMode.Max = occupancyModes.Keys.Max();

            var daylightRegulationOffsets = ActiLumeModeViewModelDefaults.DaylightRegulationOffsets;
            _daylightOffset.Min = daylightRegulationOffsets.Keys.Min();
            _daylightOffset.Max = daylightRegulationOffsets.Keys.Max();

            SubscribeEvents();
        }

        /// <summary>
        /// Field initializers run first, then the body replaces them with clones of the source's
        /// children, so Setup registers the clones and not the source's objects.
        /// </summary>
        public ActiLumeModeGroupData(ActiLumeModeGroupData data) : base(data.Name, data.ReadableName)
        {
            _occupancyMode = (Parameter<int>)data.OccupancyMode.Clone();
            _daylightOffset = (Parameter<int>)data.DaylightOffset.Clone();
            _daylightOverride = (Parameter<bool>)data.DaylightOverride.Clone();
            _daylightSwitching = (Parameter<bool>)data.DaylightSwitching.Clone();
            _daylightRegulation = (Parameter<bool>)data.DaylightRegulation.Clone();
            _activateDaylightRegulation = (Parameter<bool>)data.ActivateDaylightRegulation.Clone();

            Setup();
            SubscribeEvents();
        }

        public Parameter<int> OccupancyMode => _occupancyMode;
        public Parameter<int> DaylightOffset => _daylightOffset;
        public Parameter<bool> DaylightOverride => _daylightOverride;
        public Parameter<bool> DaylightSwitching => _daylightSwitching;
        public Parameter<bool> DaylightRegulation => _daylightRegulation;
        public Parameter<bool> ActivateDaylightRegulation => _activateDaylightRegulation;
        /// <summary>
        /// True only when every registered sub-parameter is valid, combined with a running AND.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                var value = true;
                foreach (var parameter in _parameters.Values)
                {
                    value &= parameter.IsValid;
                }
                return value;
            }
        }
        /// <summary>
        /// Equals uses this to look up the other group's child by key.
        /// </summary>
        internal Dictionary<string, Parameter> Parameters => _parameters;

        public override void Copy(Parameter other)
        {
            // A null argument throws on the first property access, and any other Parameter type
            // throws InvalidCastException.
            var otherModeGroup = (ActiLumeModeGroupData)other;
            // Detached during copying so that events raised by the children are not forwarded one
            // by one; a single group event is raised at the end instead.
            UnSubscribeEvents();

            _occupancyMode.Copy(otherModeGroup.OccupancyMode);
            _daylightOffset.Copy(otherModeGroup.DaylightOffset);
            _daylightOverride.Copy(otherModeGroup.DaylightOverride);
            _daylightSwitching.Copy(otherModeGroup.DaylightSwitching);
            _daylightRegulation.Copy(otherModeGroup.DaylightRegulation);
            _activateDaylightRegulation.Copy(otherModeGroup.ActivateDaylightRegulation);

            SubscribeEvents();
            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.ValueAsPercent);
        }
        public override bool Equals(Parameter other)
        {
            // Compares only the six children, matched by key; the group's own name is not
            // compared.
            var modeGroup = other as ActiLumeModeGroupData;
            if (modeGroup == null)
                return false;
            var ret = true;
            foreach (var keyValuePair in _parameters)
            {
                // Both groups fill their dictionaries through Setup with the same keys, so the
                // indexer finds a match for every key.
                ret &= keyValuePair.Value.Equals(modeGroup.Parameters[keyValuePair.Key]);
            }
            return ret;
        }

        /// <summary>
        /// Builds six "Name: Value" lines, each ending with a newline, in fixed order.
        /// </summary>
        public override string ToString()
        {
            var str = string.Empty;
            str += string.Format($"{OccupancyMode.Name}: {OccupancyMode.Value}{Environment.NewLine}");
            str += string.Format($"{DaylightOffset.Name}: {DaylightOffset.Value}{Environment.NewLine}");
            str += string.Format($"{DaylightOverride.Name}: {DaylightOverride.Value}{Environment.NewLine}");
            str += string.Format($"{DaylightSwitching.Name}: {DaylightSwitching.Value}{Environment.NewLine}");
            str += string.Format($"{DaylightRegulation.Name}: {DaylightRegulation.Value}{Environment.NewLine}");
            str += string.Format($"{ActivateDaylightRegulation.Name}: {ActivateDaylightRegulation.Value}{Environment.NewLine}");
            return str;
        }

        public override object Clone() => new ActiLumeModeGroupData(this);

        /// <summary>
        /// Clips each child, then stores their combined status and message in the base's fields.
        /// </summary>
        public override void Clip()
        {
            foreach (var parameter in _parameters.Values)
                parameter.Clip();
            _status = _parameters.Values.ToList().GetCombinedStatus(out _message);
        }

        /// <summary>
        /// Same pattern as Clip, but with each child validated instead of clipped.
        /// </summary>
        public override void Validate()
        {
            foreach (var parameter in _parameters.Values)
                parameter.Validate();
            _status = _parameters.Values.ToList().GetCombinedStatus(out _message);
        }

        /// <summary>
        /// Wraps the children's serialized items in one item named by ReadableName, in the
        /// dictionary's enumeration order.
        /// </summary>
        public override SerializedFeatureItemData Serialize()
        {
            var returnValue = new SerializedFeatureItemData(ReadableName, "");
            foreach (var parameter in _parameters.Values)
                returnValue.ItemValues.Add(parameter.Serialize());
            return returnValue;
        }

        /// <summary>
        /// Re-raises a child's change as this group's change and keeps the property that changed.
        /// </summary>
        private void ModeGroup_ParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
            InvokeParameterChanged(eventArgs.PropertyThatChanged);
        }

        private void SubscribeEvents()
        {
            foreach (var parameter in _parameters.Values)
                parameter.ParameterChanged += ModeGroup_ParameterChanged;
        }

        private void UnSubscribeEvents()
        {
            foreach (var parameter in _parameters.Values)
                parameter.ParameterChanged -= ModeGroup_ParameterChanged;
        }

        private void Setup()
        {
            _parameters.Add(StringsActiLumeMode.OccupancyMode, _occupancyMode);
            _parameters.Add(StringsActiLumeMode.DaylightOffset, _daylightOffset);
            _parameters.Add(StringsActiLumeMode.DaylightOverride, _daylightOverride);
            _parameters.Add(StringsActiLumeMode.DaylightSwitching, _daylightSwitching);
            _parameters.Add(StringsActiLumeMode.DaylightRegulation, _daylightRegulation);
            _parameters.Add(StringsActiLumeMode.ActivateDaylightRegulation, _activateDaylightRegulation);
        }
    }
}
