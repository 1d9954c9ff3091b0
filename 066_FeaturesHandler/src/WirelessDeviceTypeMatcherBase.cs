/// <summary>
/// Gives derived resolvers three membership tests for a model code, against three, two and three
/// StringResolver strings, compared by exact ordinal equality. A code matching none of them fails
/// all three tests.
/// </summary>
internal class WirelessDeviceTypeMatcherBase
{
	protected static bool MatchesWirelessTypeOne(string llc)
	{
		return ((llc == StringResolver.GetString(7218))
				|| (llc == StringResolver.GetString(7206))
				|| (llc == StringResolver.GetString(7194)));
	}

	protected static bool MatchesWirelessTypeTwo(string llc)
	{
		return ((llc == StringResolver.GetString(7182))
				|| (llc == StringResolver.GetString(7266)));
	}

	protected static bool MatchesWirelessTypeThree(string llc)
	{
		return ((llc == StringResolver.GetString(7254))
				|| (llc == StringResolver.GetString(7242))
				|| (llc == StringResolver.GetString(7358)));
	}
}
