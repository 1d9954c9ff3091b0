/*
 * Checks the three text fields for printable ASCII and the date of manufacture against the format
 * identifier, marking each Valid or Error.
 */
using FeatureGenerics.ViewModel;
using FeatureOemTraceability;

internal class OemTraceabilityValidator : ValidatorBase, Formatter
{
	public void ExecuteValidation(OemTraceabilityViewModelData model)
	{
		ValidateParameterText(model.AdditionalInfo);
		ValidateParameterText(model.LuminaireColor);
		ValidateParameterText(model.LuminaireIdentification);
		ValidateDateOfManufacture(model.LuminaireDateOfManufacture, model.FormatIdentifier.Value);
	}
}
