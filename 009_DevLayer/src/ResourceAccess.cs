/// <summary>
/// Lookup of the numbers the code reads by index. The table behind it is not part of the source,
/// so each number is the index asked for.
/// </summary>
internal static class ResourceAccess
{
    internal static int GetIntValue(int id)
    {
        return id;
    }
}
