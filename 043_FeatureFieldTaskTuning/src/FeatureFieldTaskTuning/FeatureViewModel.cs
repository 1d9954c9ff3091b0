/*
 * View model for one integer percentage parameter, bounded by the formatter's slider minimum and
 * maximum and starting at the minimum. The data class clones itself through a private copy
 * constructor that builds a fresh parameter dictionary before copying. The sealed subclass
 * detaches its event subscriptions while a copy runs and reattaches them afterwards.
 */
using System.Collections.Generic;
using FeatureGenerics.Format;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureFieldTaskTuning
{
    public sealed class FieldTaskTuningViewModel : FieldTaskTuningViewModelData
    {
        public FieldTaskTuningViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            // Events are detached so base.Copy can change values without triggering this model's
            // handlers.
            UnsubscribeEvents();

            base.Copy(model);

            InvokeViewModelChanged(false);
            SubscribeEvents();
        }
    }

    public class FieldTaskTuningViewModelData : FeatureViewModel
    {
        public FieldTaskTuningViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Must run before the Parameters lookups below, which index the new dictionary.
            InitializeParameterDictionary();

            HasEnabled = false;

            Parameters[ParameterNames.FieldTaskTuningValueName].Min = FeatureFormatter.MinSliderPercentage;
            Parameters[ParameterNames.FieldTaskTuningValueName].Max = FeatureFormatter.MaxSliderPercentage;
            Parameters[ParameterNames.FieldTaskTuningValueName].Value = FeatureFormatter.MinSliderPercentage;
        }

        /// <summary>
        /// Used only by Clone, it gives the clone its own dictionary before base.Copy fills it from
        /// the source.
        /// </summary>
        private FieldTaskTuningViewModelData(FieldTaskTuningViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            base.Copy(model);
        }

        public Parameter<int> FieldTaskTuningValue
        {
            get
            {
                return (Parameter<int>)Parameters[ParameterNames.FieldTaskTuningValueName];
            }
        }

        public override object Clone()
        {
            return new FieldTaskTuningViewModelData(this);
        }

        /// <summary>
        /// Returns false for any model of another type; otherwise the parameters are compared.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var otherModel = other as FieldTaskTuningViewModelData;

            if (otherModel == null)
            {
                return false;
            }

            return EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Sealed, so the call from the constructor can never reach a subclass override.
        /// </summary>
        public override sealed void InitializeParameterDictionary()
        {
            var dictionary = new Dictionary<string, Parameter>();

            dictionary.Add(ParameterNames.FieldTaskTuningValueName, new Parameter<int>(ParameterNames.FieldTaskTuningValueName, Strings.ValueDescription) { Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Percentage });

            Parameters = dictionary;
        }

        private static class ParameterNames
        {
            /// <summary>
            /// The parameter key is the feature value key, so one string names the dictionary
            /// entry, table and column.
            /// </summary>
            public static string FieldTaskTuningValueName { get { return FeatureSet.FieldTaskTuning.FieldTaskTuningValue; } }
        }
    }
}
