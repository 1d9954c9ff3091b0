/*
 * Checks that a feature view model is a lamp selection model, then updates the status of its
 * parameters instead of rejecting them. ValidateViewModel and ValidateFeatureViewModel run the
 * same steps. A null model or a model of another type throws ArgumentException; otherwise IsValid
 * marks each parameter. IsValid derives the index upper bound from the lamp list, so the list must
 * be filled before validation.
 */
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using Utility.Constants;

namespace FeatureLampSelection
{
    public static class LampSelectionModelValidator
    {
        internal static void ValidateViewModel(FeatureViewModel viewModel)
        {
            if (viewModel == null)
                throw new System.ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
            var concreteViewModel = viewModel as LampSelectionViewModelData;
            if (concreteViewModel == null)
                throw new System.ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, nameof(LampSelection)));
            IsValid(concreteViewModel);
        }

        internal static void ValidateFeatureViewModel(FeatureViewModel viewModel)
        {
            if (viewModel == null)
                throw new System.ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
            var concreteViewModel = viewModel as LampSelectionViewModelData;
            if (concreteViewModel == null)
                throw new System.ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, nameof(LampSelection)));
            IsValid(concreteViewModel);
        }

        /// <summary>
        /// Only status fields and the index value change here and nothing throws, so callers must
        /// read Status to see a failure.
        /// </summary>
        private static void IsValid(LampSelectionViewModelData concreteViewModel)
        {
            if (concreteViewModel.SelectableLamps.Parameters.Count < 1)
            {
                concreteViewModel.SelectableLamps.Status = ParameterStatus.OutOfRange;
                concreteViewModel.SelectableLamps.StatusMessage = string.Format(Strings.Validator_Value_Should_Be_GreaterOrEqual_2, nameof(concreteViewModel.SelectableLamps));
            }

            // Max follows the list count: three lamps give Max 2, so index 2 passes and 3 fails.
            // An empty list gives Max -1, so every index fails.
            concreteViewModel.SelectedLampIndex.Max = concreteViewModel.SelectableLamps.Parameters.Count - 1;
            // -1 means no lamp is chosen. It is reset to 0 but still flagged out of range, so the
            // caller sees the error while the value stays a usable index.
            if (concreteViewModel.SelectedLampIndex.Value == -1)
            {
                concreteViewModel.SelectedLampIndex.Value = 0;
                concreteViewModel.SelectedLampIndex.Status = ParameterStatus.OutOfRange;
                concreteViewModel.SelectedLampIndex.StatusMessage = "No lamp is selected.";
            }
            else if (concreteViewModel.SelectedLampIndex.Value < 0 || concreteViewModel.SelectedLampIndex.Value > concreteViewModel.SelectedLampIndex.Max)
            {
                concreteViewModel.SelectedLampIndex.Status = ParameterStatus.OutOfRange;
                concreteViewModel.SelectedLampIndex.StatusMessage = "The selected lamp index is out of range.";
            }
            else
            {
                // A value within 0..Max is marked valid here.
                concreteViewModel.SelectedLampIndex.Status = ParameterStatus.InitializedAndValid;
            }
        }
    }
}
