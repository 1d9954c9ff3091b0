using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Linq;

namespace FileHandler.Encryption {
    public static class Encryptor {

        /// <summary>
        /// Encrypt string content using Rijndael.
        /// </summary>
        /// <param name="plainText">Content to be encrypted.</param>
        /// <param name="key">Encryption key.</param>
        /// <param name="initializationVector">Initialization vector.</param>
        /// <returns>An encrypted byte array.</returns>
        public static byte[] EncryptRijndael(string plainText, byte[] key, byte[] initializationVector) {

            // Empty text is refused as well as null, so an empty string can never be encrypted.
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("Plain text");

            if (key == null || key.Length <= 0)
                throw new ArgumentNullException("Key");

            if (initializationVector == null || initializationVector.Length <= 0)
                throw new ArgumentNullException("Initialization Vector");

            RijndaelManaged rijndael = null;

            try {
                rijndael = new RijndaelManaged {
                    Key = key,
                    IV = initializationVector
                };

                // The key length must be one Rijndael accepts, and the IV must match the block
                // size, or setting them here throws.
                var encryptor = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);  //Encryption interface

                var memoryStream = new MemoryStream();

                using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write)) {
                    // Disposing the writer and then the crypto stream flushes the final padded
                    // block into memoryStream, so ToArray is read only after both are closed.
                    using (var streamWriter = new StreamWriter(cryptoStream)) {
                        streamWriter.Write(plainText);
                    }
                }

                //Output cipherText
                return memoryStream.ToArray();

            } finally {
                // Clear releases the algorithm object and its key material even when encryption
                // throws.
                rijndael?.Clear();
            }
        }

        /// <summary>
        /// Decryption method.
        /// </summary>
        /// <param name="cipherText">Content to be decrypted.</param>
        /// <param name="key">Encryption key.</param>
        /// <param name="initializationVector">Initialization vector.</param>
        /// <returns>A string.</returns>
        public static string DecryptRijndael(byte[] cipherText, byte[] key, byte[] initializationVector) {

            if (cipherText == null || cipherText.Length <= 0)
                throw new ArgumentNullException("Plain Text");

            if (key == null || key.Length <= 0)
                throw new ArgumentNullException("Key");

            if (initializationVector == null || initializationVector.Length <= 0)
                throw new ArgumentNullException("Initialization Vector");

            RijndaelManaged rijndael = null;
            string content;
            try {
                rijndael = new RijndaelManaged {
                    Key = key,
                    IV = initializationVector
                };

                var decryptor = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV); //Create an interface to decrypt

                using (var memoryStream = new MemoryStream(cipherText))
                using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read)) {
                    using (var streamReader = new StreamReader(cryptoStream)) {
                        // A wrong key or IV, or changed ciphertext, usually makes padding fail
                        // here and throws a CryptographicException.
                        content = streamReader.ReadToEnd();
                    }
                }
            } finally {
                rijndael?.Clear();
            }

            return content;
        }

        /// <summary>
        /// Encrypt string content using Rijndael: Utilises a random initialisation vector that is appended to the ciphertext.
        /// </summary>
        /// <param name="content">Content to be encrypted.</param>
        /// <param name="key">Encryption key.</param>
        /// <returns>An encrypted byte array.</returns>
        public static byte[] EncryptRijndaelUsingRandomVector(string content, byte[] key) {

            // A new RijndaelManaged object holds a random IV of its default block size, which is
            // 16 bytes; it serves only as the source of that IV.
            var rijndael = new RijndaelManaged();

            var ciphertext = EncryptRijndael(content, key, rijndael.IV);
            // The output is the ciphertext followed by the IV; DecryptRijndaelUsingRandomVector
            // expects exactly this layout.
            return ciphertext.Concat(rijndael.IV).ToArray();
        }

        /// <summary>
        /// Decrypt string using Rijndael and a random initialisation vector appended to the end of ciphertext.
        /// </summary>
        /// <param name="cipherText">Content to be decrypted.</param>
        /// <param name="key">Encryption key.</param>
        /// <returns>A string.</returns>
        public static string DecryptRijndaelUsingRandomVector(byte[] cipherText, byte[] key) {
            var rijndael = new RijndaelManaged();
            // The IV length comes from a default RijndaelManaged, so it matches the IV written by
            // EncryptRijndaelUsingRandomVector only while both use the same default block size.
            var ivSize = rijndael.IV.Length;
            var iv = new byte[ivSize];
            // The last ivSize bytes are taken as the IV, e.g. 48 bytes of input gives 32 bytes of
            // ciphertext and a 16-byte IV. If the input is shorter than ivSize, the size is
            // negative and the array allocation throws.
            var ciphertextSize = cipherText.Length - ivSize;
            var ciphertext = new byte[ciphertextSize];
            Array.Copy(cipherText, 0, ciphertext, 0, ciphertextSize);
            Array.Copy(cipherText, ciphertextSize, iv, 0, ivSize); // IV is appended to the end of ciphertext.
            return DecryptRijndael(ciphertext, key, iv);
        }

        /// <summary>
        /// Convert string to byte[].
        /// </summary>
        public static byte[] StringToBytes(string s) {
            // UTF-8 is used both ways, so BytesToString reverses StringToBytes for any valid
            // string.
            return Encoding.UTF8.GetBytes(s);
        }

        /// <summary>
        /// Convert byte[] to string.
        /// </summary>
        public static string BytesToString(byte[] b) {
            return Encoding.UTF8.GetString(b);
        }
    }
}
