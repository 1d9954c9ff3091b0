// Placeholder for the interface-selection plug-in's hidden constant table: the real values are not
// in the source, so each read gives back the number it was asked for.
internal static class ConstantTable
{
    internal static int bv(int index)
    {
        return index;
    }
}
