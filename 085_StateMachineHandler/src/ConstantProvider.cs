// Placeholder for the state machines' hidden number table (an application profile, a flag): the
// real values are not in the source, so each read gives back the number asked for.
internal static class ConstantProvider
{
    internal static int GetValue(int index)
    {
        return index;
    }
}
