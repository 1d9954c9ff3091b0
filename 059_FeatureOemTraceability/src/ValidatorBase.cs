using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureOemTraceability;
using System.Linq;

internal class ValidatorBase
{
	/// <summary>
	/// Checks if a string only contains digits 0-9, or only printable ASCII characters.
	/// </summary>
	/// <param name="inputStr">The string to be checked.</param>
	/// <param name="allDigits">Test for all digits. Defaults to false.</param>
	/// <returns><see langword="true"/> if every character passes the test; otherwise, <see langword="false"/>.</returns>
	protected bool AllCharactersValid(string inputStr, bool allDigits = false)
	{
		// The printable range is space (32) to tilde (126). An empty string passes both tests.
		return allDigits ? inputStr.All(c => c >= '0' && c <= '9') : inputStr.All(c => c >= 32 && c <= 126);
	}

	/// <summary>
	/// Validates the date of manufacturing.
	/// </summary>
	/// <param name="dateOfManufacture">The parameter to be checked.</param>
	/// <param name="formatIdentifier">The used format.</param>
	protected void ValidateDateOfManufacture(Parameter<string> dateOfManufacture, int formatIdentifier)
	{
		// The character check runs first, so text with non-printable characters is reported as bad
		// input rather than as a bad date.
		if (!AllCharactersValid(dateOfManufacture.Value))
		{
			dateOfManufacture.Status = ParameterStatus.Error;
			dateOfManufacture.StatusMessage = FeatureGenericStrings.Validator_InvalidInputCharacter;
			return;
		}

		if (!IsValidDateOfManufacture(dateOfManufacture.Value, formatIdentifier))
		{
			dateOfManufacture.Status = ParameterStatus.Error;
			dateOfManufacture.StatusMessage = Strings.ResourceText1;
			return;
		}

		dateOfManufacture.Status = ParameterStatus.Valid;
		dateOfManufacture.StatusMessage = string.Empty;
	}

	/// <summary>
	/// Validates a text parameter.
	/// </summary>
	/// <param name="parameter">The text to be validated.</param>
	protected void ValidateParameterText(Parameter<string> parameter)
	{
		if (!AllCharactersValid(parameter.Value))
		{
			parameter.Status = ParameterStatus.Error;
			parameter.StatusMessage = FeatureGenericStrings.Validator_InvalidInputCharacter;
			return;
		}

		parameter.Status = ParameterStatus.Valid;
		parameter.StatusMessage = string.Empty;
	}

	/// <summary>
	/// Checks a Date Code.
	/// </summary>
	/// <param name="completeDate">The Date Code to be checked.</param>
	/// <param name="formatIdentifier">The used format.</param>
	private bool IsValidDateOfManufacture(string completeDate, int formatIdentifier)
	{
		// Only the first four characters are checked; any characters after them are ignored.
		if (completeDate.Length < 4) return false;

		string week = completeDate.Substring(2, 2);
		// The year comes first, then the week, in the same order as the two encoded bytes.
		string year = completeDate.Substring(0, 2);

		if (!byte.TryParse(year, out byte yearResult)) return false;
		if (!byte.TryParse(week, out byte weekResult)) return false;

		// Format 1 accepts week 0; the other formats require weeks 1-53.
		if (formatIdentifier == 1) return yearResult <= 99 && weekResult <= 53;

		return yearResult <= 99 && weekResult > 0 && weekResult <= 53;
	}
}
