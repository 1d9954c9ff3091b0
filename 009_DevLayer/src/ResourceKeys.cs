/// <summary>
/// Lookup of the resource names and keys the code reads by number. The table behind it is not
/// part of the source, so each name is made from its number alone: "hf" followed by the number,
/// which keeps every key distinct.
/// </summary>
internal static class ResourceKeys
{
    internal static string hf(int id)
    {
        return "hf" + id;
    }
}
