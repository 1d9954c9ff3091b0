/*
 * Static helpers that check the EOL value is a whole multiple of the model's StepSize.
 * ValidateStep flags a value that is off-step, and CoerceToStep truncates it to a multiple. Both
 * accept only an EOLViewModelData and throw ArgumentException for anything else. Both leave models
 * that are already invalid untouched.
 */
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;

#region Member Functions

#region Static Member Functions

namespace FeatureEol
{
  public static class EOLModelValidator
  {
    internal static void ValidateStep(FeatureViewModel viewModel)
    {
        EOLViewModelData eolViewModelData = viewModel as EOLViewModelData;
        if (eolViewModelData == null)
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, "viewModel"));
        // An invalid model keeps its existing status; the step check is only applied on top of an
        // otherwise valid one.
        if (!eolViewModelData.IsValid)
            return;
        if (eolViewModelData.EOLValue.Value % eolViewModelData.StepSize == 0)
            return;
        // The value is marked out of range, with a message formatted from the step size.
        eolViewModelData.EOLValue.Status = ParameterStatus.Oor;
        eolViewModelData.EOLValue.StatusMessage = string.Format(Strings.FallbackText, eolViewModelData.StepSize);
    }

    internal static void CoerceToStep(FeatureViewModel viewModel)
    {
        EOLViewModelData eolViewModelData = viewModel as EOLViewModelData;
        if (eolViewModelData == null)
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, "viewModel"));
        if (!eolViewModelData.IsValid)
            return;
        if (eolViewModelData.EOLValue.Value % eolViewModelData.StepSize == 0)
            return;
        EOLViewModelData eolViewModelData2 = (EOLViewModelData) eolViewModelData.Clone();
        // Integer division truncates toward zero: 17 with step 5 gives 15, and -17 gives -15.
        eolViewModelData2.EOLValue.Value = eolViewModelData.EOLValue.Value / eolViewModelData.StepSize * eolViewModelData.StepSize;
        // The adjusted value is set on a clone and then applied to the original through Copy.
        eolViewModelData.Copy(eolViewModelData2);
    }
  }
}
#endregion

#endregion
