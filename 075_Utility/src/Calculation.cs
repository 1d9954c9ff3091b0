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
    }
}
