using System;

using FeatureGenerics.DataHandler;

namespace FeatureGenerics.ViewModel
{
	public class Parameter<T> : Parameter
	where T : IComparable, IEquatable<T>
	{
        private T _value;
        private T _min;
        private T _max;

        #region Constructors

        public Parameter(string valueName, string readableValueName = "") : base(valueName,readableValueName) { }

        /// <summary>
        /// Fields are copied directly rather than through the setters, so the clone raises no
        /// change events and its limits are not re-adjusted. UpdateBoundaries is not carried over.
        /// </summary>
        private Parameter(Parameter<T> param) : base(param.Name, param.ReadableName)
        {
            _value = param.Value;
            _min = param.Min;
            _max = param.Max;
            _message = param.StatusMessage;
            _status = param.Status;
            Unit = param.Unit;
        }

        #endregion

        #region Public managers

        public delegate void UpdateBoundariesForOtherParameter();
        public UpdateBoundariesForOtherParameter UpdateBoundaries
        {
            get; set;
        }

		/// <summary>
		/// Process the value and notification
		/// </summary>
		/// <returns></returns>
		virtual public T Value
		{
			get
			{
				return _value;
			}

            // The limit callback runs on every assignment, even when the value is unchanged. The
            // change event fires after it, so listeners see limits the callback has already
            // adjusted.
            set
			{
                bool valueChanged = false;

				//update the value and the status only if the value changed
				if (IsNull(_value) || _value.CompareTo(value) != 0)
				{
					// A new value is marked Modified, so IsValid stays false until Clip or
					// Validate accepts it again.
					_value = value;
                    _status = ParameterStatus.Modified;
                    valueChanged = true;
                }

				//test if parameter needs update
				if (UpdateBoundaries != null)
					UpdateBoundaries();
                
				if (valueChanged)
					InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Value);
			}
		}
        
        /// <summary>
        /// Process the Minimum and notification
        /// </summary>
        /// <returns></returns>
        public T Min
		{
            get
            {
                return _min;
            }

			set
			{
                // Only a new minimum is processed
                if(IsNull(_min) || _min.CompareTo(value) != 0)
				{ 
					// set it
                    _min = value;

                    // For text parameters, the limits hold character counts written as numbers, so
                    // they are compared with int.Parse rather than CompareTo. For example, the
                    // texts "9" and "10" compare in the wrong order, but their parsed numbers do
                    // not.
                    if (IsOfType(Min, typeof(string)))
                    {
                        // If max is null assigned minimum to it
                        if (IsNull(_max)) { _max = _min; }

                        // If new minimum is > maximum, assign minimum to max
                        else if (int.Parse(_max.ToString()) < int.Parse(_min.ToString())) { _max = _min; }
                    }
                    else
                    {
                        // If new minimum is > maximum, assign minimum to max
                        if (IsSmaller(Max, _min)) { _max = Min; }
                    }

                    // Status and the event are only updated when the minimum actually changed.
                    // Setting the same minimum again is silent.
                    _status = ParameterStatus.Modified;

                    // Send notification to subscriber
                    InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Min);
                }
			}
		}

        /// <summary>
        /// Process the Maximum and notification
        /// </summary>
        /// <returns></returns>
        public T Max
        {
            get
            {
                return _max;
            }

            set
            {
                // Only a new maximum is processed
                if(IsNull(_max) || _max.CompareTo(value) != 0)
                {
                    _max = value;

                    // Mirrors the Min setter. A lowered maximum pulls the minimum down with it. A
                    // null minimum is left as it is.
                    if (IsOfType(Max, typeof(string)))
                    {
                        // If new maximum is < minimum assigned max to min
                        if (!IsNull(_min) && int.Parse(_min.ToString()) > int.Parse(_max.ToString())) { _min = _max; }
                    }
                    else
                    {
                        // If new maximum is < minimum assigned max to min
                        if (IsSmaller(Max, Min)) { _min = _max; }
                    }

                    _status = ParameterStatus.Modified;

                    // Send notification to subscriber
                    InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Max);
                }
            }
        }

		/// <summary>
		/// Process if the Parameter value is valid
		/// </summary>
		/// <returns></returns>
		public override bool IsValid
		{
			get
			{
				// Only Accepted counts as valid. Modified and Rejected both read as invalid.
				return this._status == ParameterStatus.Accepted;
			}
		}

        /// <summary>
        /// Copy parameters
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
		public override void Copy(Parameter other)
		{
            // Cast to current type parameter
			Parameter<T> p = (Parameter<T>)other;

            // Copy values
            Name							= other.Name;
            ReadableName                    = other.ReadableName;
            Unit							= other.Unit;
			// Fields are assigned directly, so no events fire and UpdateBoundaries is neither run
			// nor copied.
			this._value						= p.Value;
			this._min						= p.Min;
			this._max						= p.Max;
			this._status					= p.Status;
			this._message					= p.StatusMessage;
		}

        /// <summary>
        /// Two parameters are equal when they are of the same type and hold the same value.
        /// </summary>
        public override bool Equals(Parameter other)
        {
            var p = other as Parameter<T>;
            return p != null && (IsNull(_value) ? IsNull(p._value) : _value.Equals(p._value));
        }

        protected override object UntypedMin { get => Min; set => Min = ConvertFromObject(value); }

        protected override object UntypedMax { get => Max; set => Max = ConvertFromObject(value); }

        protected override object UntypedValue { get => Value; set => Value = ConvertFromObject(value); }

        /// <summary>
        /// Clone current parameter
        /// </summary>
        /// <returns></returns>
		public override object Clone()
		{
            // return new instance
			Parameter<T> send = new Parameter<T>(this);
			return send;
		}

        /// <summary>
        /// Convert the current parameter into valid string
        /// </summary>
        /// <returns></returns>
		public override string ToString()
		{
			return Value.ToString();
		}

        /// <summary>
        /// Bring the value inside its boundaries
        /// </summary>
        public override void Clip()
        {
            // Clip starts from an accepted state. Only a text value shorter than Min can turn it
            // into a rejection.
            _status = ParameterStatus.Accepted;
            _message = string.Empty;

            // Booleans are unaffected by boundaries
            if (IsOfType(Value, typeof(bool))) { return; }

            // For strings max is the number of characters allowed and min the number of characters required
            if (IsOfType(Value, typeof(string))) 
            {
                // if the value is too long, cut it to max characters
                if (IsLonger(Value, Max))
                {
                    // The text is cut to the maximum length. For example, with Max "5", the value
                    // "abcdefg" becomes "abcde". No change event is raised.
                    string clipped = Value.ToString().Substring(0, int.Parse(Max.ToString()));
                    // When T is string, the conversion returns the cut text unchanged.
                    _value = ConvertFromString(clipped);
                }

                // a too short value can't be clipped
                if (IsShorter(Value, Min))
                {
                    _status = ParameterStatus.Rejected;
                    _message = string.Format(Strings.gp, Name, Min);
                }
                return;
            } 

            // if the value is inferior to min value, set the value to min
            if (IsSmaller(Value, Min))
                _value = Min;

            // if the value is superior to max value, set the value to max
            if (IsGreater(Value, Max))
                _value = Max;
        }

        /// <summary>
        /// Process Parameter validity
        /// </summary>
        public override void Validate()
        {

            //booleans are always valid
            if (IsOfType(Value, typeof(bool)))
            {
                _status = ParameterStatus.Accepted;
                _message = string.Empty;
                return;
            }

            //if value is a string max represent the number of character allowed
            if (IsOfType(Value, typeof(string)))
            {
                // Text starts as accepted. Being too long is checked before being too short, so
                // only one message is kept.
                _status = ParameterStatus.Accepted;

                // the value has more characters than allowed
                if (IsLonger(Value, Max))
                {
                    _status = ParameterStatus.Rejected;
                    _message = string.Format(Strings.go, Name, Max);
                }

                // the value has less characters than required
                else if (IsShorter(Value, Min))
                {
                    _status = ParameterStatus.Rejected;
                    _message = string.Format(Strings.gp, Name, Min);
                }
            }

            // Validate numeric value
            else
            {
                // Modified is a temporary marker here. It becomes Accepted at the end unless a
                // check rejects the value.
                _status = ParameterStatus.Modified;

                // the boundaries themselves are inconsistent
                if (IsSmaller(Max, Min))
                {
                    _status = ParameterStatus.Rejected;
                    _message = string.Format(Strings.gq, Name, Max, Min);
                }

                // the value is too small
                else if (IsSmaller(Value, Min))
                {
                    _status = ParameterStatus.Rejected;
                    _message = string.Format(Strings.gn, Name, Min);
                }

                // the value is too big
                else if (IsGreater(Value, Max))
                {
                    _status = ParameterStatus.Rejected;
                    _message = string.Format(Strings.gm, Name, Max);
                }
            }

            // keep the rejection feedback
            if (_status == ParameterStatus.Rejected) { return; };
            
            // set the default answer
            _status = ParameterStatus.Accepted;
            _message = string.Empty;
        }

        /// <summary>
        /// Serialize parameter to be saved in xml
        /// </summary>
        /// <returns></returns>
        public override SerializedFeatureItemData Serialize()
        {
            // Feature type is the last parameter, not needed here
            return new SerializedFeatureItemData(ReadableName, Value.ToString(), Unit, null);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Verify if a parameter is bigger than another
        /// </summary>
        /// <param name="value"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        private static bool IsGreater<TComparable>(TComparable value, TComparable other) where TComparable : IComparable
        {
            return value.CompareTo(other) > 0;
        }

        /// <summary>
        /// Verify if a parameter is smaller than another
        /// </summary>
        /// <param name="value"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        private static bool IsSmaller<TComparable>(TComparable value, TComparable other) where TComparable : IComparable
        {
            return value.CompareTo(other) < 0;
        }

        /// <summary>
        /// Verify if the text of a value has more characters than the other value allows
        /// </summary>
        /// <param name="value"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        private static bool IsLonger(T value, T other)
        {
            // A missing value or limit counts as within range rather than as an error.
            if (IsNull(value) || IsNull(other)) { return false; }

            return value.ToString().Length > int.Parse(other.ToString());
        }

        /// <summary>
        /// Verify if the text of a value has less characters than the other value requires
        /// </summary>
        /// <param name="value"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        private static bool IsShorter(T value, T other)
        {
            if (IsNull(value) || IsNull(other)) { return false; }

            return value.ToString().Length < int.Parse(other.ToString());
        }

        /// <summary>
        /// Verify if a parameter is null or not
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static bool IsNull(T type)
        {
            return type == null;
        }

        /// <summary>
        /// Verify if the value is of the given type
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static bool IsOfType(T value , Type type)
        {
            // Compares the exact runtime type, so a subtype does not match, and the value must be
            // non-null.
            return value.GetType() == type;
        }

        /// <summary>
        /// static converter method
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static T ConvertFromString(string value)
        {
            // Uses Convert.ChangeType with the current culture, so T must be convertible from
            // string.
            return (T)Convert.ChangeType(value, typeof(T));
        }

        private static T ConvertFromObject(object value)
        {
            return value is T typed ? typed : (T)Convert.ChangeType(value, typeof(T));
        }
        #endregion
    }
}
