/*
 * Holds the feature's four byte-valued scene settings as named entries in the inherited parameter
 * dictionary, with typed accessors that cast them back to Parameter<byte>. The public constructor
 * builds the dictionary, then seeds each parameter's Min, Max and Value from the shared scene
 * table. Clone instead goes through a private constructor that builds the dictionary and copies
 * another model's values without seeding. Copy and the device comparison accept only this type.
 */
using System;
using System.Linq;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureLcu2071
{
    public class Lcu2071ViewModelData : FeatureViewModel
    {
        public Lcu2071ViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            InitializeParameterDictionary();

            LoadArraysToParameters();
        }

        /// <summary>
        /// Used only by Clone: skips the default seeding, and also skips the Copy override's type
        /// check and change notification by calling the base copy directly.
        /// </summary>
        private Lcu2071ViewModelData(Lcu2071ViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();

            base.Copy(model);
        }

        /// <summary>
        /// Each accessor looks up a key added in InitializeParameterDictionary and casts it, so a
        /// key renamed in only one of the two places breaks the lookup.
        /// </summary>
        public Parameter<byte> RedSceneSettings => (Parameter<byte>)Parameters[FeatureSet.Lcu2071.RedSceneSettings];
        public Parameter<byte> PurpleSceneSettings => (Parameter<byte>)Parameters[FeatureSet.Lcu2071.PurpleSceneSettings];
        public Parameter<byte> GreenSceneSettings => (Parameter<byte>)Parameters[FeatureSet.Lcu2071.GreenSceneSettings];
        public Parameter<byte> YellowSceneSettings => (Parameter<byte>)Parameters[FeatureSet.Lcu2071.YellowSceneSettings];

        public override object Clone()
        {
            return new Lcu2071ViewModelData(this);
        }

        /// <summary>
        /// A null argument or another view model type compares unequal; otherwise both flags pass
        /// straight to the base parameter comparison.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var model = other as Lcu2071ViewModelData;
            if (model == null)
            {
                return false;
            }

            return EqualsWithParams(model, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            var viewModel = model as Lcu2071ViewModelData;
            // The as cast also yields null for a null argument, so null and a foreign type both
            // throw before any value is copied.
            if (viewModel == null)
            {
                throw new ArgumentException("Unexpected view model type.");
            }
            else
            {
                base.Copy(model);
            }

            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Sealed because the constructors call it; it replaces the dictionary reference, so
        /// parameters fetched before the call are no longer in it.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            base.Parameters = new System.Collections.Generic.Dictionary<string, Parameter>
            {
                { FeatureSet.Lcu2071.RedSceneSettings, new Parameter<byte>(FeatureSet.Lcu2071.RedSceneSettings, Strings.RedSceneLabel) },
                { FeatureSet.Lcu2071.PurpleSceneSettings, new Parameter<byte>(FeatureSet.Lcu2071.PurpleSceneSettings, Strings.PurpleSceneLabel) },
                { FeatureSet.Lcu2071.GreenSceneSettings, new Parameter<byte>(FeatureSet.Lcu2071.GreenSceneSettings, Strings.GreenSceneLabel) },
                { FeatureSet.Lcu2071.YellowSceneSettings, new Parameter<byte>(FeatureSet.Lcu2071.YellowSceneSettings, Strings.YellowSceneLabel) }
            };
        }

        private void LoadArraysToParameters()
        {
            HasEnabled = false;

            // For the table below, Keys.Min gives 0x00 and Keys.Max gives 0x12 (18). Each
            // SceneSettings read rebuilds the table.
            RedSceneSettings.Min = Lcu2071ViewModelDefaults.SceneSettings.Keys.Min();
            RedSceneSettings.Max = Lcu2071ViewModelDefaults.SceneSettings.Keys.Max();
            // First takes the first key in enumeration order, which is not necessarily the
            // smallest key.
            RedSceneSettings.Value = Lcu2071ViewModelDefaults.SceneSettings.Keys.First();
            PurpleSceneSettings.Min = Lcu2071ViewModelDefaults.SceneSettings.Keys.Min();
            PurpleSceneSettings.Max = Lcu2071ViewModelDefaults.SceneSettings.Keys.Max();
            PurpleSceneSettings.Value = Lcu2071ViewModelDefaults.SceneSettings.Keys.First();
            GreenSceneSettings.Min = Lcu2071ViewModelDefaults.SceneSettings.Keys.Min();
            GreenSceneSettings.Max = Lcu2071ViewModelDefaults.SceneSettings.Keys.Max();
            GreenSceneSettings.Value = Lcu2071ViewModelDefaults.SceneSettings.Keys.First();
            YellowSceneSettings.Min = Lcu2071ViewModelDefaults.SceneSettings.Keys.Min();
            YellowSceneSettings.Max = Lcu2071ViewModelDefaults.SceneSettings.Keys.Max();
            YellowSceneSettings.Value = Lcu2071ViewModelDefaults.SceneSettings.Keys.First();
        }
    }

    public static class Lcu2071ViewModelDefaults
    {
        /// <summary>
        /// Expression-bodied, so every read returns a new sixteen-entry dictionary that callers can
        /// change without affecting anyone else; keys are not in numeric order, e.g. 0x08 follows
        /// 0x02 and 0x07 is last.
        /// </summary>
        public static System.Collections.Generic.Dictionary<byte, string> SceneSettings =>
            new System.Collections.Generic.Dictionary<byte, string>
            {
                {0x00, "Red: 00-15min, OFF"},
                {0x01, "Red: 00-15min, ON"},
                {0x02, "Red: 15-30min, OFF"},
                {0x08, "Red: 15-30min, ON"},
                {0x03, "Red: 30-45min, OFF"},
                {0x09, "Red: 30-45min, ON"},
                {0x0a, "Red: 45-60min, OFF"},
                {0x0b, "Red: 45-60min, ON"},
                {0x0c, "Red: 60+min, OFF"},
                {0x0d, "Red: 60+min, ON"},
                {0x0e, "Red: default, OFF"},
                {0x0f, "Red: default, ON"},
                {0x10, "Purple: 00 - 05min"},
                {0x11, "Purple: 05 - 10min"},
                {0x12, "Purple: 10 - 15min"},
                {0x07, "Disabled"},
            };
    }
}
