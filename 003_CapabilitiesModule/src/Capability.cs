/// <summary>
/// A capability a device reports by one bit of a capability byte. The values come from the
/// part's value table.
/// </summary>
internal enum Capability
{
}
