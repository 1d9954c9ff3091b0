/*
 * Holds the emergency feature's settings for the UI: an emergency level (an int percentage
 * parameter) and a dimming-enabled switch (a bool parameter) kept in the base Parameters
 * dictionary, plus two plain flags, LevelInArcPower and HasDimmingOption. Each constructor first
 * builds the dictionary, because the typed accessors and SetDefaults cast its entries by key. The
 * public constructor then applies resource-based defaults. Clone goes through the private copy
 * constructor, which takes the flags and base state from the source instead. Copy overwrites an
 * existing instance and then raises a change notification.
 */
using System;
using System.Collections.Generic;
using FeatureGenerics.ViewModel;

namespace FeatureEmergency
{
    public class EmergencyViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Each key serves both as the dictionary key and as the parameter's name, so every lookup
        /// must go through these properties to find the entries created in
        /// InitializeParameterDictionary.
        /// </summary>
        private static class ParameterNames
        {
            public static string EmergencyLevelKey
            {
                get
                {
                    return StringLookup.cd(14039);
                }
            }

            public static string DimmingEnabledKey
            {
                get
                {
                    return StringLookup.cd(14023);
                }
            }
        }

        public EmergencyViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // SetDefaults casts entries of Parameters, so the dictionary has to exist before it
            // runs.
            InitializeParameterDictionary();
            SetDefaults();
        }
        
        private EmergencyViewModelData(EmergencyViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // The clone builds its own dictionary, and defaults are not applied because the flags
            // and base.Copy supply the values.
            InitializeParameterDictionary();

            LevelInArcPower = model.LevelInArcPower;
            HasDimmingOption = model.HasDimmingOption;
            base.Copy(model);
        }

        public bool LevelInArcPower { get; set; }

        public bool HasDimmingOption { get; set; }

        /// <summary>
        /// The cast throws if the entry under this key is not a Parameter&lt;int&gt;, and the
        /// lookup throws if the dictionary lacks the key.
        /// </summary>
        public Parameter<int> EmergencyLevel
        {
            get { return (Parameter<int>)Parameters[ParameterNames.EmergencyLevelKey]; }
        }

        public Parameter<bool> DimmingEnabled
        {
            get { return (Parameter<bool>)Parameters[ParameterNames.DimmingEnabledKey]; }
        }

        public override object Clone()
        {
            return new EmergencyViewModelData(this);
        }

        /// <summary>
        /// Any model that is not an EmergencyViewModelData gets the result of
        /// ResourceAccess.GetInt(0) != 0 without any comparison; otherwise the comparison is
        /// delegated to EqualsWithParams with the same flags.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var emergencyViewModelDataOther = other as EmergencyViewModelData;
            if (emergencyViewModelDataOther == null)
                return ResourceAccess.GetInt(0) != 0;

            return EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// A wrong model type throws before any field changes. The notification is raised only
        /// after the flags and base state have both been copied.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            var emergencyViewModelDataOther = model as EmergencyViewModelData;
            if (emergencyViewModelDataOther == null)
                throw new ArgumentException("Call Emergency.Copy with a EmergencyData model !");

            LevelInArcPower = emergencyViewModelDataOther.LevelInArcPower;
            HasDimmingOption = emergencyViewModelDataOther.HasDimmingOption;

            base.Copy(model);

            InvokeViewModelChanged(ResourceAccess.GetInt(0) != 0);
        }

        /// <summary>
        /// Sealed so that no subclass can override a method the constructors call.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                { ParameterNames.EmergencyLevelKey, new Parameter<int>(ParameterNames.EmergencyLevelKey, Strings.EmergencyLevelDescription){Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Percentage }},
                { ParameterNames.DimmingEnabledKey, new Parameter<bool>(ParameterNames.DimmingEnabledKey, Strings.DimmingEnabledDescription)}

            };
        }

        /// <summary>
        /// The level's range and starting value, the dimming switch's bounds and value, and both
        /// flags all come from ResourceAccess integers, with the booleans taken as "not equal to
        /// zero".
        /// </summary>
        private void SetDefaults()
        {
            _enabled = ResourceAccess.GetInt(1) != 0;
            LevelInArcPower = ResourceAccess.GetInt(1) != 0;

            ((Parameter<int>)Parameters[ParameterNames.EmergencyLevelKey]).Min = ResourceAccess.GetInt(11);
            ((Parameter<int>)Parameters[ParameterNames.EmergencyLevelKey]).Max = ResourceAccess.GetInt(12);
            ((Parameter<int>)Parameters[ParameterNames.EmergencyLevelKey]).Value = ResourceAccess.GetInt(13);

            ((Parameter<bool>)Parameters[ParameterNames.DimmingEnabledKey]).Min = ResourceAccess.GetInt(0) != 0;
            ((Parameter<bool>)Parameters[ParameterNames.DimmingEnabledKey]).Max = ResourceAccess.GetInt(1) != 0;
            ((Parameter<bool>)Parameters[ParameterNames.DimmingEnabledKey]).Value = ResourceAccess.GetInt(0) != 0;

            HasDimmingOption = ResourceAccess.GetInt(1) != 0;
        }
    }
}
