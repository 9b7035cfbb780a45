/*
 * Turns a resource stream into a byte array according to its header. The first byte, bitwise
 * inverted, holds flags: bit 2 selects DES decryption and bit 8 Deflate decompression, applied in
 * that order. Both stages write into shared static MemoryStreams, so ReadLocked serializes calls
 * on syncObject. Read falls back to an unlocked Decode when the host forbids that locking. With
 * neither flag set, the bytes after the header are returned as read.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.IO.Compression;
using System.Globalization;
using System.Threading;


namespace A
{
    internal class XNK
    {
        private static readonly Object syncObject;
        private static readonly MemoryStream memStream;
        private static readonly MemoryStream memCompress;

        static XNK()
        {
            memStream = new MemoryStream(0);
            memCompress = new MemoryStream(0);
            syncObject = new Object();
        }

        /// <summary>
        /// Parses the 16 hex digits after PublicKeyToken= in the assembly's full name. BitConverter
        /// yields little-endian bytes, so the array is reversed to keep the digit order:
        /// 0123456789abcdef becomes 01 23 45 67 89 ab cd ef. A null token returns QQK.I, and any
        /// parse or range failure returns null.
        /// </summary>
        private static byte[] GetPublicKeyToken(Assembly assembly)
        {
            try
            {
                string fullname = assembly.FullName;
                int index = fullname.IndexOf("PublicKeyToken=");
                if (index < 0)
                    index = fullname.IndexOf("publickeytoken=");
                if (index < 0)
                    return QQK.I;
                // 15 is the length of the marker just found, so index now points at the first
                // digit.
                index += 15;
                if (fullname[index] == 'n' || fullname[index] == 'N')
                    return QQK.I;
                string s = fullname.Substring(index, 16);
                long token = long.Parse(s, NumberStyles.HexNumber);
                byte[] array = BitConverter.GetBytes(token);
                Array.Reverse(array);
                return array;
            }
            catch
            {
            }
            return null;
        }

        internal static byte[] ReadLocked(Stream input)
        {
            byte[] result;
            Monitor.Enter(syncObject);
            try
            {
                result = Decode(97L, input);
            }
            finally
            {
                Monitor.Exit(syncObject);
            }

            return result;
        }

        internal static byte[] Read(long seed, Stream input)
        {
            try
            {
                return ReadLocked(input);
            }
            catch (System.Security.HostProtectionException)
            {
                return Decode(97L, input);
            }
        }

        internal static byte[] Decode(long seed, Stream input)
        {
            Stream stream = input;
            MemoryStream result = OQK.I;
            // ReadByte returns -1 at the end of the stream, which inverts to 0 and selects no
            // stage; a byte of 0xF5 inverts to flags with bits 2 and 8 set.
            ushort flags = (ushort)input.ReadByte();
            flags = (ushort)~flags;
            for (int index = 1; index < 4; index++)
            {
                input.ReadByte();
            }

            if ((flags & 2) != 0)
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] iv = FPK.I(8);
                input.Read(iv, 0, 8);
                des.IV = iv;
                byte[] key = FPK.I(8);
                input.Read(key, 0, 8);
                bool emptyKey = true;
                for (int index = 0; index < (int)PQK.I(key); index++)
                {
                    if (key[index] != 0)
                    {
                        emptyKey = false;
                        break;
                    }
                }
                // A key read from the stream as all zeros is replaced with the executing
                // assembly's public key token.
                if (emptyKey)
                {
                    key = GetPublicKeyToken(Assembly.GetExecutingAssembly());
                }
                des.Key = key;

                memStream.Position = 0L;
                ICryptoTransform decryptor = des.CreateDecryptor();
                int blockSize = decryptor.InputBlockSize;
                byte[] outputBlock = FPK.I(decryptor.OutputBlockSize);
                byte[] inputBlock = FPK.I(decryptor.InputBlockSize);
                int position = (int)input.Position;
                // Full blocks go through TransformBlock while more than one block remains, which
                // leaves the tail for TransformFinalBlock. For example, with data starting at 20,
                // a length of 44 and 8-byte blocks, the blocks at 20 and 28 are transformed and
                // the last 8 bytes from 36 are finalised.
                while (position + blockSize < input.Length)
                {
                    input.Read(inputBlock, 0, blockSize);
                    int written = decryptor.TransformBlock(inputBlock, 0, blockSize, outputBlock, 0);
                    memStream.Write(outputBlock, 0, written);
                    position += blockSize;
                }
                input.Read(inputBlock, 0, (int)(input.Length - position));
                byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(input.Length - position));
                memStream.Write(finalBlock, 0, (int)PQK.I(finalBlock));
                stream = memStream;
                stream.Position = 0L;
                result = memStream;
            }

            if ((flags & 8) != 0)
            {
                try
                {
                    memCompress.Position = 0L;
                    // Decompresses the decrypted buffer when bit 2 was set, and otherwise the
                    // input from just after the header.
                    DeflateStream deflateStream = new DeflateStream(stream, CompressionMode.Decompress);
                    int chunkSize = 1000;
                    byte[] buffer = FPK.I(chunkSize);
                    int read;
                    // Reading stops at the first chunk shorter than 1000 bytes, and any exception
                    // leaves result unchanged.
                    do
                    {
                        read = deflateStream.Read(buffer, 0, chunkSize);
                        if (read > 0)
                        {
                            memCompress.Write(buffer, 0, read);
                        }
                    }
                    while (read >= chunkSize);
                    result = memCompress;
                }
                catch (Exception)
                {
                }
            }

            if (result != null)
            {
                return result.ToArray();
            }

            // The checked cast throws OverflowException if more than int.MaxValue bytes remain.
            byte[] raw = FPK.I(checked((int)(input.Length - input.Position)));
            input.Read(raw, 0, (int)PQK.I(raw));
            return raw;
        }
    }
}
