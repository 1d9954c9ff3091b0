using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;
using Utility.Types;
using System;

namespace FeatureLumenSelection
{
    /// <summary>
    /// Lumen Selection view model.
    /// </summary>
    public class LumenSelectionViewModelData : FeatureViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LumenSelectionViewModelData"/> class.
        /// </summary>
        /// <param name="featureId">Feature Id.</param>
        /// <param name="readableName">Readable name of feature.</param>
        /// <param name="featureVersion">Feature version of this viewModel.</param>
        /// <param name="featureIdExtension">Feature Id extension.</param>
        public LumenSelectionViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // HasEnabled is false: this feature has no separate on/off switch in the view model.
            HasEnabled = false;

            // NormalizeLumenLevel corrects the model and ValidateLumenLevelStep checks it; both
            // must be set before parameters exist so validation is wired from the start.
            CorrectModelDelegate = new ViewModelValidator.CorrectModel(LumenSelectionModelValidator.NormalizeLumenLevel);
            ValidateModelDelegate = new ViewModelValidator.ValidateModel(LumenSelectionModelValidator.ValidateLumenLevelStep);
            InitializeParameterDictionary();
            // Defaults are applied only for new models; the copy constructor takes values from the
            // source instead.
            SetDefaultParameterValues();

            InitialLoad = false;
            InitialRead = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LumenSelectionViewModelData"/> class.
        /// </summary>
        /// <param name="model">The LumenSelectionViewModelData.</param>
        private LumenSelectionViewModelData(LumenSelectionViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // StepSize is copied here explicitly because the overridden Copy transfers only
            // InitialLoad, InitialRead and the base parameters.
            StepSize = model.StepSize;
            InitialLoad = model.InitialLoad;
            InitialRead = model.InitialRead;

            CorrectModelDelegate = new ViewModelValidator.CorrectModel(LumenSelectionModelValidator.NormalizeLumenLevel);
            ValidateModelDelegate = new ViewModelValidator.ValidateModel(LumenSelectionModelValidator.ValidateLumenLevelStep);
            // A fresh parameter dictionary is built so the clone does not share Parameter
            // instances with the source before base.Copy fills them.
            InitializeParameterDictionary();

            base.Copy(model);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Initial load of feature.
        /// </summary>
        public bool InitialLoad { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether initial read has occurred.
        /// </summary>
        public bool InitialRead { get; set; }

        /// <summary>
        /// Value access for the stepsize based upon the luminaire output ratio.
        /// </summary>
        public int StepSize { get; set; }

        #region Parameter accessors

        /// <summary>
        /// Lumen level setting value access.
        /// </summary>
        public Parameter<int> LumenLevel
        {
            get { return (Parameter<int>)Parameters[ParameterKeys.LumenLevelKey]; }
        }

        /// <summary>
        /// Luminaire output ratio setting value access.
        /// </summary>
        public Parameter<int> LuminaireOutputRatio
        {
            get { return (Parameter<int>)Parameters[ParameterKeys.LuminaireOutputRatioKey]; }
        }

        /// <summary>
        /// Lumen correction enabled setting value access.
        /// </summary>
        public Parameter<bool> LumenCorrectionEnabled
        {
            get { return (Parameter<bool>)Parameters[ParameterKeys.LumenCorrectionEnabledKey]; }
        }

        #endregion

        #region GUI relevant properties

        /// <summary>
        /// Gets a value indicating the stepsize in gui.
        /// </summary>
        public int GuiStepSize
        {
            get
            {
                // calculating the stepsize and compensate it by the luminaire output ratio
                return (StepSize == 0 || LuminaireOutputRatio.Value == 0)
                    ? 1
                    : (int)Math.Ceiling((StepSize * LuminaireOutputRatio.Value) / 100.0);
            }
        }

        /// <summary>
        /// Gets a value indicating the lowest lumen level the luminaire can be set to in gui.
        /// </summary>
        public int GuiMinimumLumenLevel
        {
            get
            {
                // Limits are scaled by the ratio as a percentage and rounded. Example: min 200 at
                // 75 % gives 150.
                return (int)Math.Round(LumenLevel.Min * LuminaireOutputRatio.Value / 100.0);
            }
        }

        /// <summary>
        /// Gets a value indicating the highest lumen level the luminaire can be set to in gui.
        /// </summary>
        public int GuiMaximumLumenLevel
        {
            get
            {
                return (int)Math.Round(LumenLevel.Max * LuminaireOutputRatio.Value / 100.0);
            }
        }

        /// <summary>
        /// Gets a value indicating the lumen level in gui.
        /// </summary>
        public int GuiLumenLevel
        {
            get
            {
                // calculate the gui lumen level
                int guiLumenLevel = (int)Math.Round(LumenLevel.Value * LuminaireOutputRatio.Value / 100.0);

                // calculate lumen level for upper and lower bounds
                int lowerBound = ((guiLumenLevel - GuiMinimumLumenLevel) / GuiStepSize * GuiStepSize) + GuiMinimumLumenLevel;
                // Integer division truncates toward zero, so lowerBound is the grid point at or
                // below the level (for levels at or above the minimum) and upperBound is the next
                // one.
                int upperBound = ((guiLumenLevel - GuiMinimumLumenLevel) / GuiStepSize * GuiStepSize) + GuiStepSize + GuiMinimumLumenLevel;

                // perform boundary checks
                if (upperBound > GuiMaximumLumenLevel)
                {
                    // Only the upper bound is clamped; the lower bound is never checked against
                    // the minimum.
                    upperBound = GuiMaximumLumenLevel;
                }

                // determine which bound is closer to set value.
                if (guiLumenLevel - lowerBound >= upperBound - guiLumenLevel)
                {
                    return upperBound;
                }

                return lowerBound;
            }
        }

        #endregion GUI relevant properties

        #endregion Properties

        #region Methods

        /// <summary>
        /// Clone view model.
        /// </summary>
        /// <returns>Clone object.</returns>
        public override object Clone()
        {
            // Cloning goes through the private copy constructor so StepSize is carried over as
            // well.
            return new LumenSelectionViewModelData(this);
        }

        /// <summary>
        /// Compare the model to set to / read from device.
        /// </summary>
        /// <param name="other">The other model to compare.</param>
        /// <param name="compareEnable">Paramater indicating if the enabled/disable property should be taken into account.</param>
        /// <param name="compareConfiguration">Paramater indicating if the configuration parameters should be taken into account.</param>
        /// <returns>Boolean indicating if the feature model is equal.</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var obj = other as LumenSelectionViewModelData;
            if (obj == null)
            {
                return false;
            }

            // The type check above only guards the cast; equality itself is decided by the base
            // parameter comparison.
            return base.EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Copy ViewModel.
        /// </summary>
        /// <param name="model">ViewModel object.</param>
        public override void Copy(FeatureViewModel model)
        {
            var source = model as LumenSelectionViewModelData;
            if (source == null)
            {
                throw new System.ArgumentException(ResourceStrings.GetString(30259));
            }

            this.InitialLoad = source.InitialLoad;
            this.InitialRead = source.InitialRead;
            // InitialLoad and InitialRead are set before base.Copy so they are already current
            // when the change notification fires below.
            base.Copy(model);
            this.InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Initialize Parameters dictionary.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // Keys come from resource strings, so the accessors and SetDefaultParameterValues must
            // use the same ParameterKeys members to find these entries.
            var parameters = new System.Collections.Generic.Dictionary<string, Parameter>
            {
                { ParameterKeys.LumenLevelKey, new Parameter<int>(ParameterKeys.LumenLevelKey, Strings.WarningText) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Lumens } },
                { ParameterKeys.LuminaireOutputRatioKey, new Parameter<int>(ParameterKeys.LuminaireOutputRatioKey, Strings.HelpText) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Percentage } },
                { ParameterKeys.LumenCorrectionEnabledKey, new Parameter<bool>(ParameterKeys.LumenCorrectionEnabledKey, Strings.SecondaryText) },
            };

            // The whole dictionary is replaced, discarding any earlier parameters and their
            // values.
            Parameters = parameters;
        }
        #endregion Methods

        #region Private methods

        /// <summary>
        /// Sets default values for parameters.
        /// </summary>
        private void SetDefaultParameterValues()
        {
            ((Parameter<int>)Parameters[ParameterKeys.LumenLevelKey]).Min = ConstantProvider.GetInt(9);
            ((Parameter<int>)Parameters[ParameterKeys.LumenLevelKey]).Max = ConstantProvider.GetInt(10);
            ((Parameter<int>)Parameters[ParameterKeys.LumenLevelKey]).Value = ConstantProvider.GetInt(9);
            ((Parameter<int>)Parameters[ParameterKeys.LuminaireOutputRatioKey]).Max = ConstantProvider.GetInt(2);
            ((Parameter<int>)Parameters[ParameterKeys.LuminaireOutputRatioKey]).Min = 1;
            ((Parameter<int>)Parameters[ParameterKeys.LuminaireOutputRatioKey]).Value = ConstantProvider.GetInt(2);
            ((Parameter<bool>)Parameters[ParameterKeys.LumenCorrectionEnabledKey]).Value = false;
        }

        #endregion Private methods

        /// <summary>
        /// Keys are looked up on each access rather than cached.
        /// </summary>
        private static class ParameterKeys
        {
            /// <summary>
            /// Gets the parameterName of Lumen level.
            /// </summary>
            internal static string LumenLevelKey
            {
                get { return ResourceStrings.GetString(30301); }
            }

            /// <summary>
            /// Gets the parameterName of Luminaire output ratio.
            /// </summary>
            internal static string LuminaireOutputRatioKey
            {
                get { return ResourceStrings.GetString(30280); }
            }

            /// <summary>
            /// Gets the parameterName of LumenCorrectionEnabled.
            /// </summary>
            internal static string LumenCorrectionEnabledKey
            {
                get { return ResourceStrings.GetString(30719); }
            }
        }
    }
}
