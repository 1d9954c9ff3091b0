namespace FeatureCodedMains
{
	/// <summary>
	/// Script ids the device's feature description names for the coded-mains script.
	/// </summary>
	internal static class ScriptId
	{
		internal const string DefaultCredentials = nameof(DefaultCredentials);
	}
}
