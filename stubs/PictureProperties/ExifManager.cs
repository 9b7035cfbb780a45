// Stand-in for the picture-properties library the program uses (not in the repo): the EXIF values
// of a picture, read from its System.Drawing property items.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Text;

namespace PictureProperties
{
    public class ExifManager
    {
        public enum FlashModes
        {
            NotFired = 0,
            Fired = 1,
            FiredButNoStrobeReturned = 5,
            FiredAndStrobeReturned = 7,
        }

        public enum Orientations
        {
            TopLeft = 1,
            TopRight = 2,
            BottomRight = 3,
            BottomLeft = 4,
            LeftTop = 5,
            RightTop = 6,
            RightBottom = 7,
            LeftBottom = 8,
        }

        private readonly Image image;

        public ExifManager(Image image)
        {
            this.image = image;
        }

        public int Width
        {
            get { return image.Width; }
        }

        public int Height
        {
            get { return image.Height; }
        }

        public string EquipmentMaker
        {
            get { return Text(0x010F); }
        }

        public string EquipmentModel
        {
            get { return Text(0x0110); }
        }

        /// <summary>When the picture was taken; DateTime.MinValue when not recorded.</summary>
        public DateTime DateTimeOriginal
        {
            get
            {
                DateTime value;
                return DateTime.TryParseExact(Text(0x9003), "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out value)
                    ? value : DateTime.MinValue;
            }
        }

        /// <summary>The f-number; 0 when not recorded.</summary>
        public double Aperture
        {
            get { return Rational(0x829D); }
        }

        public int ISO
        {
            get { return Short(0x8827); }
        }

        /// <summary>Exposure time in seconds.</summary>
        public double ExposureTime
        {
            get { return Rational(0x829A); }
        }

        /// <summary>Exposure bias in EV.</summary>
        public double ExposureBias
        {
            get { return Rational(0x9204); }
        }

        /// <summary>Focal length in millimetres.</summary>
        public double FocalLength
        {
            get { return Rational(0x920A); }
        }

        public FlashModes FlashMode
        {
            get { return (FlashModes)Short(0x9209); }
        }

        public Orientations Orientation
        {
            get { return (Orientations)Short(0x0112); }
        }

        private PropertyItem Item(int id)
        {
            return image.PropertyIdList.Contains(id) ? image.GetPropertyItem(id) : null;
        }

        private string Text(int id)
        {
            PropertyItem item = Item(id);
            return item == null ? string.Empty : Encoding.ASCII.GetString(item.Value).TrimEnd('\0').Trim();
        }

        private int Short(int id)
        {
            PropertyItem item = Item(id);
            return item == null || item.Value.Length < 2 ? 0 : BitConverter.ToUInt16(item.Value, 0);
        }

        /// <summary>A rational (type 5) or signed rational (type 10) value; 0 when missing.</summary>
        private double Rational(int id)
        {
            PropertyItem item = Item(id);
            if (item == null || item.Value.Length < 8)
                return 0;
            double numerator = item.Type == 10 ? BitConverter.ToInt32(item.Value, 0) : BitConverter.ToUInt32(item.Value, 0);
            double denominator = item.Type == 10 ? BitConverter.ToInt32(item.Value, 4) : BitConverter.ToUInt32(item.Value, 4);
            return denominator == 0 ? 0 : numerator / denominator;
        }
    }
}
