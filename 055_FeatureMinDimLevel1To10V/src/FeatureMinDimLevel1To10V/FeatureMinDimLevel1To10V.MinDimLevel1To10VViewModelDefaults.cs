/*
 * Supplies the default curve and fade-time tables keyed by byte code. Each getter builds a new
 * dictionary on every read, so a caller can change what it gets without affecting later reads.
 */
using System.Collections.Generic;

namespace FeatureMinDimLevel1To10V
{
	public static class MinDimLevel1To10VViewModelDefaults
	{
		/// <summary>
		/// Create the standard Min Light Dimming curves. Just to save multiple recreations.
		/// </summary>
		public static Dictionary<byte, string> CurveSelectionDefaults
		{
			get
			{
				var curveSelectionDefaults = new Dictionary<byte, string>()
				{
					{ 2, Strings.CurvedCurveName },
					{ 0, Strings.Linear1To8VCurveName },
					{ 3, Strings.Linear1To9VCurveName },
					{ 1, Strings.Log1To8VCurveName },
					{ 4, Strings.ReversedLinear1To9VCurveName },
					{ 5, Strings.ReversedLinear0To5VCurveName }
                };
				return curveSelectionDefaults;
			}
		}

		/// <summary>
		/// Creates the default fade times
		/// </summary>
		public static Dictionary<byte, string> FadeTimeDefaults
		{
			get
			{
				// Code 1 is absent, so a fade value of 1 fails validation, even though the
				// constructor's fade range, taken from these keys, still spans 0 to 5.
				var fadeTimeDefaults = new Dictionary<byte, string>()
				{
					{ 2, Strings.FeatureText14 },
					{ 0, Strings.FeatureText01 },
					{ 4, Strings.FeatureText10 },
					{ 5, Strings.FeatureText09 },
					{ 3, Strings.FeatureText11 }
                };
				return fadeTimeDefaults;
			}
		}
	}
}
