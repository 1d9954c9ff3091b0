// Stand-in for the native AES library that ConversionWrapper calls through Stuffs.DllImportMethods.
// The library and its key are not in the tree: this does the real work (AES, counter mode, so a value
// keeps its length and one call both encrypts and decrypts) with a key of the stand-in's own. Results
// are handed back in unmanaged memory, as from the native library, and freed by FreeAllocatedMem.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Stuffs
{
    public static class DllImportMethods
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("stand-in aes key");

        // Bytes: the flag only says the direction; counter mode makes both the same operation.
        public static IntPtr AESEncryptDecrypt(byte[] input, bool revert, int length)
        {
            var output = Transform(input, length);
            var ptr = Marshal.AllocHGlobal(Math.Max(output.Length, 1));
            Marshal.Copy(output, 0, ptr, output.Length);
            return ptr;
        }

        // Text: revert encrypts plain text to Base64 text; otherwise Base64 text is decrypted to plain text.
        // length is set to the number of bytes of the text handed back (UTF-8, as Mono hands it), which the caller reads.
        public static IntPtr AESEncryptDecrypt(string input, bool revert, ref int length)
        {
            string output;
            if (revert)
            {
                var plain = Encoding.UTF8.GetBytes(input.Substring(0, length));
                output = Convert.ToBase64String(Transform(plain, plain.Length));
            }
            else
            {
                var cipher = Convert.FromBase64String(input.Substring(0, length));
                output = Encoding.UTF8.GetString(Transform(cipher, cipher.Length));
            }
            length = Encoding.UTF8.GetByteCount(output);
            return Marshal.StringToHGlobalAnsi(output);
        }

        public static void FreeAllocatedMem(IntPtr pointer)
        {
            Marshal.FreeHGlobal(pointer);
        }

        private static byte[] Transform(byte[] input, int length)
        {
            var output = new byte[length];
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                aes.Key = Key;
                using (var encryptor = aes.CreateEncryptor())
                {
                    var counter = new byte[16];
                    var stream = new byte[16];
                    for (int i = 0; i < length; i++)
                    {
                        if (i % 16 == 0)
                        {
                            BitConverter.GetBytes((long)(i / 16)).CopyTo(counter, 0);
                            encryptor.TransformBlock(counter, 0, 16, stream, 0);
                        }
                        output[i] = (byte)(input[i] ^ stream[i % 16]);
                    }
                }
            }
            return output;
        }
    }
}
