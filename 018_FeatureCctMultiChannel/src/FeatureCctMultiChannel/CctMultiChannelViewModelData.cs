/*
 * Holds the settings of a multi-channel CCT feature as a dictionary of typed parameters keyed by
 * CctMultiChannelParameters names: three Kelvin values, two byte efficacies, a count of active
 * curves and a container of per-channel curve entries. The public constructor builds the
 * dictionary, wires validation and clamping delegates from CctMultiChannelValidator, then applies
 * ranges and defaults. The clone constructor builds the same dictionary but copies values from
 * another instance instead of applying defaults. Serialize flattens every parameter into one item,
 * and EqualsViewModelFromDevice compares curves only up to the active count.
 */
using FeatureGenerics;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FeatureCctMultiChannel
{
    public class CctMultiChannelViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Bounds for NumberOfActiveCurves; the upper bound is also the number of curve entries
        /// SetInitialConditions creates, which keeps every index below the active count valid when
        /// curves are compared.
        /// </summary>
        private const int MIN_NUMBER_CHANNELS_SUPPORTED = 1;
        // IMPORTANT!! This value must not be higher then NumberOfActiveCurves.Max, otherwise it will cause crashes when added to that list!
        private const int MAX_NUMBER_CHANNELS_SUPPORTED = 10;
        /// <summary>
        /// A new model starts with one active curve, so only the first curve entry takes part in
        /// EqualsViewModelFromDevice until the count is raised.
        /// </summary>
        private const int DEFAULT_MAX_NUMBER_ACTIVE_CHANNELS = 1;

        /// <summary>
        /// Range and default given to the curve value of every curve entry.
        /// </summary>
        private const int VALUE_CCT_CURVE = 2700;
        private const int MAX_VALUE_CCT_CURVE = 65535;
        private const int MIN_VALUE_CCT_CURVE = 0;

        /// <summary>
        /// Warm and cold percentages are each limited to 0..100, and a new curve starts fully warm
        /// (100 warm, 0 cold).
        /// </summary>
        private const byte DEFAULT_WARM_PERCENTAGE_VALUE = 100;
        private const byte MIN_WARM_PERCENTAGE_VALUE = 0;
        private const byte MAX_WARM_PERCENTAGE_VALUE = 100;
        private const byte DEFAULT_COLD_PERCENTAGE_VALUE = 0;
        private const byte MIN_COLD_PERCENTAGE_VALUE = 0;
        private const byte MAX_COLD_PERCENTAGE_VALUE = 100;

        /// <summary>
        /// MinCctValue defaults to its lowest bound and MaxCctValue to its highest, so a new model
        /// spans the whole 0..65535 range.
        /// </summary>
        private const int MINCCTVALUE_MIN = 0;
        private const int MINCCTVALUE_MAX = 65535;
        private const int MINCCTVALUE_VALUE = 0;

        private const int MAXCCTVALUE_MIN = 0;
        private const int MAXCCTVALUE_MAX = 65535;
        private const int MAXCCTVALUE_VALUE = 65535;

        private const int CCTVALUE_MIN = 0;
        private const int CCTVALUE_MAX = 65535;
        private const int CCTVALUE_VALUE = 0;

        /// <summary>
        /// Both efficacies accept the full byte range and differ only in their defaults.
        /// </summary>
        private const byte WARMEFFICACY_MIN = 0;
        private const byte WARMEFFICACY_MAX = 255;
        private const byte WARMEFFICACY_VALUE = 117;

        private const byte COLDEFFICACY_MIN = 0;
        private const byte COLDEFFICACY_MAX = 255;
        private const byte COLDEFFICACY_VALUE = 100;

        /// <summary>
        /// Constructor
        /// </summary>
        public CctMultiChannelViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // SetInitialConditions reads every parameter through the property getters, which look
            // up and cast entries in Parameters, so the dictionary must be built first.
            InitializeParameterDictionary();
            ValidateModelDelegate = new ViewModelValidator.ValidateModel(CctMultiChannelValidator.ValidateViewModel);
            CorrectModelDelegate = new ViewModelValidator.CorrectModel(CctMultiChannelValidator.ClampViewModelValues);
            // Runs only in this constructor; the clone constructor skips it so that defaults do
            // not overwrite copied values.
            SetInitialConditions();
        }

        /// <summary>
        /// Clone constructor
        /// </summary>
        /// <param name="model"></param>
        private CctMultiChannelViewModelData(CctMultiChannelViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // base.Copy runs instead of this class's Copy override, so cloning raises no
            // ViewModelChanged event; ranges, values and curve entries come from what base.Copy
            // transfers from model.
            InitializeParameterDictionary();
            base.Copy(model);
            ValidateModelDelegate = new ViewModelValidator.ValidateModel(CctMultiChannelValidator.ValidateViewModel);
            CorrectModelDelegate = new ViewModelValidator.CorrectModel(CctMultiChannelValidator.ClampViewModelValues);
        }


        /// <summary>
        /// Parameter MinCctValue
        /// </summary>
        public Parameter<int> MinCctValue { get => (Parameter<int>)Parameters[CctMultiChannelParameters.MinCctValue]; }

        /// <summary>
        /// Parameter MaxCctValue
        /// </summary>
        public Parameter<int> MaxCctValue { get => (Parameter<int>)Parameters[CctMultiChannelParameters.MaxCctValue]; }

        /// <summary>
        /// Parameter CctValue
        /// </summary>
        public Parameter<int> CctValue { get => (Parameter<int>)Parameters[CctMultiChannelParameters.CctValue]; }

        /// <summary>
        /// Parameter WarmEfficacy
        /// </summary>
        public Parameter<byte> WarmEfficacy { get => (Parameter<byte>)Parameters[CctMultiChannelParameters.WarmEfficacy]; }

        /// <summary>
        /// Parameter ColdEfficacy
        /// </summary>
        public Parameter<byte> ColdEfficacy { get => (Parameter<byte>)Parameters[CctMultiChannelParameters.ColdEfficacy]; }

        /// <summary>
        /// Parameter NumberOfActiveCurves
        /// </summary>
        public Parameter<int> NumberOfActiveCurves { get => (Parameter<int>)Parameters[CctMultiChannelParameters.NumberOfActiveCurves]; }

        /// <summary>
        /// Parameter CctCurves
        /// </summary>
        public ContainerParameter<CctCurves> CctCurves { get => (ContainerParameter<CctCurves>)Parameters[CctMultiChannelParameters.CctCurves]; }


        /// <summary>
        /// Serialize method must be explicit implemented
        /// </summary>
        /// <returns>Serialized object</returns>
        public override List<SerializedFeatureItemData> Serialize()
        {
            // One SerializedFeatureItemData named after ReadableName collects the serialized form
            // of each parameter in the order the dictionary enumerates them.
            List<SerializedFeatureItemData> myProperties = new List<SerializedFeatureItemData>();

            SerializedFeatureItemData myItem = new SerializedFeatureItemData(ReadableName, "", "", null);
            foreach (KeyValuePair<string, Parameter> p in Parameters)
            {
                myItem.ItemValues.Add(p.Value.Serialize());
            }
            myProperties.Add(myItem);

            return myProperties;
        }

        /// <summary>
        /// Builds an independent instance through the private clone constructor rather than copying
        /// into an existing one.
        /// </summary>
        public override object Clone()
        {
            return new CctMultiChannelViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable = true, bool compareConfiguration = true)
        {
            // A null argument or any other view model type makes the result false.
            CctMultiChannelViewModelData otherContent = other as CctMultiChannelViewModelData;
            if (otherContent == null)
            {
                return false;
            }

            bool result = true;
            result &= (FeatureVersion == otherContent.FeatureVersion);
            // Parameter counts are compared before any values; a count mismatch already makes the
            // result false, though comparison continues.
            result &= (Parameters.Count == other.Parameters.Count);

            // Compare basic properties
            if (compareEnable)
            {
                // The enable flags count only when compareEnable is set, so a caller can compare
                // configuration alone.
                result &= (HasEnabled == otherContent.HasEnabled);
                result &= (FeatureEnabled == otherContent.FeatureEnabled);
            }

            // Compare
            if (!compareConfiguration)
            {
                // With compareConfiguration off, only the version, the parameter count and the
                // optional enable flags decide the result.
                return result;
            }
            // Compare Feature Parameters
            result &= base.ParametersAreEqualExcept(new List<string> { CctMultiChannelParameters.CctCurves }, otherContent);

            // ParametersAreEqualExcept skips only CctCurves, so the scalar parameters, including
            // NumberOfActiveCurves, are compared there, and curves are compared here by index up
            // to this instance's active count. For example, with a count of 3, entries 0..2 are
            // compared and differences in entries 3..9 are ignored.
            for (int i = 0; i < NumberOfActiveCurves.Value; i++)
            {
                result &= CctCurves.Parameters[i].Equals(otherContent.CctCurves.Parameters[i]);
            }

            return result;
        }

        /// <summary>
        /// Unlike the clone constructor, copying into an existing instance raises the change event
        /// once the values are replaced.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            CctMultiChannelViewModelData content = (CctMultiChannelViewModelData)model;
            base.Copy(content);
            // Raised after the values are replaced, without forcing the event. The cast above
            // throws if model is not a CctMultiChannelViewModelData.
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Each call replaces the dictionary with fresh parameters, discarding earlier values and
        /// curve entries; the three CCT parameters carry a Kelvin unit while the efficacies and
        /// count have none.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>()
            {
                { CctMultiChannelParameters.MinCctValue, new Parameter<int>(CctMultiChannelParameters.MinCctValue, Strings.MinCctValueLabel) { Unit = FeatureGenericStrings.ViewModel_Kelvin } },
                { CctMultiChannelParameters.MaxCctValue, new Parameter<int>(CctMultiChannelParameters.MaxCctValue, Strings.MaxCctValueLabel) { Unit = FeatureGenericStrings.ViewModel_Kelvin } },
                { CctMultiChannelParameters.CctValue, new Parameter<int>(CctMultiChannelParameters.CctValue, Strings.CctValueLabel) { Unit = FeatureGenericStrings.ViewModel_Kelvin } },
                { CctMultiChannelParameters.WarmEfficacy, new Parameter<byte>(CctMultiChannelParameters.WarmEfficacy, Strings.WarmEfficacyLabel) },
                { CctMultiChannelParameters.ColdEfficacy, new Parameter<byte>(CctMultiChannelParameters.ColdEfficacy, Strings.ColdEfficacyLabel) },
                { CctMultiChannelParameters.NumberOfActiveCurves, new Parameter<int>(CctMultiChannelParameters.NumberOfActiveCurves, Strings.NumberOfActiveCurvesLabel) },
                { CctMultiChannelParameters.CctCurves, new ContainerParameter<CctCurves>(CctMultiChannelParameters.CctCurves, Strings.CctCurvesLabel) },
            };
        }

        private void SetInitialConditions()
        {
            // HasEnabled starts false for a new model.
            HasEnabled = false;

            // Set restrictions
            MinCctValue.Min = MINCCTVALUE_MIN;
            MinCctValue.Max = MINCCTVALUE_MAX;
            MaxCctValue.Min = MAXCCTVALUE_MIN;
            MaxCctValue.Max = MAXCCTVALUE_MAX;
            CctValue.Min = CCTVALUE_MIN;
            CctValue.Max = CCTVALUE_MAX;
            WarmEfficacy.Min = WARMEFFICACY_MIN;
            WarmEfficacy.Max = WARMEFFICACY_MAX;
            ColdEfficacy.Min = COLDEFFICACY_MIN;
            ColdEfficacy.Max = COLDEFFICACY_MAX;
            // The active-curve count is limited to 1..10, the same number of entries built below.
            NumberOfActiveCurves.Min = MIN_NUMBER_CHANNELS_SUPPORTED;
            NumberOfActiveCurves.Max = MAX_NUMBER_CHANNELS_SUPPORTED;

            // Set values
            MinCctValue.Value = MINCCTVALUE_VALUE;
            MaxCctValue.Value = MAXCCTVALUE_VALUE;
            CctValue.Value = CCTVALUE_VALUE;
            WarmEfficacy.Value = WARMEFFICACY_VALUE;
            ColdEfficacy.Value = COLDEFFICACY_VALUE;
            NumberOfActiveCurves.Value = DEFAULT_MAX_NUMBER_ACTIVE_CHANNELS;

            // All ten entries are created whatever the active count is, so raising
            // NumberOfActiveCurves never needs new entries. The nested initializers assign Min,
            // Max and Value on the parameter objects that each CctCurves instance already holds
            // rather than replacing them.
            for (int i = 0; i < MAX_NUMBER_CHANNELS_SUPPORTED; i++)
            {
                CctCurves.Parameters.Add(new CctCurves
                {
                    CctCurveValueParameter =
                    {
                        Min = MIN_VALUE_CCT_CURVE,
                        Max = MAX_VALUE_CCT_CURVE,
                        Value = VALUE_CCT_CURVE,
                    },
                    WarmPercentageParameter =
                    {
                        Min = MIN_WARM_PERCENTAGE_VALUE,
                        Max = MAX_WARM_PERCENTAGE_VALUE,
                        Value = DEFAULT_WARM_PERCENTAGE_VALUE,
                    },
                    ColdPercentageParameter =
                    {
                        Min = MIN_COLD_PERCENTAGE_VALUE,
                        Max = MAX_COLD_PERCENTAGE_VALUE,
                        Value = DEFAULT_COLD_PERCENTAGE_VALUE,
                    },
                });
            }
        }
    }
}
