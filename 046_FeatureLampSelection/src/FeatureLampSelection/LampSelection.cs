/*
 * Models a lamp selection as a composite parameter: an integer Id and Version held in a keyed
 * child dictionary, plus a free-text Type. Validity, validation, clipping, equality and
 * serialization all loop over that dictionary, so Initialize must register the children before any
 * of them runs. Type sits outside the dictionary and is handled separately by equality, copying
 * and text output. Clone builds a new instance from cloned children, while Copy overwrites the
 * values of the existing children in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;

namespace FeatureLampSelection
{
    public class LampSelection : Parameter, IComparable
    {
        /// <summary>
        /// Keyed by "Id" and "Version"; the Equals overloads look up the other instance's children
        /// by these same keys.
        /// </summary>
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();
        private readonly Parameter<int> _id = new Parameter<int>("Id",Strings.IdName);
        private readonly Parameter<int> _version = new Parameter<int>("Version",Strings.VersionName);

        public LampSelection()
            : base(Strings.LampSelectionName, "")
        {
            // Registers the field-initialized Id and Version objects themselves, so the bounds set
            // below are also seen through the dictionary.
            Initialize();

            // Validate runs after each value is set so the child's status matches its new range;
            // the start value 0 lies at Min.
            _id.Max = ValueTables.ReadInt(43);
            _id.Min = 0;
            _id.Value = 0;
            _id.Validate();

            _version.Max = 46;
            _version.Min = 0;
            _version.Value = 0;
            _version.Validate();

            Type = string.Empty;
        }

        private LampSelection(LampSelection otherLampSelection)
            : base(otherLampSelection.Name, "")
        {
            // These clones replace the field initializers, and Initialize runs after them so the
            // dictionary registers the clones and the copy shares no child objects with the
            // source.
            _id = (Parameter<int>)otherLampSelection.Id.Clone();
            _version = (Parameter<int>)otherLampSelection.Version.Clone();
            Type = otherLampSelection.Type;
            Initialize();
        }

        public Parameter<int> Id
        {
            get { return _id; }
        }
        public string Type { get; set; }

        public Parameter<int> Version
        {
            get { return _version; }
        }

        #region Implementation of Dependent

        /// <summary>
        /// True only when every child is valid; Type takes no part in validity.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                var result = true;
                foreach (var p in _parameters.Values)
                    result &= p.IsValid;
                return result;
            }
        }

        #endregion

        internal Dictionary<string, Parameter> ChildParameters
        {
            get { return _parameters; }
        }

        #region Public methods

        /// <summary>
        /// Children are compared pairwise by key, and Type is checked only when all of them match;
        /// a null argument or one that is not a LampSelection gives false.
        /// </summary>
        public override bool Equals(Parameter other)
        {
            var item = other as LampSelection;

            if (item == null)
                return false;

            var result = true;

            foreach (var p in _parameters)
            {
                result &= p.Value.Equals(item.ChildParameters[p.Key]);
            }

            return result ?
                Type.Equals(item.Type)
                : false;
        }        
        public override string ToString()
        {
            var result = string.Empty;
            result += string.Format(Id.Name + @": " + Id.Value + Environment.NewLine);
            result += string.Format(@"Type: " + Type + Environment.NewLine);
            result += string.Format(Version.Name + @": " + Version.Value + Environment.NewLine);

            return result;
        }
        public override object Clone()
        {
            return new LampSelection(this);
        }

        /// <summary>
        /// Compares the other Id against this one, so a sort orders by descending Id, e.g. Ids 3
        /// and 7 sort as 7, 3. An argument that is not a LampSelection throws on the cast.
        /// </summary>
        public int CompareTo(object obj)
        {
            var item = (LampSelection)obj;
            return item.Id.Value.CompareTo(Id.Value);
        }

        public override bool Equals(object obj)
        {
            var item = obj as LampSelection;

            if (item == null)
                return false;

            var result = true;
            foreach (var p in _parameters)
            {
                result &= p.Value.Equals(item.ChildParameters[p.Key]);
            }

            return result ?
                 Type.Equals(item.Type)
                 : false;
        }

        /// <summary>
        /// A constant hash stays consistent with Equals, whose result depends on mutable values.
        /// </summary>
        public override int GetHashCode()
        {
            return 1;
        }

        /// <summary>
        /// Copies values into the existing children, so the dictionary keeps pointing at the same
        /// objects; the argument must be a LampSelection.
        /// </summary>
        public override void Copy(Parameter other)
        {
            var item = (LampSelection)other;

            _id.Copy(item.Id);
            _version.Copy(item.Version);
            Type = item.Type;
        }

        public override void Clip()
        {
            foreach (var p in _parameters.Values)
                p.Clip();

            // Status and message are recomputed from all children after each has been clipped.
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), out _message);
        }

        public override void Validate()
        {
            foreach (var p in _parameters.Values)
                p.Validate();

            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), out _message);
        }

        public override SerializedFeatureItemData Serialize()
        {
            // Only dictionary children are serialized, so Type is not written.
            var result = new SerializedFeatureItemData(ReadableName, "", "");
            foreach (var p in _parameters.Values)
                result.ItemValues.Add(p.Serialize());

            return result;
        }
        #endregion

        private void Initialize()
        {
            _parameters.Add("Id", _id);
            _parameters.Add("Version", _version);
        }
    }
}
