/*
 * One point of a user-defined curve: a dim level from 1 to 100, and an output voltage stored as a
 * byte in tenths of a volt, 0 to 100, meaning 0.0 to 10.0 V. Both values are child parameters kept
 * in a private dictionary. Setup registers them there and forwards their change events as a
 * configuration change of the whole curve. Validation, clipping, equality and serialization all
 * iterate over that dictionary. CompareTo orders points by dim level, then by voltage.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using FeatureGenerics.ViewModel;

namespace FeatureSrBridgeZtvOutput
{
    public class UserSpecifiedCurve : Parameter, IComparable
    {
        #region Constants
        private const byte DIMLEVEL_MIN = 1;
        private const byte DIMLEVEL_MAX = 100;
        private const byte OUTPUT_VOLTAGE_MIN = 0;
        private const byte OUTPUT_VOLTAGE_MAX = 100;
        /// <summary>
        /// Volts per stored unit, so byte 35 means 3.5 V. The internal constructor divides by this
        /// factor to go from volts to bytes.
        /// </summary>
        private const double OUTPUT_VOLTAGE_MULTIPLY_FACTOR = 0.1;
        #endregion

        #region Fields

        /// <summary>
        /// Filled only by Setup(). Dictionary.Add throws on a repeated key, so each constructor
        /// calls Setup() exactly once.
        /// </summary>
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();
        private readonly Parameter<byte> _dimLevel = new Parameter<byte>(Utility.FeatureSet.SrBridgeZtvOutput.DimLevel, "");
        private readonly Parameter<byte> _outputVoltage = new Parameter<byte>(Utility.FeatureSet.SrBridgeZtvOutput.OutputVoltage, "");
        #endregion

        #region Constructors

        /// <summary>
        /// Takes the voltage already in tenths of a volt, unlike the internal constructor, which
        /// takes volts.
        /// </summary>
        public UserSpecifiedCurve(byte dimLevel, byte outputVoltage)
            : base(Strings.UserCurveName, "")
        {
            Setup(dimLevel, outputVoltage);
        }

        /// <summary>
        /// Clones the children instead of sharing them, so edits to the copy do not reach usc. The
        /// readonly fields may be reassigned here, replacing the instances created by the field
        /// initializers; no Min or Max is set in this constructor.
        /// </summary>
        public UserSpecifiedCurve(UserSpecifiedCurve usc)
            : base(usc.Name, "")
        {
            _dimLevel = (Parameter<byte>)usc.DimLevel.Clone();
            _outputVoltage = (Parameter<byte>)usc.OutputVoltage.Clone();
            OutputVoltageMultiplyFactor = usc.OutputVoltageMultiplyFactor;
            Setup();
        }

        internal UserSpecifiedCurve(byte dimLevel, double outputVoltage)
            : base(Strings.UserCurveName, "")
        {
            // 1 / 0.1 gives 10, so 3.6 V becomes 36. Convert.ToByte rounds to the nearest integer,
            // which absorbs floating error such as 0.7 * 10 = 7.000000000000001, and throws
            // OverflowException outside 0 to 255.
            var outputVoltageInByte = Convert.ToByte((1 / OUTPUT_VOLTAGE_MULTIPLY_FACTOR) * outputVoltage);
            Setup(dimLevel, outputVoltageInByte);
        }

        #endregion

        #region Properties

        public Parameter<byte> DimLevel { get { return _dimLevel; } }

        public Parameter<byte> OutputVoltage { get { return _outputVoltage; } }

        public double OutputVoltageMultiplyFactor { get; set; }

        /// <summary>
        /// Uses the non-short-circuit &amp; so every child is visited; with no children the result
        /// is true.
        /// </summary>
        public override bool IsValid { get { return _parameters.Values.Aggregate(true, (current, parameter) => current & parameter.IsValid); } }

        internal Dictionary<string, Parameter> ParameterTable { get { return _parameters; } }
        #endregion

        #region Methods

        public override string ToString()
        {
            var settings = string.Empty;
            // Writes one "Name: value" line per child using the invariant culture; the voltage
            // appears in raw tenths.
            settings += string.Format(DimLevel.Name + ": " + DimLevel.Value.ToString(CultureInfo.InvariantCulture) + Environment.NewLine);
            settings += string.Format(OutputVoltage.Name + ": " + OutputVoltage.Value.ToString(CultureInfo.InvariantCulture) + Environment.NewLine);
            return settings;
        }

        public override void Copy(Parameter other)
        {
            // The direct cast throws InvalidCastException for other Parameter types. Values are
            // copied into the existing children, so the handlers attached by Setup stay attached.
            var param = (UserSpecifiedCurve)other;

            _dimLevel.Copy(param.DimLevel);
            _outputVoltage.Copy(param.OutputVoltage);
            OutputVoltageMultiplyFactor = param.OutputVoltageMultiplyFactor;
        }

        /// <summary>
        /// Orders by dim level first, then by voltage when the dim levels are equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            // An object of another type throws InvalidCastException, and null throws
            // NullReferenceException at the first member access. Trace: this (20, 40) against (20,
            // 50) returns -1, and against (15, 90) returns 1.
            var cmp = (UserSpecifiedCurve)obj;
            if (cmp.DimLevel.Value > _dimLevel.Value)
            {
                return -1;
            }

            if (cmp.DimLevel.Value == _dimLevel.Value && cmp.OutputVoltage.Value > _outputVoltage.Value)
            {
                return -1;
            }

            if (cmp.DimLevel.Value < _dimLevel.Value) 
            { 
                return 1; 
            }

            // Reached only when the dim levels are equal, because both unequal cases have already
            // returned.
            if (cmp.OutputVoltage.Value < _outputVoltage.Value)
            {
                return 1;
            }

            return 0;
        }

        public override object Clone()
        {
            return new UserSpecifiedCurve(this);
        }

        /// <summary>
        /// Looks up each of its own keys in the other curve's table; Setup fills both tables with
        /// the same two keys.
        /// </summary>
        public override bool Equals(Parameter other)
        {
            var usc = other as UserSpecifiedCurve;
            if (usc == null)
                return false;

            var isEqual = true;
            foreach (var parameter in _parameters)
            {
                isEqual &= parameter.Value.Equals(usc.ParameterTable[parameter.Key]);
            }

            return isEqual;
        }

        public override bool Equals(object obj)
        {
            var usc = obj as UserSpecifiedCurve;
            if (usc == null)
                return false;

            var isEqual = true;
            foreach (var parameter in _parameters)
            {
                isEqual &= parameter.Value.Equals(usc.ParameterTable[parameter.Key]);
            }

            return isEqual;
        }

        public override int GetHashCode()
        {
            // Returns the same value for every instance, so curves that are equal by value always
            // share a hash code, and all of them land in one hash bucket.
            return 1;
        }

        public override void Clip()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.Clip();
            }

            // Combines the child statuses into this curve's status and message after every child
            // has been clipped.
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        public override void Validate()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.Validate();
            }

            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        public override SerializedFeatureItemData Serialize()
        {
            // Builds one item named by ReadableName, with each child's serialized value appended
            // in dictionary enumeration order.
            var serializedFeatureItemData = new SerializedFeatureItemData(ReadableName, "");

            foreach (var parameter in _parameters.Values)
            {
                serializedFeatureItemData.ItemValues.Add(parameter.Serialize());
            }

            return serializedFeatureItemData;
        }

        #region Private

        private void Setup()
        {
            var parameters = _parameters;
            var dimLevelParameter = _dimLevel;

            parameters.Add(Utility.FeatureSet.SrBridgeZtvOutput.DimLevel, dimLevelParameter);
            _parameters.Add(Utility.FeatureSet.SrBridgeZtvOutput.OutputVoltage, _outputVoltage);

            foreach (var parameter in ParameterTable.Values)
            {
                // Each child forwards its changes through ParameterParameterChanged.
                parameter.ParameterChanged += ParameterParameterChanged;
            }
        }

        private void Setup(byte dimLevel, byte outputVoltage)
        {
            _dimLevel.Min = DIMLEVEL_MIN;
            _dimLevel.Max = DIMLEVEL_MAX;
            OutputVoltageMultiplyFactor = OUTPUT_VOLTAGE_MULTIPLY_FACTOR;
            _outputVoltage.Min = OUTPUT_VOLTAGE_MIN;
            _outputVoltage.Max = OUTPUT_VOLTAGE_MAX;

            // These values are assigned before Setup() attaches the handlers, so the initial
            // assignments do not raise the curve's change event.
            _dimLevel.Value = dimLevel;
            _outputVoltage.Value = outputVoltage;
            Setup();
        }

        private void ParameterParameterChanged(object sender, ParameterChangedEventArgs parameterChangedEventArgs)
        {
            // A change to either child is reported the same way, as a Configuration change of the
            // whole curve.
            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Configuration);
        }
        #endregion

        #endregion
    }
}
