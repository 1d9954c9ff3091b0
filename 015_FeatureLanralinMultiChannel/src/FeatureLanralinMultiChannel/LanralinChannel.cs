/*
 * A composite parameter that wraps one integer channel value, shown in milliamperes and bounded by
 * Min and Max. After Clip or Validate, the wrapper's status and message are recomputed from its
 * inner parameters. Any change in an inner parameter is raised again on the wrapper as a Status
 * change. The copy constructor clones the channel and carries over the status and message as they
 * are.
 */
namespace FeatureLanralinMultiChannel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using FeatureGenerics;
    using FeatureGenerics.ViewModel;

    using Parameter = FeatureGenerics.ViewModel.Parameter;

    /// <summary>
    /// The LANRALIN Channel parameter consists of a channel value, which is a <see cref="Parameter{T}"/>. The status of the 
    /// whole parameter depends on the individual main parameter status. No validator needed.
    /// </summary>
    public class LanralinChannel
        : Parameter
    {
        /// <summary>
        /// Clip, Validate, AttachEvents and ResetEvents all walk this dictionary, so an inner
        /// parameter must be added here to be clipped, validated and listened to.
        /// </summary>
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();

        private readonly Parameter<int> _channel = new Parameter<int>(LanralinMultiChannelParameters.LanralinChannel, Strings.ChannelParameterName) { Unit = FeatureGenericStrings.ViewModel_MilliAmpere };

        public LanralinChannel(int minValue, int maxValue, int value) : base(LanralinMultiChannelParameters.LanralinChannel, string.Empty)
        {
            _parameters.Add(LanralinMultiChannelParameters.LanralinChannel, _channel);

            // AttachEvents runs only after the initial value and range are set, so these
            // assignments raise no ParameterChanged on the wrapper.
            _channel.Value = value;
            _channel.Min = minValue;
            _channel.Max = maxValue;

            AttachEvents();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LanralinChannel"/> class.
        /// </summary>
        /// <param name="other">
        /// The other parameter.
        /// </param>
        public LanralinChannel(LanralinChannel other) : base(other.Name, other.ReadableName)
        {
            ResetEvents();

            // The copy takes a clone of the other channel rather than a reference to the same
            // object.
            _channel = (Parameter<int>)other.Channel.Clone();

            // Status and message are taken as they stand, so the copy reports the original's state
            // without being validated again.
            _message = other.StatusMessage;
            _status = other.Status;

            _parameters.Add(LanralinMultiChannelParameters.LanralinChannel, _channel);

            AttachEvents();
        }

        public Parameter<int> Channel
        {
            get { return _channel; }
        }

        /// <summary>
        /// Validity comes from the channel alone, not from the stored combined status.
        /// </summary>
        public override bool IsValid
        {
            get { return Channel.IsValid; }
        }

        public override object Clone()
        {
            return new LanralinChannel(this);
        }

        public override void Clip()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.Clip();
            }

            // Status and message are combined from all inner parameters; with the single entry
            // here, they are the channel's own status and message.
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), out _message);
        }

        public override SerializedFeatureItemData Serialize()
        {
            // The wrapper writes exactly the channel's serialized data and adds nothing of its
            // own.
            return Channel.Serialize();
        }

        public override void Validate()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.Validate();
            }

            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), out _message);
        }

        /// <summary>
        /// Only the channel is copied, and only from another LanralinChannel; any other type
        /// changes nothing, and status and message are not copied.
        /// </summary>
        public override void Copy(Parameter other)
        {
            var copy = other as LanralinChannel;
            if (copy != null)
            {
                Channel.Copy(copy.Channel);
            }
        }

        /// <summary>
        /// Only the channel counts toward equality; status and message are not compared.
        /// </summary>
        public override bool Equals(Parameter other)
        {
            var equals = other as LanralinChannel;
            if (equals == null)
            {
                return false;
            }

            return Channel.Equals(equals.Channel);
        }

        private void OnParameterChanged(object sender, ParameterChangedEventArgs parameterChangedEventArgs)
        {
            // Every inner change, whatever property it concerns, is reported to listeners as a
            // Status change of the wrapper.
            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Status);
        }

        private void AttachEvents()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.ParameterChanged += OnParameterChanged;
            }
        }

        private void ResetEvents()
        {
            foreach (var parameter in _parameters.Values)
            {
                parameter.ParameterChanged -= OnParameterChanged;
            }
        }
    }
}
