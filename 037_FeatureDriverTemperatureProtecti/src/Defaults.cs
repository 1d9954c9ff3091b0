/// <summary>
/// Default values and limits of the feature's settings, used until the device's properties give
/// its own. Temperatures in degrees, dim level in percent; a shutdown of 255 means no shutdown.
/// </summary>
internal static class Defaults
{
    internal static class DriverTemperatureProtection
    {
        internal const bool HasShutdownValue = true;

        internal const int MinStartDim = 0;
        internal const int MaxStartDim = 150;
        internal const int StartDim = 50;

        internal const int MinStopDim = 0;
        internal const int MaxStopDim = 150;
        internal const int StopDim = 140;

        internal const int MinShutDown = 0;
        internal const int MaxShutDown = 255;
        internal const int Shutdown = 255;

        internal const int MinDimLevel = 10;
        internal const int MaxDimLevel = 100;
        internal const int DimLevel = 10;
    }
}
