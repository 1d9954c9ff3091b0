using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;
using FeaturesHandler.ViewModelDefaults;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;

namespace FeaturesHandler.ViewModel
{
    /// <summary>
    /// Defines the group data of the <see cref="ActiLumeWiredSceneViewModelData"/>
    /// </summary>
    public class ActiLumeWiredSceneGroupData : Parameter
    {
        #region variables

        /// <summary>
        /// The parameters.
        /// </summary>
        private readonly Dictionary<string, Parameter> _parameters = new Dictionary<string, Parameter>();

        /// <summary>
        /// The dim level.
        /// </summary>
        private readonly Parameter<int> _dimLevel = new Parameter<int>(
                ActiLumeWiredSceneViewModelDefaults.DimLevelName,
                StringsViewModel.ActiLumeWiredSceneViewModel_DimLevelDescription)
            { Unit = StringsViewModel.ActiLumeWiredSceneViewModel_DimLevelUnit };

        /// <summary>
        /// The dim behavior.
        /// </summary>
        private readonly Parameter<int> _dimBehavior = new Parameter<int>(
            ActiLumeWiredSceneViewModelDefaults.DimBehaviorName,
            StringsViewModel.ActiLumeWiredSceneViewModel_DimBehaviorDescription);

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiLumeWiredSceneGroupData"/> class.
        /// </summary>
        public ActiLumeWiredSceneGroupData()
            : base(ActiLumeWiredSceneViewModelDefaults.SceneGroupName)
        {
            Dictionary<int, string> dimBehaviors;
            // The parameters have to be in the dictionary before RegisterParameterChanged runs,
            // because registration walks the dictionary's values.
            InitializeParameters();

            dimBehaviors = ActiLumeWiredSceneViewModelDefaults.DimBehaviors;

            // The allowed behaviour range runs from the smallest to the largest DimBehaviors key.
            // A value that falls between keys but is not itself a key still passes this range.
            _dimBehavior.Min = dimBehaviors.Keys.Min();
            _dimBehavior.Max = dimBehaviors.Keys.Max();

            _dimLevel.Min = ActiLumeWiredSceneViewModelDefaults.MinDimLevel;
            _dimLevel.Max = ActiLumeWiredSceneViewModelDefaults.MaxDimLevel;

            RegisterParameterChanged();
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="data">The data.</param>
        private ActiLumeWiredSceneGroupData(ActiLumeWiredSceneGroupData data)
            : base(data.Name)
        {
            // The clones replace the field initialisers here. Only the copied objects are
            // registered, so events from the source never reach this group.
            _dimBehavior = (Parameter<int>)data.DimBehavior.Clone();
            _dimLevel = (Parameter<int>)data.DimLevel.Clone();

            InitializeParameters();
            RegisterParameterChanged();
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the dim behavior.
        ///
        /// The current dim behavior.
        /// </summary>
        public Parameter<int> DimBehavior
        {
            get { return _dimBehavior; }
        }

        /// <summary>
        /// Gets the dim level.
        ///
        /// The current dim level.
        /// </summary>
        public Parameter<int> DimLevel
        {
            get { return _dimLevel; }
        }

        /// <summary>
        /// Gets a value indicating the overall result of the validation of all parameters
        /// </summary>
        public override bool IsValid
        {
            get
            {
                bool result = true;
                foreach (Parameter parameter in _parameters.Values)
                {
                    // Every child is evaluated without stopping early, and the result is true only
                    // when all children are valid.
                    result &= parameter.IsValid;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the internal parameters
        /// </summary>
        internal Dictionary<string, Parameter> ChildParameters
        {
            get { return _parameters; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Copies the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        public override void Copy(Parameter other)
        {
            ActiLumeWiredSceneGroupData otherData = (ActiLumeWiredSceneGroupData)other;

            // Events are detached while both values are copied, so listeners get one Value change
            // at the end rather than one for each child.
            DeregisterParameterChanged();

            _dimBehavior.Copy(otherData.DimBehavior);
            _dimLevel.Copy(otherData.DimLevel);

            RegisterParameterChanged();

            InvokeParameterChanged(ParameterChangedEventArgs.PropertyName.Value);
        }

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        /// true if the parameter is equal to <paramref name="other" />, false if not.
        /// </returns>
        public override bool Equals(Parameter other)
        {
            ActiLumeWiredSceneGroupData otherData = other as ActiLumeWiredSceneGroupData;
            if (otherData == null)
            {
                return false;
            }

            bool result = true;
            foreach (KeyValuePair<string, Parameter> pair in _parameters)
            {
                // The indexer throws if the other group lacks a key. Both groups come from
                // InitializeParameters, so their keys match.
                result &= pair.Value.Equals(otherData.ChildParameters[pair.Key]);
            }

            return result;
        }

        /// <summary>
        /// Converts the Parameter to a string.
        /// </summary>
        /// <returns>The string value of this Parameter.</returns>
        public override string ToString()
        {
            string result = string.Empty;
            result = result + string.Format(StringsViewModel.General_ParameterStringFormat, DimBehavior.Name, DimBehavior.Value) + Environment.NewLine;
            result = result + string.Format(StringsViewModel.General_ParameterStringFormat, DimLevel.Name, DimLevel.Value) + Environment.NewLine;

            return result;
        }

        public override object Clone()
        {
            return new ActiLumeWiredSceneGroupData(this);
        }

        /// <summary>
        /// Clips this instance.
        /// </summary>
        public override void Clip()
        {
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.Clip();
            }

            // The combined status is recomputed after clipping, because clipping can change
            // whether each child is valid.
            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        public override void Validate()
        {
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.Validate();
            }

            _status = ViewModelUtility.GetCombinedStatus(_parameters.Values.ToList(), ref _message);
        }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns></returns>
        public override SerializedFeatureItemData Serialize()
        {
            // The item has empty secondary texts and no extra data. Child values are added in the
            // dictionary's enumeration order.
            SerializedFeatureItemData serializedFeatureData = new SerializedFeatureItemData(ReadableName, string.Empty, string.Empty, null);

            foreach (Parameter parameter in _parameters.Values)
            {
                serializedFeatureData.ItemValues.Add(parameter.Serialize());
            }

            return serializedFeatureData;
        }

        /// <summary>
        /// Initializes the parameters.
        /// </summary>
        private void InitializeParameters()
        {
            // Dictionary.Add throws on a duplicate key, so this must run once per instance: from
            // either constructor, never from both.
            _parameters.Add(ActiLumeWiredSceneViewModelDefaults.DimBehaviorName, _dimBehavior);
            _parameters.Add(ActiLumeWiredSceneViewModelDefaults.DimLevelName, _dimLevel);
        }

        private void ParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
            // Child changes are passed upward with the same property name, so listeners on the
            // group see changes in dim level and dim behaviour.
            InvokeParameterChanged(eventArgs.PropertyThatChanged);
        }

        private void RegisterParameterChanged()
        {
            foreach (Parameter parameter in _parameters.Values)
            {
                parameter.ParameterChanged += ParameterChanged;
            }
        }

        private void DeregisterParameterChanged()
        {
            foreach (Parameter parameter in _parameters.Values)
            {
                // Removing a handler that was never attached has no effect, so calling this twice
                // does no harm.
                parameter.ParameterChanged -= ParameterChanged;
            }
        }
        #endregion
    }
}
