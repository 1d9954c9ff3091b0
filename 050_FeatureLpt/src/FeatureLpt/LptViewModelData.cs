using System;
using System.Collections.Generic;
using System.Linq;

namespace FeatureLpt
{
    /// <summary>
    /// This class encapsulates all data sets of this feature (i.e. all parameter with their attributes and some data helper objects as well as methods to initialize or handle these parameters)
    /// It is used to store:
    ///     - the current settings (the data from the device)
    ///     - the edit settings (the data loaded from the project tree or filled with the UI)
    ///     - all settings read from the device independent of the current LPT/NB configuration
    /// </summary>
    /// <seealso cref="FeatureGenerics.ViewModel.FeatureViewModel" />
    public class LptViewModelData : FeatureGenerics.ViewModel.FeatureViewModel
    {
        #region Non parameter properties
        /// <summary>
        /// Gets or sets the available test ids.
        /// The lpt test ids which are available in all current lpt/nb configurations
        /// </summary>
        public List<Byte> AvailableTestId { get; set; } = new List<byte>();
        #endregion

        /// <summary>
        /// These names serve both as dictionary keys and as parameter names, so renaming one
        /// changes both lookups.
        /// </summary>
        private static class ParameterKeys
        {
            public static string ExecutionStateKey
            {
                get { return "ExecutionState"; }
            }

            public static string TestIdKey
            {
                get { return "TestId"; }
            }

            public static string TestResultKey
            {
                get { return "TestResult"; }
            }
        }

        public LptViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The dictionary must exist before the delegates and defaults, because
            // InitializeDefaults indexes Parameters and would throw KeyNotFoundException on an
            // empty dictionary.
            InitializeParameterDictionary();
            ValidateModelDelegate = LptModelChecks.VerifyViewModel;
            CorrectModelDelegate = LptModelChecks.PrepareViewModel;
            InitializeDefaults();
        }

        /// <summary>
        /// Copy constructor for Clone. It skips InitializeDefaults because base.Copy overwrites the
        /// values from the source model.
        /// </summary>
        private LptViewModelData(LptViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            ValidateModelDelegate = LptModelChecks.VerifyViewModel;
            CorrectModelDelegate = LptModelChecks.PrepareViewModel;
            // This is a reference assignment, so the clone and the source share one list and
            // changes to it show in both.
            AvailableTestId = model.AvailableTestId;
            base.Copy(model);
        }

        #region Parameters
        public FeatureGenerics.ViewModel.Parameter<Byte> ExecutionState
        {
            // The cast relies on InitializeParameterDictionary having stored a Parameter<Byte>
            // under this key. Any other type throws InvalidCastException.
            get { return (FeatureGenerics.ViewModel.Parameter<Byte>)Parameters[ParameterKeys.ExecutionStateKey]; }
        }

        public FeatureGenerics.ViewModel.Parameter<Byte> TestId
        {
            get { return (FeatureGenerics.ViewModel.Parameter<Byte>)Parameters[ParameterKeys.TestIdKey]; }
        }

        public FeatureGenerics.ViewModel.Parameter<Byte> TestResult
        {
            get { return (FeatureGenerics.ViewModel.Parameter<Byte>)Parameters[ParameterKeys.TestResultKey]; }
        }

        public override object Clone()
        {
            return new LptViewModelData(this);
        }

        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            // Only another LptViewModelData is accepted. Null or any other model type throws
            // instead of copying partially.
            LptViewModelData LptViewModelData = model as LptViewModelData;
            if (LptViewModelData == null)
            {
                throw new ArgumentException(Strings.ErrorInvalidModel);
            }

            // The list instance is shared with the source model, not duplicated.
            AvailableTestId = LptViewModelData.AvailableTestId;

            base.Copy(model);
            // Listeners are notified only after both the list and the parameters hold the new
            // values.
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Basic method which is used to compare the current values of the viewmodels
        /// </summary>
        /// <param name="other">the model to compare this instance</param>
        /// <param name="compareEnable">if true, comparison takes enable state into account</param>
        /// <param name="compareConfiguration">if true, comparison takes configuration data into account</param>
        /// <returns>true, if both instances are having the same current value for the given parameter</returns>
        public override bool EqualsViewModelFromDevice(FeatureGenerics.ViewModel.FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            LptViewModelData otherViewModel = other as LptViewModelData;
            // Null or a different model type never counts as equal, so it reads as a difference
            // from the device.
            if (otherViewModel == null)
            {
                return false;
            }

            return EqualsWithParams(otherViewModel, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// This is sealed because the constructors call it. Each call replaces the dictionary,
        /// which drops earlier values, ranges and defaults.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, FeatureGenerics.ViewModel.Parameter>
            {
                {ParameterKeys.ExecutionStateKey, new FeatureGenerics.ViewModel.Parameter<Byte>(ParameterKeys.ExecutionStateKey, "")},
                {ParameterKeys.TestIdKey, new FeatureGenerics.ViewModel.Parameter<Byte>(ParameterKeys.TestIdKey, "")},
                {ParameterKeys.TestResultKey, new FeatureGenerics.ViewModel.Parameter<Byte>(ParameterKeys.TestResultKey, "")}
            };
        }

        /// <summary>
        /// Initializes the default values.
        /// </summary>
        private void InitializeDefaults()
        {
            //Set the default, min- and max-values
            ((FeatureGenerics.ViewModel.Parameter<Byte>)Parameters[ParameterKeys.ExecutionStateKey]).Min = (byte)LptViewModelDefaults.ExecutionStateDefaults.Keys.Min();
            ((FeatureGenerics.ViewModel.Parameter<Byte>)Parameters[ParameterKeys.ExecutionStateKey]).Max = (byte)LptViewModelDefaults.ExecutionStateDefaults.Keys.Max();
            ((FeatureGenerics.ViewModel.Parameter<Byte>)Parameters[ParameterKeys.ExecutionStateKey]).Value = (byte)LptViewModelDefaults.ExecutionStateDefaults.Keys.Min();

            ((FeatureGenerics.ViewModel.Parameter<Byte>)Parameters[ParameterKeys.TestIdKey]).Min = 0x00;
            ((FeatureGenerics.ViewModel.Parameter<Byte>)Parameters[ParameterKeys.TestIdKey]).Max = 0x0F;
            ((FeatureGenerics.ViewModel.Parameter<Byte>)Parameters[ParameterKeys.TestIdKey]).Value = 0x00;

            ((FeatureGenerics.ViewModel.Parameter<Byte>)Parameters[ParameterKeys.TestResultKey]).Min = (byte)LptViewModelDefaults.TestResultDefaults.Keys.Min();
            ((FeatureGenerics.ViewModel.Parameter<Byte>)Parameters[ParameterKeys.TestResultKey]).Max = (byte)LptViewModelDefaults.TestResultDefaults.Keys.Max();
            ((FeatureGenerics.ViewModel.Parameter<Byte>)Parameters[ParameterKeys.TestResultKey]).Value = (byte)LptViewModelDefaults.TestResultDefaults.Keys.Min();
        }
        #endregion
    }
}
