// Stand-in for the maker's ZALRELIN library (not in the repo): AES text encryption.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ZALRELIN
{
    /// <summary>
    /// Encrypts text with AES-256 (CBC, PKCS7) under a key derived from the key text by SHA-256.
    /// The result is Base64 of a random IV followed by the cipher text. Callers that pass no key
    /// use the library's own key.
    /// </summary>
    public static class AES
    {
        private const string LibraryKey = "ZALRELIN.AES.LibraryKey";

        public static string AESEncrypt(string plainText, string key = LibraryKey)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = DeriveKey(key);
                aes.GenerateIV();
                using (var output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(data, 0, data.Length);
                    }
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        public static string AESDecrypt(string cipherText, string key = LibraryKey)
        {
            if (string.IsNullOrEmpty(cipherText))
                return string.Empty;
            byte[] data = Convert.FromBase64String(cipherText);
            using (Aes aes = Aes.Create())
            {
                aes.Key = DeriveKey(key);
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (var input = new MemoryStream(data, iv.Length, data.Length - iv.Length))
                using (var crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(crypto, Encoding.UTF8))
                    return reader.ReadToEnd();
            }
        }

        private static byte[] DeriveKey(string key)
        {
            using (SHA256 sha = SHA256.Create())
                return sha.ComputeHash(Encoding.UTF8.GetBytes(key));
        }
    }
}
