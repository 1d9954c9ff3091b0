namespace FeaturesHandler.Scripts.ActiLume
{
    public class ActiLumeWirelessModeGroupData
    {
        private int _occupancyMode;

        /// <summary>
        /// It defaults to 0 and has no range check.
        /// </summary>
        internal int OccupancyMode
        {
            get { return _occupancyMode; }
            set { _occupancyMode = value; }
        }
    }
}
