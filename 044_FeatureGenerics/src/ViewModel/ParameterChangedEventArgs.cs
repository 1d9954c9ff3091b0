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
            Any
        }

        public PropertyName PropertyThatChanged { get; }

        public ParameterChangedEventArgs(PropertyName propertyThatChanged)
        {
            PropertyThatChanged = propertyThatChanged;
        }
    }
}
