/*
 * Groups four integer parameters into one composite Parameter that validates, clips, compares,
 * copies and serializes as a unit: three resistances in ohms and a dim level in percent. Each
 * child is also stored in a dictionary keyed by the MTPIndoorParameters names, and the aggregate
 * operations walk that dictionary. Change events of each child are re-raised as the schedule's
 * own. For that reason AddParameters must fill the dictionary before RegisterParameterEvents
 * subscribes, and Copy suspends forwarding so that a bulk update raises a single event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;

namespace FeatureMtpIndoor
{
    public class MTPIndoorSchedule : Parameter
    {
        /// <summary>
        /// The changes the schedule reports: a value of one of its parameters (the start of dimming
        /// among them), or the schedule as a whole (the turn-off point with it).
        /// </summary>
        public static class PropertyName
        {
            public const ParameterChangedEventArgs.PropertyName RStartDim = ParameterChangedEventArgs.PropertyName.Value;
            public const ParameterChangedEventArgs.PropertyName HasTurnOffPoint = ParameterChangedEventArgs.PropertyName.Any;
        }

        /// <summary>
        /// Holds the same four objects as the fields below, keyed by name. It is filled only by
        /// AddParameters and is enumerated by IsValid, StatusMessage, Equals, Clip, Validate,
        /// Serialize and the event wiring.
        /// </summary>
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();
        /// <summary>
        /// These initializers give the default constructor fresh parameters. The copy constructor
        /// replaces them with clones before the dictionary is filled.
        /// </summary>
        private readonly Parameter<int> _rStartDim     = new Parameter<int>(MTPIndoorParameters.RStartDim, Strings.LocalizedText15) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Ohm };
        private readonly Parameter<int> _rStopDim      = new Parameter<int>(MTPIndoorParameters.RStopDim, Strings.LocalizedText16) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Ohm };
        private readonly Parameter<int> _rTurnOff      = new Parameter<int>(MTPIndoorParameters.RTurnOff, Strings.LocalizedText17) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Ohm };
        
        private readonly Parameter<int> _dimLevel      = new Parameter<int>(MTPIndoorParameters.DimLevel, Strings.LocalizedText10) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Percentage };

        public MTPIndoorSchedule() : base(Strings.LocalizedText19, "")
        {
            AddParameters();
            RegisterParameterEvents();
        }

        /// <summary>
        /// Builds a copy from another schedule: each child is replaced by the result of its Clone,
        /// and the status and message are carried over.
        /// </summary>
        public MTPIndoorSchedule(MTPIndoorSchedule schedule) : base(schedule.Name, "")
        {
            UnregisterParameterEvents();

            _rStartDim    = (Parameter<int>)schedule.RStartDim.Clone();
            _rStopDim     = (Parameter<int>)schedule.RStopDim.Clone();
            _rTurnOff     = (Parameter<int>)schedule.RTurnOff.Clone();
            _dimLevel     = (Parameter<int>)schedule.DimLevel.Clone();
            _status        = schedule.Status;
            _message = schedule.StatusMessage;
            // The dictionary is filled only after the clones are assigned, so it holds the clones
            // and not the objects made by the field initializers.
            AddParameters();
            RegisterParameterEvents();
        }

        public Parameter<int> RStartDim
        {
            get
            {
                return _rStartDim;
            }
        }
        public Parameter<int> RStopDim
        {
            get
            {
                return _rStopDim;
            }
        }
        public Parameter<int> RTurnOff
        {
            get
            {
                return _rTurnOff;
            }
        }


        public Parameter<int> DimLevel
        {
            get
            {
                return _dimLevel;
            }
        }

        /// <summary>
        /// Reads every child's IsValid with no early exit; the result is true only if all of them
        /// are valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                bool isValid = true;
                foreach (Parameter parameter in _parameters.Values)
                {
                    isValid &= parameter.IsValid;
                }
                return isValid;
            }
        }

        public override string StatusMessage
        {
            get
            {
                // Rebuilt on each read by joining every child's message, each with a trailing
                // newline, in dictionary order. With four empty messages the result is four
                // newline characters.
                return _parameters.Aggregate(string.Empty, (current, parameter) => current + (parameter.Value.StatusMessage + "\n"));
            }
        }

        internal Dictionary<string, Parameter> Parameters
        {
            get
            {
                return _parameters;
            }
        }

        /// <summary>
        /// Lists the children in a fixed order (dim level, stop, turn-off, start), one "Name[Unit]:
        /// Value" line each, independent of dictionary order.
        /// </summary>
        public override string ToString()
        {
            string result = string.Empty;

            result += string.Format("{0}[{1}]: {2}\n", DimLevel.Name, DimLevel.Unit, DimLevel.Value);
            result += string.Format("{0}[{1}]: {2}\n", RStopDim.Name, RStopDim.Unit, RStopDim.Value);
            result += string.Format("{0}[{1}]: {2}\n", RTurnOff.Name, RTurnOff.Unit, RTurnOff.Value);
            result += string.Format("{0}[{1}]: {2}\n", RStartDim.Name, RStartDim.Unit, RStartDim.Value);

            return result;
        }

        /// <summary>
        /// Equal only to another MTPIndoorSchedule whose child under each key equals this one's;
        /// null or another Parameter type gives false. Both instances get the same four keys from
        /// AddParameters, so the lookup on the other schedule finds each key.
        /// </summary>
        public override bool Equals(Parameter other)
        {
            MTPIndoorSchedule schedule = other as MTPIndoorSchedule;
            if (schedule == null)
            {
                return false;
            }

            bool result = true;
            foreach (KeyValuePair<string, Parameter> keyValuePair in _parameters)
            {
                result &= keyValuePair.Value.Equals(schedule.Parameters[keyValuePair.Key]);
            }

            return result;
        }

        public override object Clone()
        {
            return new MTPIndoorSchedule(this);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other Parameter type. Forwarding is
        /// switched off while the four children copy their values, so listeners get one Value
        /// change at the end instead of one per child.
        /// </summary>
        public override void Copy(Parameter other)
        {
            MTPIndoorSchedule schedule = (MTPIndoorSchedule)other;

            UnregisterParameterEvents();
            _rStartDim.   Copy(schedule.RStartDim);
            _rStopDim.    Copy(schedule.RStopDim);
            _dimLevel.    Copy(schedule.DimLevel);
            _rTurnOff.Copy(schedule.RTurnOff);
            RegisterParameterEvents();

            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Value);
        }

        public override void Clip()
        {
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.Clip();
            }

            // After clipping, combines the children's statuses into this schedule's status; the
            // helper can also update the stored message through the ref argument.
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        public override void Validate()
        {
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.Validate();
            }

            // Same combination of statuses as in Clip, here after validation instead of clipping.
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        public override SerializedFeatureItemData Serialize()
        {
            // One serialized item carrying the ReadableName, with one entry per child in
            // dictionary enumeration order.
            SerializedFeatureItemData result = new SerializedFeatureItemData(ReadableName, "", "", null);
            foreach (Parameter item in _parameters.Values)
            {
                result.ItemValues.Add(item.Serialize());
            }

            return result;
        }

        private void RegisterParameterEvents()
        {
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.ParameterChanged += ParameterChanged;
            }
        }

        private void UnregisterParameterEvents()
        {
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.ParameterChanged -= ParameterChanged;
            }
        }

        /// <summary>
        /// Re-raises a child's change as the schedule's own with the same property name, so
        /// listeners of the schedule see every child edit.
        /// </summary>
        private void ParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
            InvokeParameterChanged(eventArgs.PropertyThatChanged);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key, so this must run only once
        /// per instance; each constructor calls it once, before subscribing.
        /// </summary>
        private void AddParameters()
        {
            _parameters.Add(MTPIndoorParameters.DimLevel, _dimLevel);
            _parameters.Add(MTPIndoorParameters.RStartDim, _rStartDim);
            _parameters.Add(MTPIndoorParameters.RStopDim, _rStopDim);
            _parameters.Add(MTPIndoorParameters.RTurnOff, _rTurnOff);
        }
    }
}
