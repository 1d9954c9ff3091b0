/*
 * Groups child parameters of type T into one parameter whose validity, status message, equality,
 * clipping and serialization are derived from its children. The children live in a ParameterList,
 * and its CollectionChanged is forwarded as a ParameterChanged event with PropertyName.Any. So
 * adding, removing, replacing or changing any child notifies listeners of the container. Clone and
 * Copy both deep-copy the children through each child's own Clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FeatureGenerics.ViewModel
{
    public class ContainerParameter<T> : Parameter where T:Parameter
    {
        ParameterList<T> _parameters = new ParameterList<T>();

        public ContainerParameter(String name, String readableName = "") : base(name, readableName)
        {
            _parameters.CollectionChanged += CollectionChanged;
        }


        /// <summary>
        /// Copy constructor behind Clone: each child is cloned, so the copy shares no child
        /// instances with the source. The handler is attached only after filling, so the adds reach
        /// no listener of this container.
        /// </summary>
        private ContainerParameter(ContainerParameter<T> containerParameter) : base(containerParameter.Name, containerParameter.ReadableName)
        {
            foreach (T parameter in containerParameter.Parameters)
            {
                _parameters.Add((T)parameter.Clone());
            }
            _parameters.CollectionChanged += CollectionChanged;
            Unit = containerParameter.Unit;
        }

        /// <summary>
        /// The children's messages are concatenated with no separator, and then the container's own
        /// message is appended.
        /// </summary>
        public override string StatusMessage => _parameters.Aggregate(string.Empty, (current, parameter) => current + parameter.StatusMessage) + _message;

        public ParameterList<T> Parameters {
            get { return _parameters; }
            // Moves the CollectionChanged subscription from the old list to the new one, so the
            // old list can no longer raise events on this container; an equal sequence leaves
            // everything untouched and raises nothing.
            set {
                if (!_parameters.SequenceEqual(value))
                {
                    _parameters.CollectionChanged -= CollectionChanged;
                    _parameters = value;
                    _parameters.CollectionChanged += CollectionChanged;
                    InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Parameters);
                }
            }
        }

        public override bool IsValid
        {
            get
            {
                if (_status == ParameterStatus.Nok)
                {
                    return false;
                }
                // A container with no children and a status other than Nok counts as valid.
                var value = true;
                foreach (var parameter in Parameters)
                {
                    value &= parameter.IsValid;
                }
                return value;
            }
        }

        public override void Copy(Parameter other)
        {
            var containerParameter = (ContainerParameter<T>)other;
            // Detached during the rebuild so that Clear and each Add raise no event; a single Any
            // event follows once every field has been copied.
            _parameters.CollectionChanged -= CollectionChanged;
            _parameters.Clear();

            foreach (T parameter in containerParameter.Parameters)
            {
                _parameters.Add((T)parameter.Clone());
            }
            
            _status = containerParameter.Status;
            // Takes only the other's own message; the children's messages come from the cloned
            // children.
            _message = containerParameter._message;
            Unit = other.Unit;
            Name = other.Name;
            ReadableName = other.ReadableName;
            _parameters.CollectionChanged += CollectionChanged;
            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Any);
        }


        public override object Clone()
        {
            return new ContainerParameter<T>(this);
        }

        public override string ToString()
        {
            string value = string.Empty;
            foreach (var child in Parameters)
            {
                value += String.Format("{0}: {1}{2}", child.Name, child.ToString(), System.Environment.NewLine);
            }

            return value;
        }

        public override bool Equals(Parameter other)
        {
            var parameter = other as ContainerParameter<T>;

            if (parameter == null)
            {
                return false;
            }

            if (_parameters.Count != parameter._parameters.Count)
            {
                return false;
            }

            var isEqual = true;

            // Children are compared by position, so the same children in another order are not
            // equal; Name and the container's own status are not compared.
            for (var i = 0; i < _parameters.Count; i++)
            {
                isEqual &= _parameters[i].Equals(parameter._parameters[i]);
            }

            return isEqual;
        }

        public override void Clip()
        {
            foreach (var parameter in Parameters)
            {
                parameter.Clip();
            }

            // The container's status is reset to Ok regardless of what the children report after
            // clipping.
            _status = ParameterStatus.Ok;
            _message = string.Empty;
        }

        public override void Validate()
        {
            _status = ParameterStatus.Ok;
            _message = string.Empty;

            if (Parameters.Count == 0)
            {
                return;
            }

            // Example: with three children of which two fail with messages "a" and "b", the status
            // becomes Nok and the message is "a" and "b" joined by a newline. A failing child with
            // an empty message still sets Nok but adds no line.
            var messages = new List<string>();
            foreach (T parameter in Parameters)
            {
                parameter.Validate();
                if (!parameter.IsValid)
                {
                    _status = ParameterStatus.Nok;
                    if (!string.IsNullOrEmpty(parameter.StatusMessage))
                    {
                        messages.Add(parameter.StatusMessage);
                    }
                }
            }

            _message = string.Join(System.Environment.NewLine, messages.ToArray());
        }

        public override SerializedFeatureItemData Serialize()
        {
            // Produces one node named by ReadableName whose value and unit stay empty, holding one
            // serialized entry per child in list order.
            var serializedData = new SerializedFeatureItemData(ReadableName);
            foreach (T parameter in Parameters)
            {
                serializedData.ItemValues.Add(parameter.Serialize());
            }
            return serializedData;
        }

        private void CollectionChanged(object sender, System.EventArgs eventArgs)
        {
            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Any);
        }
    }
}
