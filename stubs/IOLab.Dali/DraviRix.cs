// Stand-in for the second vendor DALI SDK (DraviRix): the constants and return code the DALI
// communication module names. Command ids are in the module's numbering (see IOLab.Dali).
namespace DraviRix.DaliwayCore.Utilities
{
    public static class Constants
    {
        /// <summary>
        /// "No short address"; stored as short address it deletes it.
        /// </summary>
        public const int MASK = 0xFF;

        /// <summary>
        /// A short address travels in a data byte as (address &lt;&lt; BIT_SHIFT) + ADDRESS_BIT.
        /// </summary>
        public const int BIT_SHIFT = 1;
        public const int ADDRESS_BIT = 1;

        /// <summary>
        /// SET SHORT ADDRESS; its data byte is stored in DTR0 first.
        /// </summary>
        public const int SET_SHORT_ADDRESS = 0x80;

        /// <summary>
        /// ENABLE DEVICE TYPE (special command) with the device type as data.
        /// </summary>
        public const int APPLICATION_CONTROLLER_ENABLE = 0x110;
        public const byte DALI_DEVICE_TYPE = 6;
    }
}

namespace DraviRix.DaliInterface
{
    public enum DaliReturnCode
    {
        Ok = 0
    }
}
