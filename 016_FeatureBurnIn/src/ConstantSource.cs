// Placeholder for the burn-in scripts' hidden constant table: the real values are not in the
// source, so each read gives back the index it was asked for.
internal static class ConstantSource
{
    internal static int cu(int index)
    {
        return index;
    }

    internal static int GetInt32(int index)
    {
        return index;
    }
}
