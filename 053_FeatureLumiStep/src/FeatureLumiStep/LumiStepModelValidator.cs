/*
 * Checks a LumiStep model in two steps. Any model that is not LumiStepViewModelData is rejected
 * with an ArgumentException. When the model is already valid, its dim period is flagged as an
 * error if that value is not a key of the default configurations table.
 */
using System;
using System.Collections.Generic;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureLumiStep.LumiStepDefaults;
using Utility;

namespace FeatureLumiStep
{
    public static class LumiStepModelValidator
    {
        #region Methods
        /// <summary>
        /// Validates the FeatureViewModel, which must be a LumiStepViewModel
        /// Only this feature LumiStepViewModel is handled
        /// </summary>
        /// <param name="viewModel"></param>
        internal static void ValidateFeatureModel(FeatureViewModel viewModel)
        {
            // A safe cast yields null for any other model type, and null input also gives null, so
            // both raise the exception below.
            LumiStepViewModelData lumiStepmodel = viewModel as LumiStepViewModelData;
            if (lumiStepmodel == null)
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, FeatureSet.LumiStep.FeatureId));
            }
            // The period lookup runs only on models that already pass validation.
            if (lumiStepmodel.IsValid)
            {
                Dictionary<int, string> dicPeriod = LumiStepViewModelDefaults.Configurations;

                // A period missing from the default keys has its status set rather than throwing.
                if (!dicPeriod.ContainsKey(lumiStepmodel.DimPeriod.Value))
                {
                    lumiStepmodel.DimPeriod.Status = ParameterStatus.Error;
                    lumiStepmodel.DimPeriod.StatusMessage = Strings.ConfigurationLabel;
                }

            }
        }
        /// <summary>
        /// Validates the model
        /// </summary>
        /// <param name="viewModel"></param>
        internal static void ValidateModel(FeatureViewModel viewModel)
        {
            // Delegates because this feature has no further model checks.
            ValidateFeatureModel(viewModel);
        }
        #endregion//Methods
    }
}
