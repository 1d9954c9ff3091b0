/*
 * Checks the TestId parameter of an Lpt view model against its list of available test ids and can
 * repair it. Both internal entry points reject null or wrongly typed view models with
 * ArgumentException before calling private overloads of the same name. VerifyViewModel only marks
 * TestId invalid. PrepareViewModel instead moves TestId to the first available id and marks it
 * valid, and marks it invalid only when no id is available.
 */
using System;
using System.Linq;
using FeatureGenerics.ViewModel;
using FeatureLpt;

internal static class LptModelChecks
{
    internal static void VerifyViewModel(FeatureViewModel viewModel)
    {
        if (viewModel == null)
        {
            throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        LptViewModelData model = viewModel as LptViewModelData;
        if (model == null)
        {
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, LookupStrings.bn(24903)));
        }

        VerifyViewModel(model);
    }

    internal static void PrepareViewModel(FeatureViewModel viewModel)
    {
        if (viewModel == null)
        {
            throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        LptViewModelData model = viewModel as LptViewModelData;
        if (model == null)
        {
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, LookupStrings.bn(24903)));
        }

        PrepareViewModel(model);
    }

    private static void VerifyViewModel(LptViewModelData viewModel)
    {
        // This marks TestId invalid when the list is empty or lacks the current value, for example
        // available {2,5} with TestId 3; the value itself is left unchanged.
        if (!viewModel.AvailableTestId.Any() || !viewModel.AvailableTestId.Contains(viewModel.TestId.Value))
        {
            viewModel.TestId.StatusMessage = Strings.GenericMessage;
            viewModel.TestId.Status = ParameterStatus.Invalid;
        }
    }

    private static void PrepareViewModel(LptViewModelData viewModel)
    {
        if (!viewModel.AvailableTestId.Any())
        {
            viewModel.TestId.StatusMessage = Strings.GenericMessage;
            viewModel.TestId.Status = ParameterStatus.Invalid;
            return;
        }

        if (!viewModel.AvailableTestId.Contains(viewModel.TestId.Value))
        {
            // With available {2,5} and TestId 3, TestId becomes 2 and any earlier invalid status
            // is cleared.
            viewModel.TestId.Value = viewModel.AvailableTestId.First();
            viewModel.TestId.StatusMessage = string.Empty;
            viewModel.TestId.Status = ParameterStatus.Valid;
        }
    }
}
