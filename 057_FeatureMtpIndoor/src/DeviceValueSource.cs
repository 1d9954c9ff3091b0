// Placeholder for the MTP indoor scripts' hidden number table: the real values are not in the
// source, so each read gives back the number it was asked for.
internal static class DeviceValueSource
{
    internal static int fu(int index)
    {
        return index;
    }
}
