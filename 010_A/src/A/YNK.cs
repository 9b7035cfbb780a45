/*
 * Loads a manifest resource, named by a Base64 constant, through XNK.Read once at type
 * initialization, and serves strings from the resulting bytes by offset.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace A
{
    internal class YNK
    {
        internal static readonly byte[] Data;

        static YNK()
        {
            if (Data == null)
            {
                string temp = "VGFza3Mk";
                byte[] stringBytes = Convert.FromBase64String(temp);
                temp = Encoding.UTF8.GetString(stringBytes, 0, stringBytes.Length);
                Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(temp);
                Data = XNK.Read(97L, resourceStream);
            }
        }

        /// <summary>
        /// Reads a big-endian length prefix of 1, 2 or 4 bytes, chosen by the top two bits, then
        /// decodes that many bytes as UTF-16 and interns the text; for example, 0x81 0x04 gives 260
        /// bytes, or 130 characters. A zero length returns an empty string.
        /// </summary>
        internal static string GetString(int offset)
        {
            int strLen = 0;
            if ((Data[offset] & 128) == 0)
            {
                strLen = Data[offset];
                offset++;
            }
            else if ((Data[offset] & 64) == 0)
            {
                strLen = (Data[offset] & ~128) << 8;
                strLen |= Data[offset + 1];
                offset += 2;
            }
            else
            {
                strLen = (Data[offset] & ~192) << 24;
                strLen |= Data[offset + 1] << 16;
                strLen |= Data[offset + 2] << 8;
                strLen |= Data[offset + 3];
                offset += 4;
            }

            if (strLen < 1)
                return string.Empty;

            String text = Encoding.Unicode.GetString(Data, offset, strLen);
            return String.Intern(text);
        }
    }
}
