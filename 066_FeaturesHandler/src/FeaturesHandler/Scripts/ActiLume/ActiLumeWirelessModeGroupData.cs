namespace FeaturesHandler.Scripts.ActiLume
{
    public class ActiLumeWirelessModeGroupData
    {
        private int _groupAddress;

        /// <summary>
        /// The property is named GroupIndex but is stored in _groupAddress. It defaults to 0 and
        /// has no range check.
        /// </summary>
        internal int GroupIndex
        {
            get { return _groupAddress; }
            set { _groupAddress = value; }
        }
    }
}
