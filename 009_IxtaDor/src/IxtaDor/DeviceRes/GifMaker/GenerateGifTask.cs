/*
 * Builds an animated GIF as a background task, either from a time range of a video or from a list
 * of image files. For video, OnWork runs VideoToGifHangle. It has a remote COM decoder write
 * frames into a new temp folder, keys the frames by their numeric file names, and passes them to
 * the dictionary overload of ImagesToGifHandle. For images, OnWork passes the list to the list
 * overload. While the decoder runs, a timer reports progress up to 50, and encoding reports
 * further progress after that. Frames larger than gifSize are shrunk by GetThumbnail, and video
 * frames are also rotated to match the orientation. The COM decoder is released at the end of the
 * work, on Cancel and on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.GifMaker
{
	public class GenerateGifTask : AsyncTask
	{
		/// <summary>
		/// Chosen by the constructor that was used, and read by OnWork to pick the handler.
		/// </summary>
		private GifMakeType gifMakeType;

		private string videoFileName;

		/// <summary>
		/// Bounding box for frames. When both sides are 0, frames are never resized.
		/// </summary>
		private Size gifSize;

		private float frameRate;

		private double startTime;

		private double endTime;

		private string gifOutPutPath;

		private string outputGifFileName;

		private List<string> imageFiles;

		/// <summary>
		/// Created anew in each VideoToGifHangle run. It is set back to null once
		/// DisposeRemoteVideoToImages releases it.
		/// </summary>
		private VideoToImages.IRemoteVideoToImages remoteVideotoimages;

		private string tempImagesDir;

		private System.Timers.Timer decodeVideoToiamgesTimer;

		/// <summary>
		/// Counts timer ticks. While decoding, this count is the progress that gets reported,
		/// capped at 50.
		/// </summary>
		private int virtualProgess;

		private EXIFOrientation videoOrientation;

		/// <summary>
		/// AutoStart is false, so the caller starts the task. The tick interval grows with clip
		/// length: under 6 s gives 1000 ms, 6–10 s gives 2000 ms, 10–30 s gives 3000 ms, and longer
		/// clips give 5000 ms. For example, an 8 s clip ticks every 2 s, so reaching 50 takes about
		/// 100 s. The timer stays off until decoding starts.
		/// </summary>
		public GenerateGifTask(string videoFile, string gifOutPutPath, EXIFOrientation videoOrientation, Size gifSize, float frameRate, double startTime, double endTime)
		{
			base.AutoStart = false;
			this.gifMakeType = GifMakeType.VideoToGif;
			this.videoOrientation = videoOrientation;
			this.videoFileName = videoFile;
			this.gifSize = gifSize;
			this.frameRate = frameRate;
			this.startTime = startTime;
			this.endTime = endTime;
			this.gifOutPutPath = gifOutPutPath;
			this.decodeVideoToiamgesTimer = new System.Timers.Timer();
			double num = endTime - startTime;
			int interval = 1000;
			if (num < 6.0)
			{
				interval = 1000;
			}
			else
			{
				if (num >= 6.0 && num < 10.0)
				{
					interval = 2000;
				}
				else
				{
					if (num >= 10.0 && num < 30.0)
					{
						interval = 3000;
					}
					else
					{
						interval = 5000;
					}
				}
			}
			this.decodeVideoToiamgesTimer.Interval = (double)interval;
			this.decodeVideoToiamgesTimer.Elapsed += new ElapsedEventHandler(this.decodeVideoToiamgesTimer_Elapsed);
			this.decodeVideoToiamgesTimer.Enabled = false;
		}

		/// <summary>
		/// System.Timers.Timer raises this on a thread-pool thread. The tick that pushes the
		/// counter past 50 still reports 50, then turns the timer off.
		/// </summary>
		private void decodeVideoToiamgesTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			this.virtualProgess++;
			base.OnProgress(Math.Min(this.virtualProgess, 50));
			if (this.virtualProgess > 50)
			{
				this.decodeVideoToiamgesTimer.Enabled = false;
			}
		}

		/// <summary>
		/// Image mode creates no timer, and videoOrientation keeps its default. Neither is used on
		/// this path.
		/// </summary>
		public GenerateGifTask(List<string> imageFiles, string gifOutPutPath, Size gifSize, float frameRate)
		{
			base.AutoStart = false;
			this.gifMakeType = GifMakeType.ImagesToGif;
			this.imageFiles = imageFiles;
			this.gifSize = gifSize;
			this.frameRate = frameRate;
			this.gifOutPutPath = gifOutPutPath;
		}

		protected override bool OnWork(object workUserState)
		{
			bool flag = true;
			if (this.gifMakeType == GifMakeType.VideoToGif)
			{
				flag = this.VideoToGifHangle();
			}
			else
			{
				if (this.gifMakeType == GifMakeType.ImagesToGif)
				{
					flag = this.ImagesToGifHandle(this.imageFiles);
				}
			}
			// The temp folder is not deleted here. It is handed to Global.temDirs instead.
			Global.temDirs.Add(this.tempImagesDir);
			return flag;
		}

		private bool VideoToGifHangle()
		{
			bool result;
			try
			{
				this.remoteVideotoimages = new VideoToImages.RemoteVideoToImages();
				// A GUID name gives each run its own folder under %TEMP%, so runs never mix
				// frames.
				this.tempImagesDir = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), Guid.NewGuid().ToString());
				if (!Directory.Exists(this.tempImagesDir))
				{
					Directory.CreateDirectory(this.tempImagesDir);
				}
				// VideoToImages blocks until decoding ends, so the timer is the only source of
				// progress during that call.
				this.decodeVideoToiamgesTimer.Enabled = true;
				this.remoteVideotoimages.VideoToImages(this.videoFileName, this.tempImagesDir, 0, 0, Syromex.Multimedia.DEC_MODEL.__MIDL___MIDL_itf_VideoDecoder_0000_0002_0002, this.startTime, this.endTime);
				this.decodeVideoToiamgesTimer.Enabled = false;
				base.OnProgress(50);
				if (base.IsCancelled)
				{
					result = false;
				}
				else
				{
					string[] files = Directory.GetFiles(this.tempImagesDir);
					// When the decoder produced no files, the task still succeeds, but no GIF is
					// written and OutGifFileName stays null.
					if (files.Length > 0)
					{
						Dictionary<int, string> dictionary = new Dictionary<int, string>();
						string[] array = files;
						for (int i = 0; i < array.Length; i++)
						{
							if (base.IsCancelled)
							{
								result = false;
								return result;
							}
							string fileName = array[i];
							string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
							// Frame file names must be integers, for example "7.jpg" becomes key
							// 7. A non-numeric name throws FormatException. Two files with the
							// same number throw ArgumentException. Both are caught below and make
							// the result false.
							dictionary.Add(int.Parse(fileNameWithoutExtension), fileName);
						}
						if (base.IsCancelled)
						{
							result = false;
						}
						else
						{
							result = this.ImagesToGifHandle(dictionary);
						}
					}
					else
					{
						result = true;
					}
				}
			}
			catch (Exception arg)
			{
				result = false;
				Loger.Write(arg);
			}
			finally
			{
				// Runs on every exit, including the early returns on cancel, so the timer always
				// stops and the COM object is always released.
				this.decodeVideoToiamgesTimer.Enabled = false;
				this.DisposeRemoteVideoToImages();
			}
			return result;
		}

		/// <summary>
		/// Walks the keys upward from 1 and skips numbers that are missing. It stops once it has
		/// added as many frames as the dictionary holds. For keys 1, 2 and 4, key 3 is skipped and
		/// the loop stops after frame 4.
		/// </summary>
		private bool ImagesToGifHandle(Dictionary<int, string> images)
		{
			bool result;
			try
			{
				Gif.Components.AnimatedGifEncoder animatedGifEncoder = new Gif.Components.AnimatedGifEncoder();
				// The output name is the product name plus a timestamp to the second. Two runs
				// within the same second produce the same path.
				string arg = string.Format("{0}_{1}", Application.ProductName, DateTime.Now.ToString("yyyyMMddHHmmss"));
				this.outputGifFileName = Path.Combine(this.gifOutPutPath, string.Format("{0}.gif", arg));
				animatedGifEncoder.Start(this.outputGifFileName);
				animatedGifEncoder.SetFrameRate(this.frameRate);
				animatedGifEncoder.SetRepeat(0);
				int num = 0;
				int num2 = 1;
				string value = string.Empty;
				images.TryGetValue(num2, out value);
				while (!base.IsCancelled)
				{
					if (!string.IsNullOrEmpty(value) && File.Exists(value))
					{
						if (base.IsCancelled)
						{
							break;
						}
						Bitmap bitmap = new Bitmap(value);
						// Resizing happens only when a bound is set and the frame is larger than
						// it on either side.
						if (this.gifSize.Width > 0 || this.gifSize.Height > 0)
						{
							if (bitmap.Width > this.gifSize.Width || bitmap.Height > this.gifSize.Height)
							{
								bitmap = this.GetThumbnail(bitmap, this.gifSize.Height, this.gifSize.Width);
							}
						}
						// Rotation by orientation: Bottom turns the frame 180°, Left turns it 90°
						// clockwise, and Right turns it 270°. Any other value leaves the frame as
						// is.
						if (this.gifMakeType == GifMakeType.VideoToGif)
						{
							EXIFOrientation exifOrientation = this.videoOrientation;
							if (exifOrientation != EXIFOrientation.Bottom)
							{
								if (exifOrientation != EXIFOrientation.Left)
								{
									if (exifOrientation == EXIFOrientation.Right)
									{
										bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
									}
								}
								else
								{
									bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
								}
							}
							else
							{
								bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
							}
						}
						animatedGifEncoder.AddFrame(bitmap);
						num++;
						// Progress starts at 50. With 10 frames, the fifth frame reports 50 +
						// 5*100/10 = 100.
						base.OnProgress(50 + num * 100 / images.Count);
						if (num >= images.Count)
						{
							break;
						}
					}
					num2++;
					images.TryGetValue(num2, out value);
				}
				// Finish runs even after a cancel, so the partly written file is closed. The
				// result is still false in that case.
				animatedGifEncoder.Finish();
				result = !base.IsCancelled;
			}
			catch (Exception arg)
			{
				Loger.Write(arg);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Encodes the files in list order, with progress going from 0 to 100. An empty list
		/// produces a GIF with no frames and returns true.
		/// </summary>
		private bool ImagesToGifHandle(List<string> images)
		{
			bool result;
			try
			{
				Gif.Components.AnimatedGifEncoder animatedGifEncoder = new Gif.Components.AnimatedGifEncoder();
				string arg = string.Format("{0}_{1}", Application.ProductName, DateTime.Now.ToString("yyyyMMddHHmmss"));
				this.outputGifFileName = Path.Combine(this.gifOutPutPath, string.Format("{0}.gif", arg));
				animatedGifEncoder.Start(this.outputGifFileName);
				animatedGifEncoder.SetFrameRate(this.frameRate);
				animatedGifEncoder.SetRepeat(0);
				int num = 0;
				foreach (string current in images)
				{
					if (base.IsCancelled)
					{
						break;
					}
					Bitmap bitmap = new Bitmap(current);
					if (this.gifSize.Width > 0 || this.gifSize.Height > 0)
					{
						if (bitmap.Width > this.gifSize.Width || bitmap.Height > this.gifSize.Height)
						{
							bitmap = this.GetThumbnail(bitmap, this.gifSize.Height, this.gifSize.Width);
						}
					}
					num++;
					base.OnProgress(num * 100 / images.Count);
					animatedGifEncoder.AddFrame(bitmap);
				}
				animatedGifEncoder.Finish();
				result = !base.IsCancelled;
			}
			catch (Exception arg)
			{
				Loger.Write(arg);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Fits the image inside destWidth×destHeight while keeping its aspect ratio, and centres
		/// it on a transparent canvas of exactly that size. For example, 640×480 into 320×320:
		/// since 640*320 &gt; 480*320, the result is 320 wide and 320*480/640 = 240 high, drawn at
		/// (0, 40). The input bitmap is disposed, so callers must use only the returned one.
		/// </summary>
		public Bitmap GetThumbnail(Bitmap b, int destHeight, int destWidth)
		{
			Image image = b;
			ImageFormat rawFormat = image.RawFormat;
			int num = 0;
			int num2 = 0;
			int width = image.Width;
			int height = image.Height;
			if (height > destHeight || width > destWidth)
			{
				if (width * destHeight > height * destWidth)
				{
					num = destWidth;
					num2 = destWidth * height / width;
				}
				else
				{
					num2 = destHeight;
					num = width * destHeight / height;
				}
			}
			else
			{
				num = width;
				num2 = height;
			}
			Bitmap bitmap = new Bitmap(destWidth, destHeight);
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.Clear(Color.Transparent);
			graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			graphics.DrawImage(image, new Rectangle((destWidth - num) / 2, (destHeight - num2) / 2, num, num2), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
			graphics.Dispose();
			EncoderParameters encoderParameters = new EncoderParameters();
			long[] array = new long[]
			{
				100L
			};
			EncoderParameter encoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, array);
			encoderParameters.Param[0] = encoderParameter;
			image.Dispose();
			return bitmap;
		}

		/// <summary>
		/// The decoder is released before the base cancel runs.
		/// </summary>
		public override void Cancel()
		{
			this.DisposeRemoteVideoToImages();
			base.Cancel();
		}

		protected override void Dispose(bool disposing)
		{
			this.DisposeRemoteVideoToImages();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The field is cleared before the release, so later calls from finally, Cancel or Dispose
		/// find null and do nothing. Release errors are logged, not thrown.
		/// </summary>
		private void DisposeRemoteVideoToImages()
		{
			if (this.remoteVideotoimages != null)
			{
				VideoToImages.IRemoteVideoToImages remoteVideoToImages = this.remoteVideotoimages;
				this.remoteVideotoimages = null;
				try
				{
					Syromex.COM.COMHelper.DisposeComObject(remoteVideoToImages);
					Marshal.FinalReleaseComObject(remoteVideoToImages);
				}
				catch (Exception arg)
				{
					Loger.Write(arg);
				}
			}
		}

		/// <summary>
		/// Null until an encoding run has started.
		/// </summary>
		public string OutGifFileName
		{
			get
			{
				return this.outputGifFileName;
			}
		}
	}
}
