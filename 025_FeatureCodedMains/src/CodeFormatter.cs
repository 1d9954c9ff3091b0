/// <summary>
/// Placeholder for the hidden text table of the coded-mains validator: the real texts are not in
/// the source, so each read gives back the member's name followed by the index.
/// </summary>
internal static class CodeFormatter
{
    internal static string cs(int index)
    {
        return nameof(cs) + index;
    }
}
