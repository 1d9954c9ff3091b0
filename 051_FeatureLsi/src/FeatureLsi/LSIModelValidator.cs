/*
 * Checks the Mode of an LsiViewModelData against the allowed modes in LsiViewModelDefaults.Modes.
 * An unknown mode marks that parameter Invalid instead of throwing; only a wrong model type
 * throws.
 */
using System.Collections.Generic;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureLsi
{
   public static class LsiModelValidator
   {
      #region Methods

      internal static void ValidateModelMode(FeatureViewModel viewModel)
      {
         // Any model that is not an LsiViewModelData throws ArgumentException before any status is
         // changed.
         if (!(viewModel is LsiViewModelData lsiViewModel))
            throw new System.ArgumentException(
               string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, nameof(LsiViewModelData)));

         // A model whose IsValid is false is returned unchanged, so Mode gets no new status.
         if (!lsiViewModel.IsValid)
            return;

         Dictionary<int, string> allowedValues = null;
         // A null Mode is left unchecked.
         if (lsiViewModel.Mode != null)
         {
            allowedValues = LsiViewModelDefaults.Modes;
            // Mode.Value must be a key of the Modes dictionary; a value not among its keys is
            // flagged Invalid with the generic label as its message.
            if (!allowedValues.ContainsKey(lsiViewModel.Mode.Value))
            {
               lsiViewModel.Mode.Status = ParameterStatus.Invalid;
               lsiViewModel.Mode.StatusMessage = Strings.GenericLabel;
            }
         }
      }

      internal static void ValidateModel(FeatureViewModel viewModel)
      {
         // The Mode check is the only validation run here.
         ValidateModelMode(viewModel);
      }

      #endregion
   }
}
