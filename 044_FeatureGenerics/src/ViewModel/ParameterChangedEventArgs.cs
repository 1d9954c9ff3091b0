using System;

namespace FeatureGenerics.ViewModel
{
    /// <summary>
    /// Says which property of a Parameter changed; Any means a broad change such as a copy or a
    /// child edit.
    /// </summary>
    public class ParameterChangedEventArgs : EventArgs
    {
        public enum PropertyName
        {
            Value,
            Min,
            Max,
            Status,
            StatusMessage,
            Parameters,
            Any,
            /// <summary>
            /// The value was only shown in a UI control or read back from the device; no validation.
            /// </summary>
            ByDisplay,
            ByDevice,

            // Other names callers use for a broad change.
            Values = Any, DataSource = Any, Generic = Any, Configuration = Any, None = Any, Children = Any,
            ValueAsPercent = Any
        }

        public PropertyName PropertyThatChanged { get; }

        public ParameterChangedEventArgs(PropertyName propertyThatChanged)
        {
            PropertyThatChanged = propertyThatChanged;
        }
    }
}
