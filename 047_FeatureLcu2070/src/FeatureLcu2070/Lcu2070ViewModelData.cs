namespace FeatureLcu2070
{
    using System.Collections.Generic;
    using System.Linq;
    using Utility;

    /// <summary>
    /// View model that contains pertinent info for Lcu2070.
    /// </summary>
    public class Lcu2070ViewModelData : FeatureGenerics.ViewModel.FeatureViewModel
    {
        /// <summary>
        /// Initializes a new instance of the Lcu2070ViewModelData class.
        /// </summary>
        /// <param name="featureId">The identifier associated with the feature.</param>
        /// <param name="readableName">The name of the Feature that will be displayed to the user.</param>
        /// <param name="featureVersion">The version number of the Feature.</param>
        /// <param name="featureIdExtension">Identifier associated with the device that is using the feature.</param>
        public Lcu2070ViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The dictionary must exist before the defaults are set, because every group property
            // indexes into it.
            this.InitializeParameterDictionary();
            // Sets the range and starting value of each of the four groups.
            this.InitializeDefaultValues();

            // Validation and Correct functions.
            this.ValidateModelDelegate = new FeatureGenerics.Validator.ViewModelValidator.ValidateModel(Lcu2070ModelValidator.EnsureDefaultGroups);
            this.CorrectModelDelegate = new FeatureGenerics.Validator.ViewModelValidator.CorrectModel(Lcu2070ModelValidator.Validate);
        }

        /// <summary>
        /// Used only by Clone. It rebuilds its own parameter dictionary, so the clone does not
        /// share Parameter objects with the source, and then copies the values across.
        /// </summary>
        private Lcu2070ViewModelData(Lcu2070ViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            this.ValidateModelDelegate = new FeatureGenerics.Validator.ViewModelValidator.ValidateModel(Lcu2070ModelValidator.EnsureDefaultGroups);
            this.CorrectModelDelegate = new FeatureGenerics.Validator.ViewModelValidator.CorrectModel(Lcu2070ModelValidator.Validate);

            this.InitializeParameterDictionary();
            // Calls base.Copy directly, so the Lcu2070 type check and the change event in this
            // class's Copy are skipped while cloning.
            base.Copy(model);
        }

        /// <summary>
        /// Gets the red group settings parameter for the Feature.
        /// </summary>
        public FeatureGenerics.ViewModel.Parameter<byte> RedGroupSettings => (FeatureGenerics.ViewModel.Parameter<byte>)this.Parameters[FeatureSet.Lcu2070.RedGroupSettings];

        /// <summary>
        /// Gets the purple group settings parameter for the Feature.
        /// </summary>
        public FeatureGenerics.ViewModel.Parameter<byte> PurpleGroupSettings => (FeatureGenerics.ViewModel.Parameter<byte>)this.Parameters[FeatureSet.Lcu2070.PurpleGroupSettings];

        /// <summary>
        /// Gets the green group settings parameter for the Feature.
        /// </summary>
        public FeatureGenerics.ViewModel.Parameter<byte> GreenGroupSettings => (FeatureGenerics.ViewModel.Parameter<byte>)this.Parameters[FeatureSet.Lcu2070.GreenGroupSettings];

        /// <summary>
        /// Gets the yellow group settings parameter for the Feature.
        /// </summary>
        public FeatureGenerics.ViewModel.Parameter<byte> YellowGroupSettings => (FeatureGenerics.ViewModel.Parameter<byte>)this.Parameters[FeatureSet.Lcu2070.YellowGroupSettings];

        /// <summary>
        /// Clones the model.
        /// </summary>
        /// <returns>A copy of the calling model.</returns>
        public override object Clone()
        {
            return new Lcu2070ViewModelData(this);
        }

        /// <summary>
        /// Checks if the data in models are the same.
        /// </summary>
        /// <param name="other">The view model to be compared with.</param>
        /// <param name="compareEnable">If data being compared is<see cref="FeatureGenerics.ViewModel.Parameter.EnableConfigurable"/>.</param>
        /// <param name="compareConfiguration">If data being compared is <see cref="FeatureGenerics.ViewModel.Parameter.Value"/> parameters.</param>
        /// <returns>Indicates if all the data is same or not.</returns>
        public override bool EqualsViewModelFromDevice(FeatureGenerics.ViewModel.FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // A model of any other type is never equal. This returns false rather than throwing,
            // unlike Copy.
            Lcu2070ViewModelData otherModel = other as Lcu2070ViewModelData;

            if (otherModel == null)
            {
                return false;
            }

            // The flags decide whether enable state, values, or both take part in the comparison.
            return this.EqualsWithParams(otherModel, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Copies the data in the <paramref name="model"/> to this model.
        /// </summary>
        /// <param name="model">View model whose values are to be copied.</param>
        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            // Copying from a model of another type throws instead of partly copying.
            Lcu2070ViewModelData lcu2070Model = model as Lcu2070ViewModelData;

            if (lcu2070Model == null)
            {
                throw new System.ArgumentException(Strings.InvalidMappingMessage);
            }

            base.Copy(model);
            // The change is raised once after all values are copied. The argument is false here,
            // as in the derived class.
            this.InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Initializes the parameter dictionary of the model by setting keys and defining the <see cref="FeatureGenerics.ViewModel.Parameter"/> properties.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // Each call replaces the whole dictionary, so any Parameter reference held earlier is
            // no longer the model's.
            this.Parameters = new Dictionary<string, FeatureGenerics.ViewModel.Parameter>()
            {
                { FeatureSet.Lcu2070.RedGroupSettings, new FeatureGenerics.ViewModel.Parameter<byte>(FeatureSet.Lcu2070.RedGroupSettings, Strings.RedGroupLabel) },
                { FeatureSet.Lcu2070.PurpleGroupSettings, new FeatureGenerics.ViewModel.Parameter<byte>(FeatureSet.Lcu2070.PurpleGroupSettings, Strings.PurpleGroupLabel) },
                { FeatureSet.Lcu2070.GreenGroupSettings, new FeatureGenerics.ViewModel.Parameter<byte>(FeatureSet.Lcu2070.GreenGroupSettings, Strings.GreenGroupLabel) },
                { FeatureSet.Lcu2070.YellowGroupSettings, new FeatureGenerics.ViewModel.Parameter<byte>(FeatureSet.Lcu2070.YellowGroupSettings, Strings.YellowGroupLabel) },
            };
        }

        /// <summary>
        /// Sets the limits and default values of the group parameters.
        /// </summary>
        private void InitializeDefaultValues()
        {
            // This feature has no enable switch, only the four group values.
            this.HasEnabled = false;

            // The range runs from the smallest to the largest option code, 0x00 to 0x08.
            this.RedGroupSettings.Min = Lcu2070ViewModelDefaults.GroupSettings.Keys.Min();
            this.RedGroupSettings.Max = Lcu2070ViewModelDefaults.GroupSettings.Keys.Max();
            // The starting value is the first listed option, 0x00.
            this.RedGroupSettings.Value = Lcu2070ViewModelDefaults.GroupSettings.First().Key;

            this.PurpleGroupSettings.Min = Lcu2070ViewModelDefaults.GroupSettings.Keys.Min();
            this.PurpleGroupSettings.Max = Lcu2070ViewModelDefaults.GroupSettings.Keys.Max();
            this.PurpleGroupSettings.Value = Lcu2070ViewModelDefaults.GroupSettings.First().Key;

            this.GreenGroupSettings.Min = Lcu2070ViewModelDefaults.GroupSettings.Keys.Min();
            this.GreenGroupSettings.Max = Lcu2070ViewModelDefaults.GroupSettings.Keys.Max();
            this.GreenGroupSettings.Value = Lcu2070ViewModelDefaults.GroupSettings.First().Key;

            this.YellowGroupSettings.Min = Lcu2070ViewModelDefaults.GroupSettings.Keys.Min();
            this.YellowGroupSettings.Max = Lcu2070ViewModelDefaults.GroupSettings.Keys.Max();
            this.YellowGroupSettings.Value = Lcu2070ViewModelDefaults.GroupSettings.First().Key;
        }
    }
}
