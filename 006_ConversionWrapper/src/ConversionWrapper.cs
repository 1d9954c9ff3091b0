/*
 * Wraps a native encrypt/decrypt routine with hex-string conversion, and reads a Windows FIPS
 * algorithm policy flag from the registry. Convert sends bytes to the native AESEncryptDecrypt
 * call and hex-encodes the result, and DeConvert parses hex back to bytes and runs the same call
 * with revert set. Each native result pointer is copied into managed memory and then released with
 * FreeAllocatedMem.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Runtime.InteropServices;
using Stuffs;
using Microsoft.Win32;

namespace ConversionWrapper
{
    public static class ConversionWrapper
    {
        /// <summary>
        /// Returns false only when the FipsAlgorithmPolicy key exists and its Enabled value reads
        /// "0"; a missing key or value yields true.
        /// </summary>
        public static bool ValidateAlgorithmPolicy()
        {
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Lsa\FipsAlgorithmPolicy\");
            bool result = true;
            if (rk != null)
            {
                if (rk.GetValue("Enabled") != null)
                    if (rk.GetValue("Enabled").ToString().Equals("0"))
                        result = false;
            }
            return result;
        }
    }

    public static class ConversionDllWrapper
    {
        #region Public_Function

        public static string Convert(byte[] input)
        {
            var byteArray = Cryptify(input, false, input.Length);
            var output = Utility.Conversion.ParseByteArrayToHexString(byteArray);
            return output;
        }

        public static byte[] DeConvert(string input)
        {
            byte[] byteArray = null;

            Utility.Conversion.TryParseHexStringToByteArray(input, out byteArray);
            // The hex-decoded bytes go through the native call with revert set to true, the
            // reverse of Convert(byte[]).
            var output = Cryptify(byteArray, true, byteArray.Length);
            return output;
        }
        #endregion
        #region Private_Function
        public static string Convert(string input, bool revert)
        {
            if (!revert)
            {
                // With revert false, the hex input is first decoded to UTF-8 text before the
                // native call.
                input = System.Text.Encoding.UTF8.GetString(Utility.Conversion.ParseHexStringToByteArray(input));
            }

            int dwSrcLen = input.Length;
            IntPtr outptr = IntPtr.Zero;
            string output = null;

            // dwSrcLen goes in as the input length and comes back as the result length used to
            // read the ANSI string.
            outptr = DllImportMethods.AESEncryptDecrypt(input, revert, ref dwSrcLen);

            output = Marshal.PtrToStringAnsi(outptr, dwSrcLen);

            // The native buffer is freed before the null check, so it is released on the throwing
            // path too.
            DllImportMethods.FreeAllocatedMem(outptr);

            if (output == null)
                throw new ContextMarshalException("FAILED ALLOCATION");

            if (revert)
            {
                output = Utility.Conversion.ParseByteArrayToHexString(System.Text.Encoding.UTF8.GetBytes(output));
            }

            return output;
        }

        #endregion

        #region Private_Static_Function
        #region Cryptify
        private static byte[] Cryptify(byte[] input, bool revert, int length)
        {
            byte[] output = null;
            var outptr = DllImportMethods.AESEncryptDecrypt(input, revert, input.Length);
            output = new byte[length];
            // Exactly length bytes are copied, so the result is read as the same size as the input
            // for both callers.
            Marshal.Copy(outptr, output, 0, length);
            DllImportMethods.FreeAllocatedMem(outptr);
            return output;
        }
        #endregion
        #endregion
    }
}
