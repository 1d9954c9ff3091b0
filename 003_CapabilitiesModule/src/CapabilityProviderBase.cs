/// <summary>
/// Base of the catalogs and builders that lay out capability and property banks.
/// </summary>
internal class CapabilityProviderBase
{
}
