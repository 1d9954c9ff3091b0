/*
 * Holds fixed key strings for the outdoor schedule's parameters; each getter returns its literal,
 * and MTPOutdoorSchedule uses three of them as keys for its child parameters.
 */
namespace FeaturesHandler.ViewModel
{
    public static class MTPOutdoorParameters
    {
        public static string SelectedResistance { get { return "SelectedResistance"; } }
        public static string TempStartDim { get { return "TempStartDim"; } }
        public static string TempStopDim { get { return "TempStopDim"; } }
        public static string Schedule { get { return "Schedule"; } }
        public static string DimLevel { get { return "DimLevel"; } }
        
    }
}
