using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace FeatureCctMultiChannel
{
    using global::FeatureGenerics;
    using global::FeatureGenerics.DataHandler;
    using global::FeatureGenerics.ViewModel;

    /// <summary>
    /// Custom Cct Curve parameters class.
    /// </summary>
    public class CctCurves : Parameter
    {
        #region Class Fields

        /// <summary>
        /// Dictionary of all current parameters.
        /// </summary>
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();

        /// <summary>
        /// Parameter that holds Cct Curve value.
        /// </summary>
        private readonly Parameter<int> _cctCurveValue = new Parameter<int>(
                                                                   CctMultiChannelParameters.CctCurveValue,
                                                                   Strings.CctCurveValueLabel)
                                                {
                                                    Unit = FeatureGenericStrings.ViewModel_Kelvin
                                                };

        /// <summary>
        /// Parameter that holds warm color channel percentage.
        /// </summary>
        private readonly Parameter<byte> _warmPercentage = new Parameter<byte>(
                                                                      CctMultiChannelParameters.WarmPercentage,
                                                                      Strings.WarmPercentageLabel)
                                                  {
                                                      Unit = FeatureGenericStrings.ViewModel_Percentage
                                                  };

        /// <summary>
        /// Parameter that holds cold color channel percentage.
        /// </summary>
        private readonly Parameter<byte> _coldPercentage = new Parameter<byte>(
                                                                      CctMultiChannelParameters.ColdPercentage,
                                                                      Strings.ColdPercentageLabel)
                                                  {
                                                      Unit = FeatureGenericStrings.ViewModel_Percentage
                                                  };
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CctCurves"/> class with its three sub
        /// parameters, whose bounds and values the creator sets.
        /// </summary>
        public CctCurves()
            : base(CctMultiChannelParameters.CctCurves, Strings.CctCurvesLabel)
        {
            _parameters.Add(CctMultiChannelParameters.CctCurveValue, _cctCurveValue);
            _parameters.Add(CctMultiChannelParameters.WarmPercentage, _warmPercentage);
            _parameters.Add(CctMultiChannelParameters.ColdPercentage, _coldPercentage);

            this.AddParameterChangedHandler();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CctCurves"/> class.
        /// Copy Constructor for Cct Curve parameter object.
        /// </summary>
        /// <param name="other">
        /// Cct Curve Parameter object to be copied from.
        /// </param>
        public CctCurves(CctCurves other)
            : base(other.Name, other.ReadableName)
        {
            // The handler list is empty at this point, so this unsubscribes nothing; it only keeps
            // the remove-then-add pairing around the rebuild of the sub parameters.
            this.RemoveParameterChangedHandler();

            // Each sub parameter is cloned, not shared, so editing this curve never changes the
            // source curve. The dictionary keys are the names used by Equals to match parameters
            // between two curves.
            _parameters.Add(
                            CctMultiChannelParameters.CctCurveValue,
                            this._cctCurveValue =
                                (Parameter<int>)((Parameter)other.CctCurveValueParameter).Clone());
            _parameters.Add(
                            CctMultiChannelParameters.WarmPercentage,
                            this._warmPercentage =
                                (Parameter<byte>)((Parameter)other.WarmPercentageParameter).Clone());
            _parameters.Add(
                            CctMultiChannelParameters.ColdPercentage,
                            this._coldPercentage =
                                (Parameter<byte>)((Parameter)other.ColdPercentageParameter).Clone());

            // Subscribing after all three parameters exist means any change to a cloned parameter
            // raises one DataSource change on this curve.
            this.AddParameterChangedHandler();
        }

        #endregion

        #region Properties

        /// <summary>
        ///  Gets Cct Curve Parameter. This is guaranteed to not be null and its value
        /// will be set to the curve value defined for the curve.
        /// </summary>
        public Parameter<int> CctCurveValueParameter
        {
            get
            {
                // The field is readonly and assigned in the only constructor, so the getter never
                // returns a different object for the life of the curve.
                return _cctCurveValue;
            }
        }

        /// <summary>
        ///  Gets warm channel percentage parameter.
        /// </summary>
        public Parameter<byte> WarmPercentageParameter
        {
            get
            {
                return _warmPercentage;
            }
        }

        /// <summary>
        ///  Gets cold channel percentage parameter.
        /// </summary>
        public Parameter<byte> ColdPercentageParameter
        {
            get
            {
                return _coldPercentage;
            }
        }

        /// <summary>
        /// Gets a value indicating whether all parameters are valid or not.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Non-short-circuit AND visits every parameter. With no parameters the result is
                // true, but this class always holds three.
                return _parameters.Values.Aggregate(true, (current, parameter) => current & parameter.IsValid);
            }
        }

        /// <summary>
        /// Converts the current Cct curve parameters into a readable string.
        /// </summary>
        /// <returns> Returns the Cct curve parameters as a string, one line per parameter. </returns>
        public override string ToString()
        {
            // Output has three lines in the fixed order value, warm, cold, each ending with a
            // newline, for example "CctCurveValue: 3000", then "WarmPercentage: 60", then
            // "ColdPercentage: 40".
            string output = string.Empty;

            // The values are formatted with the invariant culture so the text does not change with
            // the user's locale. The concatenated text is passed to string.Format as the format
            // string, so a brace in a name or value would make it throw FormatException.
            output += string.Format(CctCurveValueParameter.Name + ": " + CctCurveValueParameter.Value.ToString(CultureInfo.InvariantCulture) + Environment.NewLine);
            output += string.Format(WarmPercentageParameter.Name + ": " + WarmPercentageParameter.Value.ToString(CultureInfo.InvariantCulture) + Environment.NewLine);
            output += string.Format(ColdPercentageParameter.Name + ": " + ColdPercentageParameter.Value.ToString(CultureInfo.InvariantCulture) + Environment.NewLine);

            return output;
        }

        /// <summary>
        /// Creates a new <see cref="CctCurves"/> with the same value as this parameter.
        /// </summary>
        /// <returns>
        /// new instance of <see cref="CctCurves"/>, copy of this parameter
        /// </returns>
        public override object Clone()
        {
            // Cloning goes through the copy constructor, so the clone gets its own sub parameters
            // and its own change subscriptions.
            return new CctCurves(this);
        }

        /// <summary>
        /// Clips all the values of the sub parameters to be in their defined boundaries.
        /// </summary>
        /// <exception cref="ArgumentException">Parameter or parameter array is invalid</exception>
        public override void Clip()
        {
            // Clip all sub parameters.
            foreach (var parameter in _parameters.Values)
            {
                parameter.Clip();
            }

            // Status and message are recomputed only after every parameter has been clipped, so
            // they describe the final values.
            this._status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), out _message);
        }

        /// <summary>
        ///     Serialize the current object.
        /// </summary>
        /// <returns>
        ///     The Serialized Feature Item Data
        /// </returns>
        public override SerializedFeatureItemData Serialize()
        {
            // Only the readable name is set on the container; the values are carried by the child
            // entries added below.
            var data = new SerializedFeatureItemData(this.ReadableName, string.Empty, string.Empty, null);

            // Children are added in dictionary enumeration order, which is the insertion order
            // here: value, warm, cold.
            foreach (var parameter in _parameters.Values)
            {
                // add the SerializedFeatureItemData Array
                data.ItemValues.Add(parameter.Serialize());
            }

            return data;
        }

        /// <summary>
        /// Validates each individual parameter and checks it against the parameter bounds.
        /// </summary>
        /// <exception cref="ArgumentException">Parameter or parameter array is invalid</exception>
        public override void Validate()
        {
            // Validate all sub parameters.
            foreach (var parameter in _parameters.Values)
            {
                parameter.Validate();
            }

            // Combined status is recomputed after validation so it reflects the latest checks of
            // all three parameters.
            this._status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), out _message);
        }

        /// <summary>
        /// A copy of the given parameter is performed.
        /// </summary>
        /// <param name="other">
        /// Parameter to be copied from.
        /// </param>
        public override void Copy(Parameter other)
        {
            // A parameter of any other type is ignored silently, and this curve keeps its current
            // values.
            if (other is CctCurves cctCurves)
            {
                // Copy individual parameters
                CctCurveValueParameter.Copy(cctCurves.CctCurveValueParameter);
                WarmPercentageParameter.Copy(cctCurves.WarmPercentageParameter);
                ColdPercentageParameter.Copy(cctCurves.ColdPercentageParameter);
            }
        }

        /// <summary>
        /// The copy performs a deep equal, every parameter value is validated against its
        /// corresponding one.
        /// </summary>
        /// <param name="other">
        /// Parameter to be equalized against.
        /// </param>
        /// <returns>
        /// <c>true</c> if object passed as argument is not null, is of the same type, and values
        /// are the same. <c>false</c> otherwise.
        /// </returns>
        public override bool Equals(Parameter other)
        {
            if (other is CctCurves otherCctCurves)
            {
                // Compare individual parameters
                bool result = true;

                foreach (var parameter in _parameters)
                {
                    // The other curve's parameter is looked up by key. This assumes both curves
                    // hold the same three keys; a missing key throws KeyNotFoundException.
                    result &= parameter.Value.Equals(otherCctCurves._parameters[parameter.Key]);
                }

                return result;
            }
            else
            {
                // Null and other parameter types compare as not equal.
                return false;
            }
        }

        #endregion

        #region Private Methods

        private void Parameter_ParameterChanged(object sender, ParameterChangedEventArgs parameterChangedEventArgs)
        {
            // Any sub parameter change is reported as a DataSource change of the whole curve, so
            // listeners need only watch the curve.
            this.InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.DataSource);
        }

        /// <summary>
        /// Subscribes to all parameter changed events.
        /// </summary>
        private void AddParameterChangedHandler()
        {
            // Subscribe to parameter changed events.
            foreach (var parameter in _parameters.Values)
            {
                parameter.ParameterChanged += this.Parameter_ParameterChanged;
            }
        }

        /// <summary>
        /// Unsubscribes to all parameter changed events.
        /// </summary>
        private void RemoveParameterChangedHandler()
        {
            // Unsubscribe to parameter changed events.
            foreach (var parameter in _parameters.Values)
            {
                parameter.ParameterChanged -= this.Parameter_ParameterChanged;
            }
        }
        #endregion // Private Methods
    }
}
