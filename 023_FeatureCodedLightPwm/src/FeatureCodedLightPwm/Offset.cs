/*
 * Groups five short-valued PWM offsets (minus one, minus H, zero, plus H, plus one) into one
 * composite parameter. A dictionary keyed by the CodedLightPwm offset ids holds the same five
 * objects as the fields, and validity, status text, equality, clipping, validation and
 * serialization all loop over it. Each child's ParameterChanged is re-raised as this object's own
 * event, so listeners watch one parameter instead of five. Copy and the copy constructor detach
 * those forwarders while child values are replaced, and Copy then raises one Generic change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;
using static Utility.FeatureSet;

namespace FeatureCodedLightPwm
{
    public class Offset : Parameter
    {
        /// <summary>
        /// Filled once per instance by InitializeParametersDictionary; a second fill would throw
        /// because Dictionary.Add rejects duplicate keys.
        /// </summary>
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();
        /// <summary>
        /// In the copy constructor these initial instances are replaced by clones, which is why the
        /// dictionary is filled only after the assignments.
        /// </summary>
        private readonly Parameter<short> _minusOne = new Parameter<short>(CodedLightPwm.PwmOffsetMinusOne, Strings.MinusOneLabel);
        private readonly Parameter<short> _minusH = new Parameter<short>(CodedLightPwm.PwmOffsetMinusH, Strings.MinusHLabel);
        private readonly Parameter<short> _zero = new Parameter<short>(CodedLightPwm.PwmOffsetZero, Strings.ZeroLabel);
        private readonly Parameter<short> _plusH = new Parameter<short>(CodedLightPwm.PwmOffsetPlusH, Strings.PlusHLabel);
        private readonly Parameter<short> _plusOne = new Parameter<short>(CodedLightPwm.PwmOffsetPlusOne, Strings.PlusOneLabel);

        public Offset() : base(Strings.OffsetName, "")
        {
            InitializeParametersDictionary();
            AddHandlers();

            // The -63..63 range is set only here; copies get their limits from the cloned
            // children.
            _minusOne.Min = -63;
            _minusH.Min = -63;
            _zero.Min = -63;
            _plusH.Min = -63;
            _plusOne.Min = -63;

            _minusOne.Max = 63;
            _minusH.Max = 63;
            _zero.Max = 63;
            _plusH.Max = 63;
            _plusOne.Max = 63;
        }

        public Offset(Offset offset) : base(offset.Name, "")
        {
            RemoveHandlers();
            _minusOne = (Parameter<short>) offset.MinusOne.Clone();
            _minusH = (Parameter<short>) offset.MinusH.Clone();
            _zero = (Parameter<short>) offset.Zero.Clone();
            _plusH = (Parameter<short>) offset.PlusH.Clone();
            _plusOne = (Parameter<short>) offset.PlusOne.Clone();
            // Status and message are taken from the source as they are, not recomputed from the
            // clones.
            _status = offset.Status;
            _message = offset.StatusMessage;

            // Must come after the clone assignments so the dictionary and the forwarders point at
            // the clones, not the discarded initial objects.
            InitializeParametersDictionary();
            AddHandlers();
        }

        public Parameter<short> MinusOne
        {
            get{return _minusOne;}
        }
        public Parameter<short> MinusH
        {
            get{return _minusH;}
        }
        public Parameter<short> Zero
        {
            get{return _zero;}
        }
        public Parameter<short> PlusH
        {
            get{return _plusH;}
        }
        public Parameter<short> PlusOne
        {
            get{return _plusOne;}
        }

        public Dictionary<string, Parameter> Parameters
        {
            get { return _parameters; }
        }

        public override string StatusMessage
        {
            get
            {
                // Joins every child's message with no separator; when all five are empty the
                // result is the empty string.
                return _parameters.Values.Aggregate(string.Empty,
                    (current, parameter) => current + parameter.StatusMessage);
            }
        }
        public override bool IsValid
        {
            get
            {
                // Uses the non-short-circuit &, so every child's IsValid is read; the result is
                // true only if all five are valid.
                return _parameters.Values.Aggregate(true, (current, parameter) => current & parameter.IsValid);
            }
        }

        public override bool Equals(Parameter other)
        {
            // A null or non-Offset argument compares as unequal.
            var offset = other as Offset;

            if (offset == null)
                return false; // Should not ever happen

            bool result = true;

            foreach (var kvp in _parameters)
            {
                // Children are matched by key; both sides fill their dictionaries with the same
                // five keys, so each lookup finds a partner.
                result &= kvp.Value.Equals(offset.Parameters[kvp.Key]);
            }
            return result;
        }

        public override void Copy(Parameter other)
        {
            // Unlike Equals, a non-Offset argument here throws InvalidCastException.
            var offset = (Offset) other;

            // With the forwarders detached, change events raised by the children during the copy
            // do not reach this object's listeners.
            RemoveHandlers();
            _minusOne.Copy(offset.MinusOne);
            _minusH.Copy(offset.MinusH);
            _zero.Copy(offset.Zero);
            _plusH.Copy(offset.PlusH);
            _plusOne.Copy(offset.PlusOne);
            AddHandlers();

            //Don't forget: nothing was copied except parameters
            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Generic);
        }

        public override object Clone()
        {
            // Goes through the copy constructor, so the five children are cloned rather than
            // shared.
            return new Offset(this);
        }

        #region Functions


        /// <summary>
        /// Bring parameter within valid range
        /// </summary>
        public override void Clip()
        {
            foreach (var offset in _parameters.Values)
            {
                offset.Clip();
            }

            // Recomputed after clipping so the composite status and message reflect the children's
            // new values.
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), out _message);
        }

        /// <summary>
        /// Validate parameter, updates applciation status
        /// </summary>
        public override void Validate()
        {
            foreach (var offset in _parameters.Values)
            {
                offset.Validate();
            }

            // Same recomputation as in Clip, here after each child has been validated.
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), out _message);
        }

        #endregion

        #region Serialization

        public override SerializedFeatureItemData Serialize()
        {
            // Produces a container item named by ReadableName, with one child entry per offset
            // appended below.
            var serialized = new SerializedFeatureItemData(ReadableName, string.Empty, string.Empty, null);
            // Don't check for equality with default values.
            // Always serialize to detect possible changes in values and to 
            // overwrite node's values with stored values
            foreach (var offset in _parameters.Values)
            {
                    serialized.ItemValues.Add(offset.Serialize());
            }

            return serialized;
        }

        private void AddHandlers()
        {
            foreach (var offset in _parameters.Values)
            {
                // Each subscription is undone by RemoveHandlers; calling AddHandlers twice without
                // it would forward each change twice.
                offset.ParameterChanged += AsdParameterChanged;
            }
        }

        private void RemoveHandlers()
        {
            foreach (var offset in _parameters.Values)
            {
                offset.ParameterChanged -= AsdParameterChanged;
            }
        }

        private void AsdParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
            // Passes the child's changed-property name through unchanged, so listeners cannot tell
            // which offset changed.
            InvokeParameterChanged(eventArgs.PropertyThatChanged);
        }

        #endregion

        private void InitializeParametersDictionary()
        {
            _parameters.Add(CodedLightPwm.PwmOffsetMinusOne, _minusOne);
            _parameters.Add(CodedLightPwm.PwmOffsetMinusH, _minusH);
            _parameters.Add(CodedLightPwm.PwmOffsetZero, _zero);
            _parameters.Add(CodedLightPwm.PwmOffsetPlusH, _plusH);
            _parameters.Add(CodedLightPwm.PwmOffsetPlusOne, _plusOne);
        }
    }
}
