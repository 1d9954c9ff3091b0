/*
 * Groups three integer parameters (a start and stop dimming temperature and a dim level) into one
 * composite Parameter that is validated, clipped, compared, copied, cloned and serialized as a
 * unit. Each child is held both in a named field and in a dictionary keyed by the
 * MTPOutdoorParameters names, and every group operation walks that dictionary. Change events from
 * each child are re-raised as the schedule's own. While values are copied in, handlers are
 * detached so that per-child events are not forwarded.
 */
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;
using FeaturesHandler.ViewModelDefaults;

namespace FeaturesHandler.ViewModel
{
    public class MTPOutdoorSchedule : Parameter
    {
        #region Variables

        /// <summary>
        /// Registry of the three children, filled once per instance by RegisterParameters. IsValid,
        /// Equals, Clip, Validate, Serialize and the handler helpers all iterate it.
        /// </summary>
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();

        private readonly Parameter<int> _tempStartDim = new Parameter<int>(MTPOutdoorParameters.TempStartDim, StringsViewModel.TempStartDim_Label)
        {
            Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Ohm
        };

        private readonly Parameter<int> _tempStopDim = new Parameter<int>(MTPOutdoorParameters.TempStopDim, StringsViewModel.TempStopDim_Label)
        {
            Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Ohm
        };

        private readonly Parameter<int> _dimLevel = new Parameter<int>(MTPOutdoorParameters.DimLevel, StringsViewModel.DimLevel_Label)
        {
            Unit = StringsViewModel.DimLevel_Unit
        };

        #endregion

        #region Constructors

        /// <summary>
        /// The children come from the field initializers. They must be registered before handlers
        /// are attached, since AddOnParameterChangedHandler only reaches what the dictionary holds.
        /// </summary>
        public MTPOutdoorSchedule()
            : base(StringsViewModel.Schedule_Label, "")
        {
            RegisterParameters();
            AddOnParameterChangedHandler();
        }

        /// <summary>
        /// Replaces the initializer-built children with clones of the source's, so the new schedule
        /// shares no child objects with the source. Registration and handler attachment then follow
        /// as in the default constructor.
        /// </summary>
        public MTPOutdoorSchedule(MTPOutdoorSchedule schedule)
            : base(schedule.Name, "")
        {
            RemoveOnParameterChangedHandler();

            _tempStartDim = (Parameter<int>) schedule.TempStartDim.Clone();
            _tempStopDim = (Parameter<int>) schedule.TempStopDim.Clone();
            _dimLevel = (Parameter<int>) schedule.DimLevel.Clone();

            RegisterParameters();
            AddOnParameterChangedHandler();
        }
        #endregion

        #region Properties


        public Parameter<int> TempStartDim
        {
            get { return _tempStartDim; }
        }

        public Parameter<int> TempStopDim
        {
            get { return _tempStopDim; }
        }

        public Parameter<int> DimLevel
        {
            get { return _dimLevel; }
        }

        public override bool IsValid
        {
            get
            {
                // Logical AND over every registered child with no early exit, so one invalid child
                // makes the whole schedule invalid.
                var isValid = true;

                foreach (var parameter in _parameters.Values)
                    isValid &= parameter.IsValid;
                return isValid;
            }
        }

        internal Dictionary<string, Parameter> Parameters
        {
            get { return _parameters; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Returns false for null or for any other Parameter type. Otherwise it compares child by
        /// child under matching keys, which both sides have because each registers the same three.
        /// </summary>
        public override bool Equals(Parameter other)
        {
            var schedule = other as MTPOutdoorSchedule;
            if (schedule == null)
                return false;

            var result = true;
            foreach (var p in _parameters)
                result &= p.Value.Equals(schedule.Parameters[p.Key]);
            return result;
        }

        public void CopyValues(MTPOutdoorSchedule schedule)
        {
            // Detaching first keeps any events raised by the three Value assignments from being
            // forwarded one by one. A single notification with PropertyName.None follows once all
            // values are set.
            RemoveOnParameterChangedHandler();
            TempStartDim.Value = schedule.TempStartDim.Value;
            TempStopDim.Value = schedule.TempStopDim.Value;
            DimLevel.Value = schedule.DimLevel.Value;
            AddOnParameterChangedHandler();
            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.None);
        }

        public override string ToString()
        {
            var s = string.Empty;
            // Builds one "Name: Value" line per child; for example, a dim level of 50 gives its
            // label, ": 50" and a newline.
            s += string.Format(TempStartDim.Name + ": " + TempStartDim.Value + System.Environment.NewLine);
            s += string.Format(TempStopDim.Name + ": " + TempStopDim.Value + System.Environment.NewLine);
            s += string.Format(DimLevel.Name + ": " + DimLevel.Value + System.Environment.NewLine);
            return s;
        }

        public override object Clone()
        {
            return new MTPOutdoorSchedule(this);
        }

        public override void Copy(Parameter other)
        {
            // The explicit cast throws InvalidCastException if other is a different Parameter
            // type. Unlike CopyValues, this also copies status and message and raises no
            // notification of its own.
            MTPOutdoorSchedule schedule = (MTPOutdoorSchedule)other;
            RemoveOnParameterChangedHandler();
            TempStartDim.Copy(schedule.TempStartDim);
            TempStopDim.Copy(schedule.TempStopDim);
            DimLevel.Copy(schedule.DimLevel);
            Status = schedule.Status;
            StatusMessage = schedule.StatusMessage;
            AddOnParameterChangedHandler();
        }

        public override void Clip()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.Clip();
            }

            // The combined status is computed only after every child is clipped, so it reflects
            // the clipped values; Validate follows the same order.
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), out _message);
        }

        public override void Validate()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.Validate();
            }

            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), out _message);
        }

        public override SerializedFeatureItemData Serialize()
        {
            var serData = new SerializedFeatureItemData(ReadableName, "", "", null);

            foreach (var parameter in _parameters.Values)
            {
                // Appends one serialized entry per registered child under the schedule's
                // ReadableName.
                serData.ItemValues.Add(parameter.Serialize());
            }

            return serData;
        }

        private void AddOnParameterChangedHandler()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.ParameterChanged += OnParameterChangedHandler;
            }
        }

        private void RemoveOnParameterChangedHandler()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.ParameterChanged -= OnParameterChangedHandler;
            }
        }

        private void OnParameterChangedHandler(object sender, ParameterChangedEventArgs eventArgs)
        {
            // Passes on which property changed, so listeners on the schedule see the child's
            // change kind.
            InvokeParameterChanged(eventArgs.PropertyThatChanged);
        }

        private void RegisterParameters()
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so this must run only
            // once per instance, as each constructor does.
            _parameters.Add(MTPOutdoorParameters.DimLevel, _dimLevel);
            _parameters.Add(MTPOutdoorParameters.TempStartDim, _tempStartDim);
            _parameters.Add(MTPOutdoorParameters.TempStopDim, _tempStopDim);
        }
        #endregion

    }
}
