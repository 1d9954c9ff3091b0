/*
 * Bundles five integer parameters into one schedule that validates, clips, compares, copies,
 * clones and serializes them as a unit: three fan levels in percent and two fan temperatures in
 * ohms. Every bulk operation loops over _parameters, which InitializeParameters fills with the
 * same instances held by the five readonly fields, so the fields and the dictionary must stay in
 * step. Change events from the child parameters are passed on through OnParameterChanged as this
 * schedule's own ParameterChanged event. Clip and Validate finish by recomputing _status and
 * _message from all children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureActiveCooling.Properties;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureActiveCooling
{
    /// <summary>
    /// Class <see cref="ActiveCoolingSchedule"/>.
    /// </summary>
    /// <seealso cref="FeatureGenerics.ViewModel.Parameter" />
    public class ActiveCoolingSchedule : Parameter
    {
        #region Parameters

        /// <summary>
        /// The three fan level parameters are shown in percent; the two temperature parameters
        /// below are shown in ohms.
        /// </summary>
        private readonly Parameter<int> _fanMinLevel = new Parameter<int>(ActiveCoolingParameters.FanMinLevel, Strings.FanMinLevel)
        {
            Unit = FeatureGenericStrings.ViewModel_Percentage
        };

        private readonly Parameter<int> _fanStartLevel = new Parameter<int>(ActiveCoolingParameters.FanStartLevel, Strings.FanStartLevel)
        {
            Unit = FeatureGenericStrings.ViewModel_Percentage
        };
        private readonly Parameter<int> _fanMaxLevel = new Parameter<int>(ActiveCoolingParameters.FanMaxLevel, Strings.FanMaxLevel)
        {
            Unit = FeatureGenericStrings.ViewModel_Percentage
        };
        /// <summary>
        /// Its identifier joins the start tag and the R tag with an underscore, so it does not
        /// clash with the plain FanStartLevel key in the dictionary.
        /// </summary>
        private readonly Parameter<int> _rFanStartTemperature = new Parameter<int>(ActiveCoolingParameters.RFanStartTemperature, Strings.RFanStartTemperature)
        {
            Unit = FeatureGenericStrings.ViewModel_Ohm
        };
        private readonly Parameter<int> _rFanMaxTemperature = new Parameter<int>(ActiveCoolingParameters.RFanMaxTemperature, Strings.RFanMaxTemperature)
        {
            Unit = FeatureGenericStrings.ViewModel_Ohm
        };

        /// <summary>
        /// The parameters
        /// </summary>
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveCoolingSchedule"/> class.
        /// </summary>
        public ActiveCoolingSchedule()
            : base("", "")
        {
            // The dictionary must be filled before subscribing, because SubscribeParameters only
            // reaches the parameters already in _parameters.
            InitializeParameters();
            SubscribeParameters();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveCoolingSchedule"/> class.
        /// </summary>
        /// <param name="schedule">The schedule.</param>
        public ActiveCoolingSchedule(ActiveCoolingSchedule schedule)
            : base(schedule.Name, "")
        {
            // The constructor body replaces the instances created by the field initializers with
            // clones of the source's parameters. This happens before InitializeParameters, so the
            // dictionary registers the clones and not the discarded defaults.
            _fanMinLevel = (Parameter<int>)schedule.FanMinLevel.Clone();
            _fanStartLevel = (Parameter<int>)schedule.FanStartLevel.Clone();
            _fanMaxLevel = (Parameter<int>)schedule.FanMaxLevel.Clone();
            _rFanStartTemperature = (Parameter<int>)schedule.RFanStartTemperature.Clone();
            _rFanMaxTemperature = (Parameter<int>)schedule.RFanMaxTemperature.Clone();
            InitializeParameters();
            // Status and message are taken from the source as they are, not recomputed from the
            // cloned children.
            _status = schedule.Status;
            _message = schedule.StatusMessage;
        }

        #region Public properties

        public Parameter<int> FanMinLevel
        {
            get
            {
                return _fanMinLevel;
            }
        }

        public Parameter<int> FanStartLevel
        {
            get
            {
                return _fanStartLevel;
            }
        }

        public Parameter<int> FanMaxLevel
        {
            get
            {
                return _fanMaxLevel;
            }
        }

        public Parameter<int> RFanStartTemperature
        {
            get
            {
                return _rFanStartTemperature;
            }
        }

        public Parameter<int> RFanMaxTemperature
        {
            get
            {
                return _rFanMaxTemperature;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public override bool IsValid
        {
            get
            {
                // Uses &= instead of a short-circuit check, so every child's IsValid is read. A
                // schedule with no registered parameters would report true.
                var isValid = true;

                foreach (var p in _parameters.Values)
                {
                    isValid &= p.IsValid;
                }

                return isValid;
            }
        }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <value>
        /// The parameters.
        /// </value>
        internal Dictionary<string, Parameter> Parameters
        {
            get
            {
                return _parameters;
            }
        }

        #endregion Public properties

        /// <summary>
        /// Equalses the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// <c>true</c> if both Schedule are equal; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(Parameter parameter)
        {
            // Null or any other Parameter type gives false.
            if (!(parameter is ActiveCoolingSchedule anotherSchedule))
            {
                return false;
            }

            var isEqual = true;

            // Check if all Parameters are equal.
            foreach (var param in _parameters)
            {
                // Compares only the child parameters; the schedule's Name is not checked. The
                // indexer throws KeyNotFoundException if the other schedule lacks a key, but both
                // instances register the same five keys in InitializeParameters.
                isEqual &= param.Value.Equals(anotherSchedule.Parameters[param.Key]);
            }

            return isEqual;
        }

        /// <summary>
        /// Clip all parameter values.
        /// </summary>
        public override void Clip()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.Clip();
            }

            // _message is passed by ref so the combined-status helper can replace it along with
            // the returned status.
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        /// <summary>
        /// Validate all parameter values.
        /// </summary>
        public override void Validate()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.Validate();
            }

            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        /// <summary>
        /// Copies the specified schedule.
        /// </summary>
        /// <param name="parameter">The schedule.</param>
        public override void Copy(Parameter parameter)
        {
            // A direct cast, so passing a parameter of another type throws InvalidCastException
            // instead of being ignored.
            var activeCoolingSchedule = (ActiveCoolingSchedule)parameter;

            // Detaching the handlers first means change events raised by the children during their
            // own Copy are not passed on. The single Values notification at the end then stands
            // for the whole copy.
            UnsubscribeParameters();

            _fanMinLevel.Copy(activeCoolingSchedule.FanMinLevel);
            _fanStartLevel.Copy(activeCoolingSchedule.FanStartLevel);
            _fanMaxLevel.Copy(activeCoolingSchedule.FanMaxLevel);
            _rFanStartTemperature.Copy(activeCoolingSchedule.RFanStartTemperature);
            _rFanMaxTemperature.Copy(activeCoolingSchedule.RFanMaxTemperature);

            SubscribeParameters();

            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Values);
        }

        #region Public methods

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Lines are built in a fixed field order, one "Name: Value" pair per line, each ending
            // with a newline. This order does not depend on the dictionary.
            var completeSchedule = string.Empty;
            completeSchedule += $"{FanMinLevel.Name}: {FanMinLevel.Value}{Environment.NewLine}";
            completeSchedule += $"{FanStartLevel.Name}: {FanStartLevel.Value}{Environment.NewLine}";
            completeSchedule += $"{FanMaxLevel.Name}: {FanMaxLevel.Value}{Environment.NewLine}";
            completeSchedule += $"{RFanStartTemperature.Name}: {RFanStartTemperature.Value}{Environment.NewLine}";
            completeSchedule += $"{RFanMaxTemperature.Name}: {RFanMaxTemperature.Value}{Environment.NewLine}";

            return completeSchedule;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A clone of current instance.</returns>
        public override object Clone()
        {
            // Goes through the copy constructor, which clones each child parameter and copies
            // status and message.
            return new ActiveCoolingSchedule(this);
        }

        #endregion

        /// <summary>
        /// Adds all parameters to the parameter dictionary.
        /// </summary>
        private void InitializeParameters()
        {
            #region ParamInit

            // The keys are the ActiveCoolingParameters identifiers. Add throws ArgumentException
            // on a duplicate key, so this method may run only once per instance. Clip, Validate,
            // IsValid, Equals and Serialize see only what is registered here, so a new field must
            // be added here too.
            _parameters.Add(ActiveCoolingParameters.FanMinLevel, _fanMinLevel);
            _parameters.Add(ActiveCoolingParameters.FanMaxLevel, _fanMaxLevel);
            _parameters.Add(ActiveCoolingParameters.RFanStartTemperature, _rFanStartTemperature);
            _parameters.Add(ActiveCoolingParameters.FanStartLevel, _fanStartLevel);
            _parameters.Add(ActiveCoolingParameters.RFanMaxTemperature, _rFanMaxTemperature);

            #endregion
        }

        /// <summary>
        /// Subscribes the parameters.
        /// </summary>
        private void SubscribeParameters()
        {
            foreach (var parameter in _parameters.Values)
            {
                // Each child gets the same handler, so a change in any of the five raises the
                // schedule's event.
                parameter.ParameterChanged += OnParameterChanged;
            }
        }

        /// <summary>
        /// Unsubscribes the parameters.
        /// </summary>
        private void UnsubscribeParameters()
        {
            foreach (var parameter in _parameters.Values)
            {
                // Must remove exactly the handler added in SubscribeParameters so that later
                // re-subscribing does not attach it twice.
                parameter.ParameterChanged -= OnParameterChanged;
            }
        }

        /// <summary>
        /// Called when any valid parameter is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The event arguments.</param>
        private void OnParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
            // Keeps the child's PropertyThatChanged value, so listeners on the schedule learn
            // which kind of property changed but not which child sent it.
            InvokeParameterChanged(eventArgs.PropertyThatChanged);
        }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns></returns>
        public override SerializedFeatureItemData Serialize()
        {
            // The schedule item carries only its ReadableName, with empty second and third values.
            // The child values are appended in the order _parameters enumerates them.
            var scheduleData = new SerializedFeatureItemData(ReadableName, string.Empty, string.Empty);
            foreach (var parameter in _parameters.Values)
            {
                scheduleData.ItemValues.Add(parameter.Serialize());
            }

            return scheduleData;
        }
    }
}
