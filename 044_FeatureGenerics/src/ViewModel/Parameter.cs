using System;

namespace FeatureGenerics.ViewModel
{
    /// <summary>
    /// Base class for the parameters of a network element.
    /// </summary>
    public abstract partial class Parameter : ICloneable, IEquatable<Parameter>
    {
        /// <summary>
        /// The status of the parameter.
        /// </summary>
        protected ParameterStatus _status = ParameterStatus.Valid;

        /// <summary>
        /// The validation message of the parameter.
        /// </summary>
        protected string _message = string.Empty;

        /// <summary>
        /// Gets or sets the validation status of the parameter.
        /// </summary>
        public ParameterStatus Status
        {
            get
            {
                // The stored status and the derived validity are combined, so a subclass whose
                // IsValid turns false reads as Error even though _status still says Valid.
                var status = _status;

                // Any stored status other than Valid is reported as Error, so callers never see
                // the other values through this getter.
                if (status != ParameterStatus.Valid)
                    return ParameterStatus.Error;

                if (!IsValid)
                    return ParameterStatus.Error;

                // Returned only when the stored status is Valid and IsValid holds, so a result of
                // Valid always means both agree.
                return _status;
            }
            set
            {
                var status = _status;
                // Setting the same status again raises no event, so listeners hear only real
                // changes.
                if (status == value)
                    return;
                _status = value;
                // The event reports the change of the stored field, not of the derived value, so a
                // change in IsValid alone raises nothing here.
                InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Status);
            }
        }

        /// <summary>
        /// Gets or sets the validation message from the validation of the parameter.
        /// </summary>
        public virtual string StatusMessage
        {
            get
            {
                return _message;
            }
            set
            {
                // Strings compare by value, so assigning an equal message raises no event; null
                // and empty count as different.
                var notEqual = _message != value;
                if (!notEqual)
                    return;
                _message = value;
                InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.StatusMessage);
            }
        }

        /// <summary>
        /// Gets or sets the units of the parameter.
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// Gets the name of the parameter.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the readable name of the parameter.
        /// </summary>
        public string ReadableName { get; set; }

        /// <summary>
        /// The limits and value without their type, for callers that hold the parameter as a
        /// Parameter; a value of another type is converted to the parameter's type.
        /// </summary>
        public object Min { get => UntypedMin; set => UntypedMin = value; }

        public object Max { get => UntypedMax; set => UntypedMax = value; }

        public object Value { get => UntypedValue; set => UntypedValue = value; }

        /// <summary>
        /// Only single-value parameters (<see cref="Parameter{T}"/>) have a minimum, maximum and value.
        /// </summary>
        protected virtual object UntypedMin { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        protected virtual object UntypedMax { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        protected virtual object UntypedValue { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        /// <summary>
        /// Gets a value indicating whether the parameter is valid.
        /// </summary>
        public abstract bool IsValid { get; }

        /// <summary>
        /// Event to notify about changes to the parameter.
        /// </summary>
        public event EventHandler<ParameterChangedEventArgs> ParameterChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="Parameter"/> class.
        /// </summary>
        /// <param name="name">Name of the new parameter.</param>
        /// <param name="readableName">Readable name for UI of the new parameter.</param>
        protected Parameter(string name, string readableName = "")
        {
            Name = name;
            // A null or empty readable name falls back to the name, e.g. new parameter "gain" with
            // no readable name shows "gain".
            ReadableName = string.IsNullOrEmpty(readableName) ? name : readableName;
        }

        /// <inheritdoc />
        public abstract bool Equals(Parameter other);

        /// <summary>
        /// Copies the parameter from another parameter, including all internal fields.
        /// </summary>
        /// <param name="other">Parameter to copy fields of.</param>
        public abstract void Copy(Parameter other);

        /// <inheritdoc />
        public abstract object Clone();

        /// <summary>
        /// Clips the parameters value if it is out of range.
        /// </summary>
        public abstract void Clip();

        /// <summary>
        /// Validates the parameter to check if its valid.
        /// </summary>
        public abstract void Validate();

        /// <summary>
        /// Serializes the parameter into a feature file format.
        /// </summary>
        /// <returns>The parameter serialized as a <see cref="SerializedFeatureItemData"/>.</returns>
        public abstract SerializedFeatureItemData Serialize();

        /// <summary>
        /// Invokes the parameter changed event.
        /// </summary>
        /// <param name="propertyName">Name of the property that has been changed.</param>
        protected void InvokeParameterChanged(ParameterChangedEventArgs.PropertyName propertyName)
        {
            // The handler is read into a local once, so a subscriber leaving between the null
            // check and the call cannot cause a null call.
            var eh = ParameterChanged;
            if (eh == null)
                return;
            eh(this, new ParameterChangedEventArgs(propertyName));
        }
    }
}
