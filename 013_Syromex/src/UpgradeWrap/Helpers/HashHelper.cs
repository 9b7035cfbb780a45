/*
 * Computes MD5 digests of bytes, streams, strings and files. It uses the platform MD5 provider and
 * falls back to the BouncyCastle MD5Digest when creating or using that provider throws
 * InvalidOperationException. The string and file forms return the 16-byte digest as 32 lowercase
 * hex characters through ToHexString.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto.Digests;

namespace Syromex.UpgradeWrap.Helpers
{
    internal static class HashHelper
    {
        public static byte[] ComputeMD5(byte[] buffer)
        {
            try
            {
                using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
                {
                    return md5.ComputeHash(buffer);
                }
            }
            catch (System.InvalidOperationException)
            {
                // The fallback yields the same 16-byte digest, fed through BlockUpdate and
                // finished with DoFinal into a buffer sized by GetDigestSize.
                MD5Digest hash = new MD5Digest();
                hash.BlockUpdate(buffer, 0, buffer.Length);
                byte[] result = new byte[hash.GetDigestSize()];
                hash.DoFinal(result, 0);
                return result;
            }
        }

        public static byte[] ComputeMD5(Stream stream)
        {
            try
            {
                using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
                {
                    return md5.ComputeHash(stream);
                }
            }
            catch (System.InvalidOperationException)
            {
                // The fallback reads 4096-byte blocks from the stream's current position until
                // Read returns 0.
                MD5Digest hash = new MD5Digest();
                int read;
                byte[] buffer = new byte[4096];
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    hash.BlockUpdate(buffer, 0, read);
                }
                byte[] result = new byte[hash.GetDigestSize()];
                hash.DoFinal(result, 0);
                return result;
            }
        }

        /// <summary>
        /// The hash depends on the encoding: the same text hashed as UTF-8 and as UTF-16 gives
        /// different hex strings.
        /// </summary>
        public static string ComputeMD5(string value, Encoding encoding)
        {
            return HashHelper.ComputeMD5(encoding.GetBytes(value)).ToHexString();
        }

        public static string ComputeFileMD5(string fileName)
        {
            // FileShare.ReadWrite lets the hash be taken while another process has the file open
            // for writing.
            using (var file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return ComputeMD5(file).ToHexString();
            }           
        }
    }
}
