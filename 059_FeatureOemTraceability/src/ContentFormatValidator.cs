/*
 * Checks the content format, the Gtin and the identification number of the view model, writing
 * each parameter's Status and StatusMessage in place. An unsupported format identifier is replaced
 * by the smallest supported key rather than flagged. The identification number passes unchecked
 * when the device UID is used or it is empty.
 */
using FeatureGenerics.ViewModel;
using FeatureOemTraceability;
using System;
using System.Linq;

internal class ContentFormatValidator : ValidatorBase, Formatter
{
	/// <summary>
	/// Validates the content format, the Gtin and the identification nr.
	/// </summary>
	/// <param name="model">The view model object.</param>
	public void ExecuteValidation(OemTraceabilityViewModelData model)
	{
		if (!model.SupportedContentFormat.ContainsKey(model.FormatIdentifier.Value))
		{
			model.FormatIdentifier.Value = model.SupportedContentFormat.Keys.Min();
			model.FormatIdentifier.Status = ParameterStatus.Valid;
			model.FormatIdentifier.StatusMessage = string.Empty;
		}

		// The Gtin text must be one character shorter than its Max: a Max of "14" requires exactly
		// 13 characters.
		int length = Int32.Parse(model.Gtin.Max) - 1;

		if (model.Gtin.Value.Length != length)
		{
			model.Gtin.Status = ParameterStatus.Error;
			model.Gtin.StatusMessage = Strings.ResourceText2;
		}
		else
		{
			model.Gtin.Status = ParameterStatus.Valid;
			model.Gtin.StatusMessage = string.Empty;
		}

		if (model.UseDeviceUid.Value || string.IsNullOrEmpty(model.IdentificationNumber.Value))
		{
			model.IdentificationNumber.Status = ParameterStatus.Valid;
			model.IdentificationNumber.StatusMessage = string.Empty;
			return;
		}

		if (!UInt64.TryParse(model.IdentificationNumber.Value, out _))
		{
			model.IdentificationNumber.Status = ParameterStatus.Error;
			model.IdentificationNumber.StatusMessage = Strings.ResourceText2;
			return;
		}

		// Leading zeros are dropped after parsing, so "00042" is stored as "42" and "000" becomes
		// empty.
		model.IdentificationNumber.Value = model.IdentificationNumber.Value.TrimStart('0');
		model.IdentificationNumber.Status = ParameterStatus.Valid;
		model.IdentificationNumber.StatusMessage = string.Empty;
	}
}
