using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Utility
{
	public static class UserInputHandler
	{
		/// <summary>
		/// Checks if the string is Empty
		/// </summary>
		/// <param name="stringtoCheck"> String to Check </param>
		/// <returns></returns>
		public static bool IsProperString(this string stringToCheck)
		{
			return string.IsNullOrEmpty(stringToCheck) == false;
		}

		/// <summary>
		/// Checks if entered String is a real word
		/// </summary>
		/// <param name="stringToCheck"> string to check </param>
		/// <returns></returns>
		public static bool IsProperWord(this string stringToCheck)
		{
			// Letters in any script count, so accented and non-Latin words pass.
			return stringToCheck.IsProperString() && stringToCheck.All(char.IsLetter);
		}

		/// <summary>
		/// Checks if entered string is a real number
		/// </summary>
		/// <param name="stringToCheck"> String to check </param>
		/// <returns></returns>
		public static bool IsProperNumber(this string stringToCheck)
		{
			// char.IsDigit also accepts non-ASCII decimal digits. Since every character must be a
			// digit, a minus sign or a decimal point is rejected.
			var isNum = stringToCheck.IsProperString() && stringToCheck.All(char.IsDigit);
			if(isNum && stringToCheck.Length > 1)
				isNum &= stringToCheck.First().Equals('-') == false;
			return isNum;
		}

		/// <summary>
		/// Checks if the string could be a Configuration code
		/// </summary>
		/// <param name="stringToCheck"> String to check </param>
		/// <returns></returns>
		public static bool CouldBeProperConfigurationCode(this string stringToCheck)
		{
			// Only letters, digits, '.', '-' and '_' are allowed, for example "cfg-2.1_a".
			return stringToCheck.IsProperString() && stringToCheck.All(c => char.IsLetterOrDigit(c) || c == '.' || c == '-' || c == '_');
		}

		/// <summary>
		/// Format string to trim all double white spaces to single white spaces
		/// </summary>
		/// <param name="stringToTrim"> string to format </param>
		/// <returns></returns>
		public static string TrimToContent(this string stringToTrim)
		{
			// A null input throws here.
			stringToTrim = stringToTrim.Trim();
			// Tabs and newlines count as whitespace too, so "a\t\n b" becomes "a b".
			return Regex.Replace(stringToTrim, @"\s+", " ");
		}

		/// <summary>
		/// Formats the string to remove all whitespaces
		/// </summary>
		/// <param name="stringToTrim"> string to format </param>
		/// <returns></returns>
		public static string RemoveAllWhiteSpaces(this string stringToTrim)
		{
			stringToTrim = stringToTrim.TrimToContent();
			return Regex.Replace(stringToTrim, @"\s+", string.Empty);
		}
	}
}
