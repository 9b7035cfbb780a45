// Stand-in for the maker's ZALRELIN.Conversion library (not in the repo): media conversion.
// No served package transcodes audio or video, so a conversion here only succeeds when the source
// already has the wanted format and no clip is asked for (the file is then copied); any other
// conversion completes with an error saying so.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using ZALRELIN.Device;

namespace ZALRELIN.Conversion
{
    /// <summary>Audio encoding wanted from a conversion.</summary>
    public class EPEncodeParams : IEncodeParams
    {
        public uint FileFourCC { get; set; }

        public int SampleRate { get; set; }

        public int Channel { get; set; }

        public int AudioBitrate { get; set; }

        public uint AudioEncoder { get; set; }

        public string FormatExt { get; set; }

        public ImageFormat ImageFormat
        {
            get { return null; }
        }
    }

    public interface IConvertSettings
    {
        IEncodeParams EncodeParams { get; }

        /// <summary>The folder the output goes to.</summary>
        string OutputLocation { get; set; }

        /// <summary>Start of the part to keep, in seconds.</summary>
        double ClipStartTime { get; set; }

        /// <summary>Length of the part to keep in seconds; 0 keeps everything.</summary>
        double ClipLength { get; set; }

        double FadeInLength { get; set; }

        double FadeOutLength { get; set; }
    }

    public class ConvertSettings : IConvertSettings
    {
        public ConvertSettings(IEncodeParams encodeParams)
        {
            EncodeParams = encodeParams;
        }

        public IEncodeParams EncodeParams { get; private set; }

        public string OutputLocation { get; set; }

        public double ClipStartTime { get; set; }

        public double ClipLength { get; set; }

        public double FadeInLength { get; set; }

        public double FadeOutLength { get; set; }
    }

    /// <summary>One file to convert, run on a thread of its own.</summary>
    public class ConversionTaskItem
    {
        private readonly IFileProvider source;
        private readonly string outputName;
        private readonly IConvertSettings settings;
        private readonly ManualResetEvent done = new ManualResetEvent(false);
        private volatile bool cancelled;

        public ConversionTaskItem(string sourceFile, string outputName, IConvertSettings settings)
            : this(new FileProvider(sourceFile), outputName, settings)
        {
        }

        public ConversionTaskItem(IFileProvider source, string outputName, IConvertSettings settings)
        {
            this.source = source;
            this.outputName = outputName;
            this.settings = settings;
        }

        public event ProgressChangedEventHandler ProgressChanged;

        public event SyncCompletedHandler Completed;

        /// <summary>The file written, set once the conversion has succeeded.</summary>
        public string OutputFileName { get; private set; }

        public bool IsCancelled
        {
            get { return cancelled; }
        }

        public void Start()
        {
            new Thread(Run) { IsBackground = true, Name = "ConversionTaskItem" }.Start();
        }

        /// <summary>Blocks until the conversion has ended.</summary>
        public void WaitDone()
        {
            done.WaitOne();
        }

        public void Cancel()
        {
            cancelled = true;
        }

        private void Run()
        {
            SyncResult result = SyncResult.Success;
            string error = null;
            try
            {
                string wanted = settings.EncodeParams.FormatExt.TrimStart('.');
                string sourceExt = Path.GetExtension(source.FileName).TrimStart('.');
                if (!string.Equals(wanted, sourceExt, StringComparison.OrdinalIgnoreCase) || settings.ClipLength > 0)
                {
                    result = SyncResult.Error;
                    error = string.Format("No converter for {0} to {1} on this machine.", sourceExt, wanted);
                }
                else
                {
                    string output = Path.Combine(settings.OutputLocation, Path.ChangeExtension(Path.GetFileName(outputName), wanted));
                    Directory.CreateDirectory(settings.OutputLocation);
                    using (Stream input = source.OpenRead())
                    using (Stream target = File.Create(output))
                    {
                        byte[] buffer = new byte[81920];
                        long total = input.Length, copied = 0;
                        int read;
                        while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            if (cancelled)
                                break;
                            target.Write(buffer, 0, read);
                            copied += read;
                            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(total > 0 ? (int)(copied * 100 / total) : 100, null));
                        }
                    }
                    if (cancelled)
                    {
                        File.Delete(output);
                        result = SyncResult.Cancel;
                    }
                    else
                    {
                        OutputFileName = output;
                    }
                }
            }
            catch (Exception ex)
            {
                result = SyncResult.Error;
                error = ex.Message;
            }
            done.Set();
            Completed?.Invoke(this, new SyncCompletedEventArgs(null, result, 0, error));
        }
    }

    /// <summary>
    /// HEIF (HEIC) pictures. No served package decodes HEIF, so only pictures that System.Drawing
    /// can read are turned into images; a real HEIF picture gives null or false.
    /// </summary>
    public static class HEIF
    {
        public static Image ImageFromStream(Stream stream, string fileName)
        {
            try
            {
                return Image.FromStream(stream);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>Writes the picture in source to target in the given format; false when it cannot be read.</summary>
        public static bool ConvertTo(string sourceFile, string targetFile, ImageFormat format)
        {
            return ConvertTo(new FileProvider(sourceFile), new FileConsumer(targetFile), format);
        }

        public static bool ConvertTo(IFileProvider source, IFileConsumer target, ImageFormat format)
        {
            using (Stream input = source.OpenRead())
            using (Image image = ImageFromStream(input, source.FileName))
            {
                if (image == null)
                    return false;
                Stream output = target.OpenWrite();
                image.Save(output, format);
                target.Close(output);
                return true;
            }
        }
    }
}
