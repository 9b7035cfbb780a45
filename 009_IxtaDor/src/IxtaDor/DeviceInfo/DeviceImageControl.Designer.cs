using System;
using System.Diagnostics;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using IxtaDor.Properties;
using WUL.Ctrls;
using WUL.Forms;

namespace IxtaDor.DeviceInfo
{
    [ToolboxItem(true)]
    public class DeviceImageControl : BasePage
    {
        private string phoneImagePath;
        private Image screenImage;
        private IContainer components = null;
        private GImage imgPhone;
        private GImage imgScreen;

        public event MethodInvoker ScreenShotCompleted = null;

        public DeviceImageControl()
        {
            InitializeComponent();               

        }

        public void LoadDeviceImage(IMobileDevice device)
        {
        	this.device = device;
            if (this.device == null)
            {
                return;
            }

            imgScreen.Visible = (this.device.Capacitabilities & DeviceCapacitabilities.ScreenShot) == DeviceCapacitabilities.ScreenShot;

            LoadDeviceImage();
        }

        public void LoadDeviceImage(DeviceImageControl deviceImage)
        {
            imgPhone.Bounds = deviceImage.imgPhone.Bounds;
            imgPhone.Image = deviceImage.imgPhone.Image;

            imgScreen.Bounds = deviceImage.imgScreen.Bounds;
            imgScreen.Image = deviceImage.screenImage;
        }

        public void LoadDefaultPhoneImage(IMobileDevice device)
        {
            if (device == null || device.DeviceInfo == null)
            {
                return;
            }

            imgPhone.LoadCompleted -= imgPhone_LoadCompleted;
            imgPhone.ErrorImage = imgPhone.Image = (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android ? Resources.DefaultAndroidPhone : Resources.DefaultPhone);
            ResetPhoneImageSizeMode();
        }

        public void SaveDeviceScreenShot()
        {
            if (screenImage == null)
            {
                return;
            }

            using (var sdlg = new SaveFileDialog())
            {
                string fileName = "screenshot_" + DateTime.Now.ToString("MMddHHmmss") + ".png";
                sdlg.FileName = fileName;
                sdlg.Filter = "PNG|*.png";
                sdlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                if (sdlg.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    screenImage.Save(sdlg.FileName);
                }
            }
        }

        public void RefreshDeviceScreenShot()
        {
            ThreadPool.QueueUserWorkItem(RefreshDeviceScreen);
        }

        private void LoadDeviceImage()
        {
            IDeviceBaseInfo info = device.Connection.DeviceInfo;
            if (info == null)
            {
                return;
            }

            if (!Directory.Exists(TGConfig.AppConfig.WorkingDirectory.DeviceImageCachePath))
            {
                Directory.CreateDirectory(TGConfig.AppConfig.WorkingDirectory.DeviceImageCachePath);
            }

            string modelImagePath = TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(TGConfig.AppConfig.WorkingDirectory.DeviceImageCachePath, info.LargeIcon, true);
            if (File.Exists(modelImagePath))
            {
                if (modelImagePath != phoneImagePath)
                {
                    phoneImagePath = modelImagePath;
                    imgPhone.Image = null;
                    imgPhone.LoadCompleted -= imgPhone_LoadCompleted;
                    imgPhone.ImageLocation = phoneImagePath;
                    imgPhone.Load();
                    ResetPhoneImageSizeMode();
                }
                else
                {
                    imgPhone.ImageLocation = modelImagePath;
                }

                return;
            }

            if (!string.IsNullOrEmpty(info.LargeIcon))
            {
                if (info.LargeIcon != imgPhone.ImageLocation)
                {
                    phoneImagePath = modelImagePath;
                    imgPhone.CancelAsync();
                    imgPhone.LoadCompleted -= imgPhone_LoadCompleted;
                    imgPhone.LoadCompleted += imgPhone_LoadCompleted;
                    imgPhone.ImageLocation = info.LargeIcon;
                }
            }
            else
            {
                if (imgPhone.Image == null)
                {
                    LoadDefaultPhoneImage(device);
                }
            }
        }

        private void imgPhone_LoadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                return;
            }

            if (e.Error == null)
            {
                ResetPhoneImageSizeMode();
                try
                {
                    imgPhone.Image.Save(phoneImagePath, ImageFormat.Png);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("Load phone {0} image error: {1}", device.DeviceInfo.DisplayName, ex.Message));
                    LoadDefaultPhoneImage(device);
                }
            }
            else
            {
                LoadDefaultPhoneImage(device);
            }
        }

        private unsafe Rectangle GetPhoneScreenBounds(Image image)
        {
            Bitmap bitmap = image as Bitmap;
            if (bitmap == null)
            {
                bitmap = new Bitmap(image);
            }

            Point[] pixels = new Point[4];
            int index = 0;
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            if (bitmapData != null)
            {
                for (int y = 0; y < bitmapData.Height; y++)
                {
                    int* scan0 = (int*)BitmapUtils.ScanLine(bitmapData, y);
                    for (int x = 0; x < bitmapData.Width; x++)
                    {
                        Color color = Color.FromArgb(scan0[x]);
                        if (index < 4 && color.R == 255 && color.G == 0 && color.B == 255)
                        {
                            pixels[index].X = x;
                            pixels[index].Y = y;
                            index++;
                        }
                    }
                }

                bitmap.UnlockBits(bitmapData);
            }

            Size screenSize = new Size(pixels[3].X - pixels[0].X, pixels[3].Y - pixels[0].Y);
            Rectangle clipBounds = Rectangle.Empty;
            if (!screenSize.IsEmpty)
            {
                clipBounds.X += pixels[0].X;
                clipBounds.Y += pixels[0].Y;
                clipBounds.Size = screenSize;
            }
            else
            {
                clipBounds.X += 49;
                clipBounds.Y += 71;
                screenSize.Height = 300 - 46; //254;
                screenSize.Width = 151;
                clipBounds.Size = screenSize;
            }

            clipBounds.Height += 1;
            clipBounds.Width += 1;

            Size imageSize = image.Size;
            float scale;
            if (imgPhone.SizeMode == PictureBoxSizeMode.Zoom)
            {
                scale = Math.Min(imgPhone.ClientSize.Width / (float)imageSize.Width, imgPhone.ClientSize.Height / (float)imageSize.Height);
            }
            else
            {
                scale = 1;
            }

            int screenWidth = (int)Math.Round(imageSize.Width * scale);
            int screenHeight = (int)Math.Round(imageSize.Height * scale);
            int offsetX = (imgPhone.ClientSize.Width - screenWidth) / 2;
            int offsetY = (imgPhone.ClientSize.Height - screenHeight) / 2;

            clipBounds.X = (int)Math.Round(clipBounds.X * scale) + offsetX;
            clipBounds.Y = (int)Math.Round(clipBounds.Y * scale) + offsetY;
            clipBounds.Width = (int)Math.Round(clipBounds.Width * scale);
            clipBounds.Height = (int)Math.Round(clipBounds.Height * scale);

            clipBounds.Offset(imgPhone.Location);

            if (bitmap != image)
            {
                bitmap.Dispose();
            }

            return clipBounds;
        }

        private void ResetPhoneImageSizeMode()
        {
            if (imgPhone.Image == null)
            {
                return;
            }

            try
            {
                Size ImgSize = imgPhone.Image.Size;
                if (ImgSize.Width > imgPhone.Width ||
                    ImgSize.Height > imgPhone.Height)
                {
                    imgPhone.SizeMode = PictureBoxSizeMode.Zoom;
                }
                else
                {
                    imgPhone.SizeMode = PictureBoxSizeMode.CenterImage;
                }
            }
            catch { }
        }        

        private void RefreshDeviceScreen(object state)
        {
            if (device == null || !((device.Capacitabilities & DeviceCapacitabilities.ScreenShot) == DeviceCapacitabilities.ScreenShot))
            {
                return;
            }

            try
            {
                Bitmap bmp = device.GetScreenshot();
                if (!DeviceManager.IsClosedAlldevice)
                {
                    SafeInvoke(new WaitCallback(ShowScreenShort), bmp);
                }
            }
            catch (Exception)
            {
                if (!DeviceManager.IsClosedAlldevice)
                {
                    SafeInvoke(new WaitCallback(ShowScreenShort));
                }
            }
        }

        private void ShowScreenShort(object args)
        {
            if (Disposing || IsDisposed)
            {
                return;
            }

            this.screenImage = (Bitmap) args;
            if (this.screenImage != null)
            {
                if (ScreenShotCompleted != null)
                {
                    ScreenShotCompleted();
                }
                imgScreen.Invalidate();
            }            
        }

        private void imgScreen_Paint(object sender, SkinPaintEventArgs e)
        {
            if (this.screenImage != null)
            {
                e.Graphics.InterpolationMode = InterpolationMode.High;
                e.Graphics.DrawImage(this.screenImage, imgScreen.ClientRectangle);
            }
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region GUI 

        private void InitializeComponent()
        {
            this.imgPhone = new WUL.Ctrls.GImage();
            this.imgScreen = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgScreen)).BeginInit();
            this.SuspendLayout();
            // 
            // imgPhone
            // 
            this.imgPhone.ErrorImage = null;
            this.imgPhone.InitialImage = null;
            this.imgPhone.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            this.imgPhone.Location = new System.Drawing.Point(0, 0);
            this.imgPhone.Name = "imgPhone";
            this.imgPhone.Size = new System.Drawing.Size(225, 330);
            this.imgPhone.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgPhone.TabIndex = 1;
            // 
            // imgScreen
            // 
            this.imgScreen.ErrorImage = null;
            this.imgScreen.InitialImage = null;
            this.imgScreen.Location = new System.Drawing.Point(39, 0);
            this.imgScreen.Name = "imgScreen";
            this.imgScreen.Size = new System.Drawing.Size(151, 294);
            this.imgScreen.TabIndex = 2;
            this.imgScreen.Paint += new SkinPaintEventHandler(imgScreen_Paint);
            // 
            // DeviceImageControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.imgPhone);
            this.GControls.Add(this.imgScreen);
            this.AutoSize = true;
            this.Name = "DeviceImageControl";
            this.Size = new System.Drawing.Size(228, 333);
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgScreen)).EndInit();
            this.ResumeLayout(false);

        }


        #endregion
    }
}
