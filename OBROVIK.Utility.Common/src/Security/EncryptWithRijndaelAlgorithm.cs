/*
 * Encrypts strings with AES-CBC under one key, derived by SHA-256 when the type loads, and stores
 * Base64 of the 16-byte IV followed by the cipher text. Decrypt splits that layout back into IV
 * and cipher text under the same key, so values written by Encrypt can be read back.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using OBROVIK.Utility.Common.Security.Abstract;

namespace OBROVIK.Utility.Common.Security
{
    /// <summary>
    /// Rijndael (AES, 128-bit block) encryption of stored secrets: Base64 of a random IV followed by the cipher text.
    /// </summary>
    public class EncryptWithRijndaelAlgorithm : IEncryption
    {
        /// <summary>
        /// SHA-256 yields 32 bytes, so Aes runs with a 256-bit key.
        /// </summary>
        private static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("OBROVIK.Utility.Common.Security"));

        public static IEncryption Instance { get; } = new EncryptWithRijndaelAlgorithm();

        public string Encrypt(string value)
        {
            if (value == null)
            {
                return null;
            }

            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                // A fresh IV on each call makes equal inputs encrypt to different outputs.
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(value);
                // EncryptCbc pads with PKCS7; e.g. 5 bytes become one 16-byte block, so the result
                // is 32 bytes, 44 Base64 characters.
                byte[] cipher = aes.EncryptCbc(plain, aes.IV);
                byte[] result = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, result, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, result, aes.IV.Length, cipher.Length);
                return Convert.ToBase64String(result);
            }
        }

        public string Decrypt(string value)
        {
            // Empty stays empty here, while Encrypt turns an empty string into one padded block.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            byte[] data = Convert.FromBase64String(value);
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                // 16 is the AES block size, the length of the IV that Encrypt wrote in front.
                byte[] iv = new byte[16];
                Buffer.BlockCopy(data, 0, iv, 0, iv.Length);
                byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, iv.Length, data.Length - iv.Length), iv);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
