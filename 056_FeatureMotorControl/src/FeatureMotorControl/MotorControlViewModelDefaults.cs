/*
 * Builds a lookup from byte codes to localized display strings, apparently for a speed-unit
 * choice, with each key read from ResourceTable and cast to byte.
 */
using System.Collections.Generic;

namespace FeatureMotorControl
{
    public static class MotorControlViewModelDefaults
    {
        /// <summary>
        /// Each read of this property builds and returns a new dictionary, so callers that change
        /// the result do not affect later reads. If two table reads cast to the same byte, the
        /// collection initializer's Add throws ArgumentException when the property is read.
        /// </summary>
        public static Dictionary<byte, string> SpeedUnitsDefaults
        {
            get
            {
                Dictionary<byte, string> speedUnits = new Dictionary<byte, string>()
                {
                    { (byte)ResourceTable.ReadInt(4),  Strings.LocalizedString27 },
                    { (byte)ResourceTable.ReadInt(6),  Strings.LocalizedString28 },
                    { (byte)ResourceTable.ReadInt(0),  Strings.LocalizedString35 },
                    { (byte)ResourceTable.ReadInt(8),  Strings.LocalizedString36 },
                    { (byte)ResourceTable.ReadInt(1),  Strings.LocalizedString37 },
                    { (byte)ResourceTable.ReadInt(10), Strings.LocalizedString38 },
                    { (byte)ResourceTable.ReadInt(13), Strings.LocalizedString39 },
                    { (byte)ResourceTable.ReadInt(11), Strings.LocalizedString40 },
                    { (byte)ResourceTable.ReadInt(7),  Strings.LocalizedString41 },
                    { (byte)ResourceTable.ReadInt(12), Strings.LocalizedString42 },
                    { (byte)ResourceTable.ReadInt(5),  Strings.LocalizedString29 },
                    { (byte)ResourceTable.ReadInt(20), Strings.LocalizedString30 },
                    { (byte)ResourceTable.ReadInt(21), Strings.LocalizedString31 },
                    { (byte)ResourceTable.ReadInt(22), Strings.LocalizedString32 },
                    { (byte)ResourceTable.ReadInt(23), Strings.LocalizedString33 },
                    { (byte)ResourceTable.ReadInt(24), Strings.LocalizedString34 }
                };
                return speedUnits;
            }
        }
    }
}
