/*
 * Checks the model's additional-info text with AllCharactersValid, called with false as its second
 * argument. On failure the parameter gets Error status and the invalid-character message;
 * otherwise both are reset.
 */
using FeatureGenerics;
using FeatureOemTraceability;

class AdditionalInfoValidator : ValidatorBase, Formatter
{
    public void ExecuteValidation(OemTraceabilityViewModelData model)
    {
        if (AllCharactersValid(model.AdditionalInfo.Value, false))
        {
            model.AdditionalInfo.Status = FeatureGenerics.ViewModel.ParameterStatus.Default;
            model.AdditionalInfo.StatusMessage = string.Empty;
        }
        else
        {
            model.AdditionalInfo.Status = FeatureGenerics.ViewModel.ParameterStatus.Error;
            model.AdditionalInfo.StatusMessage = FeatureGenericStrings.Validator_InvalidInputCharacter;
        }
    }
}
