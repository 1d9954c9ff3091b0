/*
 * Fixed, stateless defaults for the wired general settings. Each integer default calls
 * ResourceReader.GetInt on every read and keeps no cached copy. Both local sensing flags are
 * always true, and the two reporting flags are derived from enum values.
 */
using FeaturesHandler.ViewModel;

namespace FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.ActiLumeWiredDefaults
{
    public class ActiLumeWiredGeneralDaliZentevikDefaults_2_0 : IActiLumeWiredGeneralDeviceSpecificDefaults
    {
        public int Configuration => ResourceReader.GetInt(4);

        public int Mode => ResourceReader.GetInt(4);

        public int IrChannel => ResourceReader.GetInt(0);

        public int Region => ResourceReader.GetInt(0);

        public int OccupancySharing => ResourceReader.GetInt(4);

        public bool LocalDaylightSensing => true;

        public bool LocalPresenceSensing => true;

        public int PresenceSensorSensitivity => ResourceReader.GetInt(0);

        public int CalibratedSetpoint => ResourceReader.GetInt(105);

        public int NightModeHoldTime => ResourceReader.GetInt(3);

        public int NightModeBackgroundLevel => ResourceReader.GetInt(3);

        public int NightModeProlongTime => ResourceReader.GetInt(4);

        /// <summary>
        /// True only when the underlying value of the Inactive member is 1; DaliOccupancyReporting
        /// below uses the same test on its own enum.
        /// </summary>
        public bool SendHvacMessages => (int)ActiLumeWiredGeneralViewModelData.Type.SendHvacMessages.Inactive == 1;

        public bool DaliOccupancyReporting => (int)ActiLumeWiredGeneralViewModelData.Type.DaliOccupancyReporting.Inactive == 1;
    }
}
