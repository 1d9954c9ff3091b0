/*
 * Checks the Scene0 value of a coded-mains view model against the upper bound CodeConvert.cv(19).
 * ValidateModel only marks a value above that bound as Outofrange with a message.
 * ValidateAndRepair lowers such a value to the bound instead. Both throw ArgumentException for any
 * other view-model type, and both skip the check when IsValid is false.
 */
using System;
using FeatureGenerics.ViewModel;
using FeatureGenerics;

namespace FeatureCodedMains
{
    public static class CodedMainsModelValidator
    {
        internal static void ValidateModel(FeatureViewModel viewModel)
        {
            CodedMainsViewModelData model = viewModel as CodedMainsViewModelData;

            if (model == null)
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, CodeFormatter.cs(16605)));
            }

            if (model.IsValid)
            {
                // A value above CodeConvert.cv(19) passes when it equals CodeConvert.cv(20). Every
                // other value above the bound is flagged.
                if (model.Scene0.Value > CodeConvert.cv(19) && model.Scene0.Value != CodeConvert.cv(20))
                {
                    model.Scene0.Status = ParameterStatus.Outofrange;
                    model.Scene0.StatusMessage = Strings.LocalizedText04;
                }
            }
        }

        internal static void ValidateAndRepair(FeatureViewModel viewModel)
        {
            CodedMainsViewModelData model = viewModel as CodedMainsViewModelData;

            if (model == null)
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, CodeFormatter.cs(16605)));
            }

            if (model.IsValid)
            {
                if (model.Scene0.Value > CodeConvert.cv(19) && model.Scene0.Value != CodeConvert.cv(20))
                {
                    // Clamps to the bound and sets the status back to Retrieved with an empty
                    // message, which replaces any Outofrange mark that ValidateModel left.
                    model.Scene0.Value = (byte)CodeConvert.cv(19);
                    model.Scene0.Status = ParameterStatus.Retrieved;
                    model.Scene0.StatusMessage = string.Empty;
                }
            }
        }
    }
}
