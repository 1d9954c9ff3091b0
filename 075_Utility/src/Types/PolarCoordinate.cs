/*
 * Holds an angle as degrees, minutes and seconds and converts it to a single decimal number of
 * degrees.
 */
using System;

namespace Utility.Types
{
    public class PolarCoordinate
    {
        public PolarCoordinate(decimal degrees, decimal minutes, decimal seconds)
        {
            Degrees = degrees;
            Minutes = minutes;
            Seconds = seconds;
        }

        public decimal Degrees { get; set; }
        public decimal Minutes { get; set; }
        public decimal Seconds { get; set; }

        public decimal ToSingleDecimal()
        {
            // Negative minutes or seconds are rejected because the sign of the angle is carried by
            // Degrees alone.
            if (Minutes < 0)
                throw new InvalidOperationException("Cannot convert minutes with a value less than zero to a single decimal.");

            if (Seconds < 0)
                throw new InvalidOperationException("Cannot convert seconds with a value less than zero to a single decimal.");

            // Minutes and seconds take the sign of Degrees: 10°30'36" gives 10 + 0.5 + 0.01 =
            // 10.51, and -10°30'36" gives -10.51.
            if (Degrees >= 0)
                return Degrees + Minutes / 60 + Seconds / 3600;

            return Degrees - Minutes / 60 - Seconds / 3600;
        }
    }
}
