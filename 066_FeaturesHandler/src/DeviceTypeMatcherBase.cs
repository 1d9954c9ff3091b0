/// <summary>
/// Gives resolvers an exact, case-sensitive type-name test against one resolved string.
/// </summary>
internal class DeviceTypeMatcherBase
{
	protected static bool IsActiLumeDeviceType(string typeName)
	{
		return typeName == StringResolver.GetString(8148);
	}
}
