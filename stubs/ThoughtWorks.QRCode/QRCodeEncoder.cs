// Stand-in for the ThoughtWorks.QRCode library (not served): its QRCodeEncoder names, drawing a real QR code through QRCoder.
using System;
using System.Drawing;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    /// <summary>
    /// Encodes text as a QR code bitmap: Scale pixels per module, Version 0 picks the smallest
    /// version that holds the text.
    /// </summary>
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE
        {
            BYTE
        }

        public enum ERROR_CORRECTION
        {
            L,
            M,
            Q,
            H
        }

        public QRCodeEncoder()
        {
            QRCodeEncodeMode = ENCODE_MODE.BYTE;
            QRCodeErrorCorrect = ERROR_CORRECTION.M;
            QRCodeScale = 4;
            QRCodeBackgroundColor = Color.White;
            QRCodeForegroundColor = Color.Black;
        }

        public ENCODE_MODE QRCodeEncodeMode { get; set; }

        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }

        public int QRCodeScale { get; set; }

        public int QRCodeVersion { get; set; }

        public Color QRCodeBackgroundColor { get; set; }

        public Color QRCodeForegroundColor { get; set; }

        /// <summary>The content's bytes in the given encoding (UTF-8 marks the code as UTF-8).</summary>
        public Bitmap Encode(string content, Encoding encoding)
        {
            QRCodeGenerator.ECCLevel level = (QRCodeGenerator.ECCLevel)Enum.Parse(typeof(QRCodeGenerator.ECCLevel), QRCodeErrorCorrect.ToString());
            bool utf8 = encoding is UTF8Encoding;
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, level, utf8, false, QRCodeGenerator.EciMode.Default, QRCodeVersion > 0 ? QRCodeVersion : -1))
            using (QRCoder.QRCode code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(QRCodeScale, QRCodeForegroundColor, QRCodeBackgroundColor, true);
            }
        }
    }
}
