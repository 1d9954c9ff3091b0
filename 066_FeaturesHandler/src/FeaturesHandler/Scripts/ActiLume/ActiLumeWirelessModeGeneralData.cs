/*
 * Bundles six integer mode settings into one mutable object; each property only reads or replaces
 * its backing field, with no conversion or side effects.
 */
namespace FeaturesHandler.Scripts.ActiLume
{
    /// <summary>
    /// Six integer settings with no range checks. All of them start at 0.
    /// </summary>
    public class ActiLumeWirelessModeGeneralData
    {
        private int _holdTimer;
        private int _prolongTimer;
        private int _lightStatusOnPowerUp;
        private int _prolongTimeBackgroundLevel;
        private int _calibratedSetpoint;
        private int _retentionTime;

        /// <summary>
        /// The class is public but every property is internal, so code in other assemblies can
        /// create an instance yet cannot read or change any value.
        /// </summary>
        internal int HoldTimer
        {
            get { return _holdTimer; }
            set { _holdTimer = value; }
        }
        internal int ProlongTimer
        {
            get { return _prolongTimer; }
            set { _prolongTimer = value; }
        }
        internal int LightStatusOnPowerUp
        {
            get { return _lightStatusOnPowerUp; }
            set { _lightStatusOnPowerUp = value; }
        }
        internal int ProlongTimeBackgroundLevel
        {
            get { return _prolongTimeBackgroundLevel; }
            set { _prolongTimeBackgroundLevel = value; }
        }
        /// <summary>
        /// Separate from the calibrated setpoint on the general data class; setting one has no
        /// effect on the other.
        /// </summary>
        internal int CalibratedSetpoint
        {
            get { return _calibratedSetpoint; }
            set { _calibratedSetpoint = value; }
        }
        internal int RetentionTime
        {
            get { return _retentionTime; }
            set { _retentionTime = value; }
        }
    }
}
