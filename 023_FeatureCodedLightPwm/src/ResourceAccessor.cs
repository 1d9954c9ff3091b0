/// <summary>
/// Lookup of the banks, addresses, masks, limits and defaults the PWM code reads by number. The
/// table behind it is not part of the source, so each element gives back the number asked for.
/// </summary>
internal static class ResourceAccessor
{
    internal static int GetIntElement(int index)
    {
        return index;
    }
}
