using System;
using System.Linq;

namespace Utility
{
    public static class Calculation
    {
        /// <summary>
        /// Beta-model thermistor conversion referenced to 25 °C (298.15 K), where resistanceValue
        /// is the nominal resistance; seriesResistor is added to the result.
        /// </summary>
        public static double TemperatureToResistanceDouble(double temp, int betaValue, int resistanceValue, int seriesResistor = 0)
        {
            // Holds kelvin despite the name; the Beta equation needs absolute temperature.
            var degC = temp + 273.15;
            var r = resistanceValue * Math.Pow(Math.E, (betaValue * ((1 / degC) - (1 / 298.15))));
            return r + seriesResistor;
        }

        public static double ResistanceToTemperatureDouble(double r, int betaValue, int resistanceValue, int seriesResistor = 0)
        {
            // Removes the series resistor first, so the log sees only the thermistor; a value at
            // or below seriesResistor gives NaN or -infinity from Math.Log.
            var r_value = r - seriesResistor;
            var r_natural = Math.Log(r_value / resistanceValue, Math.E);

            return (1 / (r_natural / betaValue + 1.0 / 298.15)) - 273.15;
        }

        public static int TemperatureToResistance(double temp, int betaValue, int resistanceValue, int seriesResistor = 0)
        {
            // Ceiling rounds up, so 9999.2 ohms becomes 10000 and -0.4 °C becomes 0.
            return (int)Math.Ceiling(TemperatureToResistanceDouble(temp, betaValue, resistanceValue, seriesResistor));
        }

        public static int ResistanceToTemperature(double r, int betaValue, int resistanceValue, int seriesResistor = 0)
        {
            return (int)Math.Ceiling(ResistanceToTemperatureDouble(r, betaValue, resistanceValue, seriesResistor));
        }

        /// <summary>
        /// Two's-complement checksum: adding every byte plus the result gives 0 mod 256. Bytes 0x01
        /// and 0x02 give 0xFD.
        /// </summary>
        public static byte CalculateCheckSum(byte[] array, params byte[] extendedData)
        {
            var list = array.Concat(extendedData).ToList();
            byte checkSum = 0;
            // Byte subtraction wraps modulo 256 in unchecked context.
            list.ForEach(x => checkSum -= x);
            return checkSum;
        }

        /// <summary>
        /// Bitwise CRC with polynomial 0x1021 and zero start that shifts message bits into the low
        /// end; the result differs from the table-driven CalculateCrc16Ccitt below.
        /// </summary>
        public static ushort CalculateFluoCrc(byte[] data)
        {
            byte x;
            ushort crc = 0;

            unchecked
            {
                foreach (byte t in data)
                {
                    x = t;

                    for (var i = 0; i < 8; i++)
                    {
                        // Captured before shifting because the feedback decision uses the bit
                        // shifted out.
                        var previous = crc;
                        crc = (ushort)(crc << 1);
                        if ((x & 0x80) != 0) crc = (ushort)(crc | 0x01);
                        if ((previous & 0x8000) != 0) crc = (ushort)(crc ^ 0x1021);
                        x = (byte)(x << 1);
                    }
                }
            }
            return crc;
        }

        /// <summary>
        /// Reflected 8-bit CRC, LSB first, with reversed polynomial 0x8C and zero start.
        /// </summary>
        public static byte Calculate8BitPolynomialCrc(byte[] data)
        {
            byte eret;
            byte[] i = data;
            byte crc = 0;

            unchecked
            {
                for (var k = 0; k < i.Length; k++)
                {
                    eret = i[k];
                    for (var r = 0; r < 8; r++)
                    {
                        if (((eret ^ crc) & 0x01) != 0)
                        {
                            eret = (byte)(eret >> 1);
                            crc = (byte)(crc >> 1);
                            crc = (byte)(crc ^ 0x8C);
                        }
                        else
                        {
                            eret = (byte)(eret >> 1);
                            crc = (byte)(crc >> 1);
                        }
                    }

                }
            }
            return crc;
        }

        public static byte Calculate8BitPolynomialCrcWithInversedOutput(byte[] data)
        {
            return (byte)~Calculate8BitPolynomialCrc(data);
        }

        /// <summary>
        /// Plain sum of bytes truncated to 16 bits; overflow wraps silently.
        /// </summary>
        public static ushort Calculate16BitAdditiveCrc(byte[] data)
        {
            ushort crc = 0;

            unchecked
            {
                foreach (var c in data)
                {
                    crc += c;
                }
            }
            return crc;
        }

        /// <summary>
        /// Reflected 16-bit CRC with polynomial 0xA001 and start 0xFFFF; an empty array returns
        /// 0xFFFF.
        /// </summary>
        public static ushort Calculate16BitCrc(byte[] data)
        {
            byte j;
            ushort crc = 0xFFFF;

            unchecked
            {
                var dataenumerator = data;
                for (var i = 0; i < dataenumerator.Length; i++)
                {
                    j = dataenumerator[i];
                    for (var r = 0; r < 8; r++)
                    {
                        if (((j ^ crc) & 0x01) != 0)
                        {
                            j >>= 0x01;
                            crc >>= 0x01;
                            crc = (ushort)(crc ^ 0xA001);
                        }
                        else
                        {
                            j >>= 0x01;
                            crc >>= 0x01;
                        }
                    }

                }
            }
            return crc;
        }

        public static ushort CalculateCrc16Ccitt(byte[] data)
        {
            ushort crc;
            // The table is rebuilt on every call, so each call costs 256 × 8 steps before reading
            // data.
            ushort[] crctbl = new ushort[256];

            unchecked
            {
                for (var i = 0; i < 256; i++)
                {
                    crc = (ushort)(i << 8);
                    for (var k = 0; k < 8; k++)
                    {
                        if ((crc & 0x8000) != 0)
                        {
                            crc <<= 0x01;
                            crc ^= 0x1021;
                        }
                        else
                        {
                            crc <<= 0x01;
                        }
                    }

                    crctbl[i] = crc;
                }

                crc = 0;

                for (var i = 0; i < data.Length; i++)
                {
                    // The high byte of crc XOR the next data byte indexes the table; MSB-first,
                    // zero start, so empty input returns 0.
                    crc = (ushort)((crc << 8) ^ crctbl[((crc >> 8) ^ data[i]) & 0xFF]);
                }
            }
            return crc;
        }

        public static bool IsEven(int number)
        {
            return number % 2 == 0;
        }

        /// <summary>
        /// Julian date of noon UTC on 1 January 2000 (J2000.0), the epoch of the sunrise equation.
        /// </summary>
        private const double J2000 = 2451545.0;

        /// <summary>
        /// The solar midpoint of the night from 1 to 2 January at a place (degrees, north and east
        /// positive): halfway between that sunset and the next sunrise, in local time (the time
        /// zone's hours, one more with daylight saving). It is worked out for 1-2 January 2000, the
        /// sunrise equation's epoch; the calendar keeps the seasons on their days, so another year
        /// moves it by seconds only. Schedules keep their times on the first days of the first month
        /// there is, so the result lies there: on day 1 in the evening, on day 2 after midnight.
        /// False where the sun does not set or does not rise that night.
        /// </summary>
        public static bool CalculateMidpoint(decimal latitude, decimal longitude, int timeZone, out DateTime midpoint, bool daylightSaving)
        {
            midpoint = default(DateTime);
            if (!SunriseAndSunset(0, (double)latitude, (double)longitude, out _, out var sunset) ||
                !SunriseAndSunset(1, (double)latitude, (double)longitude, out var sunrise, out _))
            {
                return false;
            }

            // Hours from midnight UTC at the start of 1 January, then from local midnight.
            var hours = ((sunset + sunrise) / 2 - J2000) * 24 + 12 + timeZone + (daylightSaving ? 1 : 0);
            midpoint = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, 1).AddHours(hours);
            return true;
        }

        /// <summary>
        /// The sunrise equation: Julian dates of sunrise and sunset on the given day after
        /// 1 January 2000 (day 0). False where the sun stays above or below the horizon all day.
        /// </summary>
        private static bool SunriseAndSunset(int day, double latitude, double longitude, out double sunrise, out double sunset)
        {
            sunrise = sunset = 0;
            var meanSolarTime = day - longitude / 360;
            var meanAnomaly = (357.5291 + 0.98560028 * meanSolarTime) % 360;
            var equationOfCentre = 1.9148 * SinDegrees(meanAnomaly) + 0.0200 * SinDegrees(2 * meanAnomaly) +
                                   0.0003 * SinDegrees(3 * meanAnomaly);
            // 102.9372 is the argument of the perihelion.
            var eclipticLongitude = (meanAnomaly + equationOfCentre + 180 + 102.9372) % 360;
            var solarTransit = J2000 + meanSolarTime + 0.0053 * SinDegrees(meanAnomaly) -
                               0.0069 * SinDegrees(2 * eclipticLongitude);
            var sinDeclination = SinDegrees(eclipticLongitude) * SinDegrees(23.4397);
            var cosDeclination = Math.Cos(Math.Asin(sinDeclination));
            // The sun's centre 0.833 degrees below the horizon: refraction and the sun's radius.
            var cosHourAngle = (SinDegrees(-0.833) - SinDegrees(latitude) * sinDeclination) /
                               (Math.Cos(latitude * Math.PI / 180) * cosDeclination);
            if (cosHourAngle < -1 || cosHourAngle > 1)
            {
                return false;
            }

            var hourAngle = Math.Acos(cosHourAngle) * 180 / Math.PI;
            sunrise = solarTransit - hourAngle / 360;
            sunset = solarTransit + hourAngle / 360;
            return true;
        }

        private static double SinDegrees(double degrees)
        {
            return Math.Sin(degrees * Math.PI / 180);
        }
    }
}
