/*
 * Static helpers that convert between hex text, packed BCD digits, fixed-width big- and
 * little-endian byte arrays and unsigned integers. A separate hook loads named DLLs from a host
 * assembly's embedded resources when the runtime cannot find them itself. The conversions share no
 * state and can be called in any order. Error messages come from the Strings resource class. The
 * loading hook only helps if it is registered before the listed assemblies are first needed, and
 * each call adds one more handler.
 */
namespace Utility
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Text;

    public static class Conversion
    {
        public static bool TryParseHexStringToByteArray(string value, out byte[] result)
        {
            // On failure the caller still receives this one-byte zero array, not null.
            result = new byte[] { 0x00 };

            // Only FormatException and ArgumentException become false; any other exception still
            // propagates.
            try
            {
                result = Conversion.ParseHexStringToByteArray(value);
            }
            catch(FormatException)
            {
                return false;
            }
            catch(ArgumentException)
            {
                return false;
            }

            return true;
        }

        public static byte[] ParseHexStringToByteArray(string value)
        {
            // The empty check runs before dashes are removed, so a string holding only dashes
            // passes it and yields an empty array.
            if(value == string.Empty)
            {
                throw new ArgumentException(Strings.EmptyHexStringArgumentException);
            }

            // Dashes are removed first, so "0A-FF" becomes "0AFF" and parses to {0x0A, 0xFF}.
            value = value.Replace("-", string.Empty);

            // Parity is checked after dash removal, so "A-BC" (three hex digits) is rejected.
            if(value.Length % 2 != 0)
            {
                throw new ArgumentException(Strings.OddLengthHexStringArgumentException);
            }

            byte[] result = new byte[value.Length / 2];

            for(int index = 0; index < value.Length; index += 2)
            {
                try
                {
                    result[index / 2] = Convert.ToByte(value.Substring(index, 2), 16);
                }
                catch(FormatException)
                {
                    // The conversion's own FormatException is replaced by one carrying the
                    // resource message.
                    throw new FormatException(Strings.InvalidHexCharacterFormatException);
                }
            }

            return result;
        }

        /// <summary>
        /// Produces two uppercase digits per byte with no separator, so {0x0A, 0xFF} gives "0AFF"
        /// and an empty array gives "".
        /// </summary>
        public static string ParseByteArrayToHexString(byte[] bytes)
        {
            StringBuilder hex = new StringBuilder();

            for(int index = 0; index < bytes.Length; index++)
            {
                byte check = bytes[index];
                hex.Append(check.ToString("X2"));
            }

            return hex.ToString();
        }

        public static byte[] ConvertUnsignedLongToBcd(ulong numberToConvert, char paddingCharacter = '0')
        {
            // Only the characters '0' to '9' (0x30 to 0x39) are accepted, because the pad
            // character is later parsed as a digit.
            if(paddingCharacter < 0x30 || paddingCharacter > 0x39)
            {
                throw new ArgumentOutOfRangeException(nameof(paddingCharacter), Strings.InvalidPaddingCharacterConversion);
            }

            string unpadded = numberToConvert.ToString(System.Globalization.CultureInfo.InvariantCulture);

            // An odd digit count gets one pad character on the left, so 123 becomes "0123" (or
            // "9123" with pad '9').
            if(!Calculation.IsEven(unpadded.Length))
            {
                unpadded = unpadded.PadLeft(unpadded.Length + 1, paddingCharacter);
            }

            byte[] converted = new byte[unpadded.Length / 2];

            // Each pair of digits packs into one byte with the first digit in the high nybble:
            // "0123" gives {0x01, 0x23}, and zero gives {0x00}.
            for(int index = 0; index < unpadded.Length / 2; index++)
            {
                byte converting = 0x00;
                converting = byte.Parse(unpadded[index * 2].ToString(System.Globalization.CultureInfo.InvariantCulture));
                // A digit is at most 9, so the shifted value is at most 0x90 and fits the byte.
                converting <<= 0x04;
                converting |= byte.Parse(unpadded[(index * 2) + 1].ToString(System.Globalization.CultureInfo.InvariantCulture));
                converted[index] = converting;
            }

            return converted;
        }

        public static byte[] ConvertUnsignedLongToBcdWithLeftPadding(ulong numberToConvert, int arrayLength, char paddingCharacter = '0')
        {
            // Each byte holds two digits, so a number fits only if its decimal digit count is at
            // most twice arrayLength; arrayLength 0 always throws.
            int totalNumberOfPossibleNybbles = arrayLength * 2;
            int neededNybblesForNumberLength = numberToConvert.ToString(System.Globalization.CultureInfo.InvariantCulture).Length;

            if(totalNumberOfPossibleNybbles < neededNybblesForNumberLength)
            {
                throw new ArgumentException(Strings.EncodedNumberLengthExceededByteArrayLength);
            }

            byte[] converted = ConvertUnsignedLongToBcd(numberToConvert, paddingCharacter);
            int byteArrayPoint;
            byte[] byteArrayToReturn = new byte[arrayLength];

            for(byteArrayPoint = 0; byteArrayPoint < byteArrayToReturn.Length; byteArrayPoint += 1)
            {
                // The BCD bytes are right-aligned and the leading bytes are filled, e.g. 123 with
                // length 3 and pad '0' gives {0x00, 0x01, 0x23}.
                if(byteArrayPoint < byteArrayToReturn.Length - converted.Length)
                {
                    byte padding = byte.Parse(paddingCharacter.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    // The pad digit fills both nybbles, so with pad '9' the same example gives
                    // {0x99, 0x91, 0x23}.
                    byteArrayToReturn[byteArrayPoint] = (byte)((padding << 0x04) | padding);
                }
                else
                {
                    byteArrayToReturn[byteArrayPoint] = converted[byteArrayPoint - (byteArrayToReturn.Length - converted.Length)];
                }
            }

            return byteArrayToReturn;
        }

        /// <summary>
        /// Each loop pass writes one fixed position, so the switch order does not matter: 0x1234
        /// gives {0x12, 0x34}.
        /// </summary>
        public static byte[] ToBigEndianByteArray(this ushort value)
        {
            byte[] valueBytes = new byte[2];

            for(int index = 0; index < valueBytes.Length; index++)
            {
                switch(index)
                {
                    case 0:
                        valueBytes[1] = (byte)value;
                        break;

                    case 1:
                        valueBytes[0] = (byte)(value >> 8);
                        break;
                }
            }

            return valueBytes;
        }

        /// <summary>
        /// 0x1234 gives {0x34, 0x12}, least significant byte first.
        /// </summary>
        public static byte[] ToLittleEndianByteArray(this ushort value)
        {
            byte[] valueBytes = new byte[2];

            for(int index = 0; index < valueBytes.Length; index++)
            {
                switch(index)
                {
                    case 0:
                        valueBytes[0] = (byte)value;
                        break;

                    case 1:
                        valueBytes[1] = (byte)(value >> 8);
                        break;
                }
            }

            return valueBytes;
        }

        public static byte[] ToBigEndianByteArray(this uint value)
        {
            byte[] valueBytes = new byte[4];

            for(int index = 0; index < valueBytes.Length; index++)
            {
                switch(index)
                {
                    case 0:
                        valueBytes[3] = (byte)value;
                        break;

                    case 1:
                        valueBytes[2] = (byte)(value >> 8);
                        break;

                    case 2:
                        valueBytes[1] = (byte)(value >> 16);
                        break;

                    case 3:
                        valueBytes[0] = (byte)(value >> 24);
                        break;
                }
            }

            return valueBytes;
        }

        /// <summary>
        /// The cases write in a scrambled order, but the result is plain little-endian: 0x12345678
        /// gives {0x78, 0x56, 0x34, 0x12}.
        /// </summary>
        public static byte[] ToLittleEndianByteArray(this uint value)
        {
            byte[] valueBytes = new byte[4];

            for(int index = 0; index < valueBytes.Length; index++)
            {
                switch(index)
                {
                    case 0:
                        valueBytes[2] = (byte)(value >> 16);
                        break;

                    case 1:
                        valueBytes[3] = (byte)(value >> 24);
                        break;

                    case 2:
                        valueBytes[0] = (byte)value;
                        break;

                    case 3:
                        valueBytes[1] = (byte)(value >> 8);
                        break;
                }
            }

            return valueBytes;
        }

        public static byte ToByte(this bool value) => value == true ? (byte)0x01 : (byte)0x00;

        /// <summary>
        /// This is the inverse of the uint ToBigEndianByteArray and reads the most significant byte
        /// first.
        /// </summary>
        public static uint ToUInt(this byte[] bigEndianBytes)
        {
            if(bigEndianBytes.Length != 4)
            {
                throw new ArgumentOutOfRangeException(nameof(bigEndianBytes), Strings.ByteArrayMustBe4BytesLong);
            }

            uint result = 0;
            int shift = 24;

            // The shift steps through 24, 16, 8 and 0, so the bytes never overlap and the addition
            // acts like OR: {0x12, 0x34, 0x56, 0x78} gives 0x12345678.
            for(int i = 0, j = bigEndianBytes.Length; i < j; i += 1)
            {
                byte check = bigEndianBytes[i];
                result += (uint)check << shift;
                shift -= 8;
            }

            return result;
        }
    }

    public static class AssemblyLoading
    {
        public static void EnableDynamicLoadingForDlls(Assembly assemblyToLoadFrom, List<string> dlls, string embeddedResourcePrefix)
        {
            // The lambda captures the dlls list itself, so later changes to that list affect which
            // names resolve.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                try
                {
                    // Only the simple name before the first comma is compared, case-sensitively,
                    // so version and culture are ignored.
                    if(dlls.Contains(args.Name.Split(',')[0]))
                    {
                        // The resource name is the prefix followed by "dlls\" and the simple name
                        // with ".dll" appended.
                        using(Stream foundDll = assemblyToLoadFrom.GetManifestResourceStream($"{embeddedResourcePrefix}dlls\\{args.Name.Split(',')[0]}.dll"))
                        {
                            // Returning null when no resource exists lets the runtime continue
                            // with its normal failure.
                            return foundDll == null ? (null) : (Assembly.Load(AssemblyLoading.StreamToByteArray(foundDll)));
                        }
                    }

                    return null;
                }
                catch(Exception loadingException)
                {
                    Console.WriteLine(string.Format(Strings.ProblemResolvingAssembly, args.Name), loadingException);
                    return null;
                }
            };
        }

        private static byte[] StreamToByteArray(Stream input)
        {
            // A seekable stream presizes the buffer to its length, while any other stream starts
            // with zero capacity and grows as it is read.
            long length = input.CanSeek == true ? (input.Length) : (0x00);
            using(MemoryStream ms = new MemoryStream((int)length))
            {
                byte[] buffer = new byte[32768];
                int read;

                // The stream is copied in 32 KB chunks until Read returns 0.
                while((read = input.Read(buffer, 0, buffer.Length)) != 0)
                {
                    ms.Write(buffer, 0, read);
                }

                return ms.ToArray();
            }
        }
    }
}
