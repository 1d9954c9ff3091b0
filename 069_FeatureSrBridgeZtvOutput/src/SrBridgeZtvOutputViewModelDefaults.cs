/*
 * Supplies default data through static properties, each of which builds a new collection on every
 * read, so changing a returned collection has no effect on later reads. ZtvCurves maps selection
 * bytes to display names. DefaultUserSelectedCurve lists pairs of dim level and voltage in volts,
 * which the view model turns into UserSpecifiedCurve points.
 */
using System;
using System.Collections.Generic;

namespace FeatureSrBridgeZtvOutput
{
    public static class SrBridgeZtvOutputViewModelDefaults
    {
        #region Variables
        /// <summary>
        /// The view model uses these keys for the selection's initial value, Min and Max; 0xFF is
        /// the user-defined entry.
        /// </summary>
        public static Dictionary<byte, string> ZtvCurves
        {
            get
            {
                return new Dictionary<byte, string>
                {
                    { 0, "PWM Set By Panel" },
                    { 1, "SFX Value" },
                    { 3, "AC" },
                    { 10, "AC SREM Status" },
                    { 0xFF, "User Defined" }
                };
            }
        }

        /// <summary>
        /// There are 19 pairs. Each voltage is multiplied by 10 and converted to byte, so a value
        /// converts only up to 25.5 and stays inside the 0 to 100 voltage range only up to 10.0.
        /// </summary>
        public static List<Tuple<byte, double>> DefaultUserSelectedCurve
        {
            get
            {
                return new List<Tuple<byte, double>>
                {
                    new Tuple<byte, double>(1, 0.0),
                    new Tuple<byte, double>(11, 0.0),
                    new Tuple<byte, double>(12, 0.1),
                    new Tuple<byte, double>(19, 0.5),
                    new Tuple<byte, double>(13, 0.7),
                    new Tuple<byte, double>(14, 0.9),
                    new Tuple<byte, double>(15, 1.2),
                    new Tuple<byte, double>(16, 1.7),
                    new Tuple<byte, double>(17, 2.8),
                    new Tuple<byte, double>(18, 3.2),
                    new Tuple<byte, double>(19, 3.6),
                    new Tuple<byte, double>(20, 4.0),
                    new Tuple<byte, double>(21, 4.4),
                    new Tuple<byte, double>(22, 4.8),
                    new Tuple<byte, double>(23, 5.2),
                    new Tuple<byte, double>(24, 5.6),
                    new Tuple<byte, double>(25, 6.0),
                    new Tuple<byte, double>(26, 6.4),
                    new Tuple<byte, double>(100, 7.0)
                };
            }
        }
        #endregion
    }
}
