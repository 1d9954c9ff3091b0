/*
 * Holds the power box's four identity strings as named string parameters in a view model.
 * PowerBoxViewModelData builds the parameter dictionary in each constructor and exposes typed
 * properties that look up entries by key, while PowerBoxViewModel adds event subscription around
 * copying. Keys come from nameof on the properties, so each key equals its property name, such as
 * "SerialNumber".
 */
using System.Collections.Generic;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeaturePowerBox
{
    public sealed class PowerBoxViewModel : PowerBoxViewModelData
    {
        public PowerBoxViewModel(string featureId, string readableName, int featureVersion = 1,
            int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Subscription happens only after the base constructor has built and reset the
            // parameters.
            SubscribeEvents();
        }

        #region Public Methods
        public override void Copy(FeatureViewModel model)
        {
            // Events are dropped for the copy and restored afterwards; a change notification is
            // raised before copying, and the base Copy raises another once the values are in.
            UnsubscribeEvents();
            // ReSharper disable OptionalParameterHierarchyMismatch
            InvokeViewModelChanged();
            // ReSharper restore OptionalParameterHierarchyMismatch
            base.Copy(model);
            SubscribeEvents();
        }
        #endregion Public Methods
    }

    public class PowerBoxViewModelData : FeatureViewModel
    {
        #region Constructors
        public PowerBoxViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The dictionary has to exist before InitParameters runs, because that method reads
            // entries by key.
            InitializeParameterDictionary();
            InitParameters();
        }

        /// <summary>
        /// Used by Clone, it builds its own dictionary and then calls base.Copy, which runs
        /// FeatureViewModel's implementation rather than the override, so no change notification is
        /// raised and InitParameters is skipped.
        /// </summary>
        private PowerBoxViewModelData(PowerBoxViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            base.Copy(model);
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Each access looks up and casts the dictionary entry, so a property reflects whatever
        /// Parameter object Parameters holds at that moment.
        /// </summary>
        public Parameter<string> SerialNumber => (Parameter<string>)Parameters[ParameterKeys.SerialNumberKey];
        public Parameter<string> CommercialDesignation10Nc => (Parameter<string>)Parameters[ParameterKeys.CommercialDesignation10NcKey];
        public Parameter<string> CommercialDesignationLlc => (Parameter<string>)Parameters[ParameterKeys.CommercialDesignationLlcKey];
        public Parameter<string> SwVersion => (Parameter<string>)Parameters[ParameterKeys.SwVersionKey];
        #endregion Properties

        #region Public Methods
        public override object Clone()
        {
            return new PowerBoxViewModelData(this);
        }

        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            // ReSharper disable OptionalParameterHierarchyMismatch
            InvokeViewModelChanged();
            // ReSharper restore OptionalParameterHierarchyMismatch
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // Any model that is not a PowerBoxViewModelData compares unequal; otherwise the
            // comparison is left to EqualsWithParams with the given flags.
            if (!(other is PowerBoxViewModelData otherModel))
                return false;

            return EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        public sealed override void InitializeParameterDictionary()
        {
            // Replaces the whole dictionary with four fresh parameters built from their default
            // texts, discarding any earlier entries.
            Parameters = new Dictionary<string, Parameter>
            {
                {ParameterKeys.SerialNumberKey, new Parameter<string>(ParameterKeys.SerialNumberKey, Strings.SerialNumberDefault)},
                {ParameterKeys.CommercialDesignation10NcKey, new Parameter<string>(ParameterKeys.CommercialDesignation10NcKey, Strings.CommercialDesignation10NcDefault)},
                {ParameterKeys.CommercialDesignationLlcKey, new Parameter<string>(ParameterKeys.CommercialDesignationLlcKey, Strings.CommercialDesignationLlcDefault)},
                {ParameterKeys.SwVersionKey, new Parameter<string>(ParameterKeys.SwVersionKey, Strings.SwVersionDefault)}
            };
        }

        #endregion Public Methods

        #region Private Methods
        private void InitParameters()
        {
            // HasEnabled is set, and each of the four values is then overwritten with an empty
            // string.
            HasEnabled = true;
            ((Parameter<string>)Parameters[ParameterKeys.SwVersionKey]).Value = string.Empty;
            ((Parameter<string>)Parameters[ParameterKeys.SerialNumberKey]).Value = string.Empty;
            ((Parameter<string>)Parameters[ParameterKeys.CommercialDesignation10NcKey]).Value = string.Empty;
            ((Parameter<string>)Parameters[ParameterKeys.CommercialDesignationLlcKey]).Value = string.Empty;
        }

        private static class ParameterKeys
        {
            public static string SerialNumberKey => nameof(SerialNumber);
            public static string CommercialDesignation10NcKey => nameof(CommercialDesignation10Nc);
            public static string CommercialDesignationLlcKey => nameof(CommercialDesignationLlc);
            public static string SwVersionKey => nameof(SwVersion);
        }
        #endregion Private Methods
    }
}
