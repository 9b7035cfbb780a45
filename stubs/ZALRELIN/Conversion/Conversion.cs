// Stand-in for the maker's ZALRELIN.Conversion library (not in the repo): media conversion.
// A file that already has the wanted format is copied, and a clip of an MP3 without fades is cut from its MPEG
// frames (a cut on frame boundaries); every other conversion, clip or fade is done by Debian's ffmpeg (the
// `ffmpeg` program on the PATH), which decodes the source and encodes the wanted format.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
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
            string error = null, output = null;
            try
            {
                string wanted = settings.EncodeParams.FormatExt.TrimStart('.');
                string sourceExt = Path.GetExtension(source.FileName).TrimStart('.');
                bool fades = settings.FadeInLength > 0 || settings.FadeOutLength > 0;
                bool mp3Cut = settings.ClipLength > 0 && !fades && string.Equals(sourceExt, "mp3", StringComparison.OrdinalIgnoreCase);
                output = Path.Combine(settings.OutputLocation, Path.ChangeExtension(Path.GetFileName(outputName), wanted));
                Directory.CreateDirectory(settings.OutputLocation);
                if (!string.Equals(wanted, sourceExt, StringComparison.OrdinalIgnoreCase) || fades || (settings.ClipLength > 0 && !mp3Cut))
                {
                    error = Ffmpeg(output);
                }
                else
                {
                    using (Stream input = source.OpenRead())
                    using (Stream target = File.Create(output))
                    {
                        if (mp3Cut)
                            CutMp3(input, target);
                        else
                            CopyAll(input, target);
                    }
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            if (cancelled || error != null)
            {
                result = cancelled ? SyncResult.Cancel : SyncResult.Error;
                if (output != null)
                    File.Delete(output);
            }
            else
            {
                OutputFileName = output;
            }
            done.Set();
            Completed?.Invoke(this, new SyncCompletedEventArgs(null, result, 0, error));
        }

        /// <summary>
        /// Runs ffmpeg on the source: the clip is read from its start for its length, faded in and out, and written
        /// in the wanted format (M4R by ffmpeg's iPod muxer), with the rate, channels and bit rate of audio encode
        /// params. Progress comes from ffmpeg's -progress lines; a cancel stops it. Returns null, or the error.
        /// </summary>
        private string Ffmpeg(string output)
        {
            StringBuilder args = new StringBuilder("-nostdin -hide_banner -y -progress pipe:1");
            if (settings.ClipLength > 0)
                args.AppendFormat(CultureInfo.InvariantCulture, " -ss {0} -t {1}", settings.ClipStartTime, settings.ClipLength);
            args.Append(" -i ").Append(Quote(source.FileName));
            if (settings.FadeInLength > 0 || settings.FadeOutLength > 0)
                args.AppendFormat(CultureInfo.InvariantCulture, " -af afade=t=in:d={0},afade=t=out:st={1}:d={2}",
                    settings.FadeInLength, settings.ClipLength - settings.FadeOutLength, settings.FadeOutLength);
            EPEncodeParams audio = settings.EncodeParams as EPEncodeParams;
            if (audio != null)
                args.AppendFormat(" -vn -ar {0} -ac {1} -b:a {2}", audio.SampleRate, audio.Channel, audio.AudioBitrate);
            if (string.Equals(Path.GetExtension(output), ".m4r", StringComparison.OrdinalIgnoreCase))
                args.Append(" -f ipod");
            args.Append(' ').Append(Quote(output));

            ProcessStartInfo info = new ProcessStartInfo("ffmpeg", args.ToString())
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };
            double total = settings.ClipLength;
            string lastError = null;
            using (Process process = Process.Start(info))
            {
                process.ErrorDataReceived += delegate (object sender, DataReceivedEventArgs e)
                {
                    if (e.Data == null)
                        return;
                    Match duration = Regex.Match(e.Data, @"Duration: (\d+):(\d+):([\d.]+)");
                    if (total <= 0 && duration.Success)
                        total = int.Parse(duration.Groups[1].Value) * 3600 + int.Parse(duration.Groups[2].Value) * 60
                            + double.Parse(duration.Groups[3].Value, CultureInfo.InvariantCulture);
                    lastError = e.Data;
                };
                process.BeginErrorReadLine();
                string line;
                long time;
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    if (cancelled)
                    {
                        process.Kill();
                        break;
                    }
                    if (total > 0 && line.StartsWith("out_time_us=") && long.TryParse(line.Substring(12), out time))
                        ProgressChanged?.Invoke(this, new ProgressChangedEventArgs((int)Math.Min(time / 1e4 / total, 100), null));
                }
                process.WaitForExit();
                return process.ExitCode == 0 ? null : lastError ?? "ffmpeg exited with code " + process.ExitCode;
            }
        }

        private static string Quote(string argument)
        {
            return "\"" + argument.Replace("\"", "\\\"") + "\"";
        }

        private void CopyAll(Stream input, Stream target)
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

        private static readonly int[] Mpeg1Layer3Kbps = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320 };
        private static readonly int[] Mpeg2Layer3Kbps = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160 };
        private static readonly int[] Mpeg1Rates = { 44100, 48000, 32000 };

        /// <summary>
        /// Copies the ID3v2 tag and the Layer III frames that start within the clip. Frames are read from the
        /// first frame header on; reading stops at the first byte that starts no frame (an ID3v1 tag or the end).
        /// </summary>
        private void CutMp3(Stream input, Stream target)
        {
            byte[] data = new byte[input.Length];
            int n = 0, read;
            while (n < data.Length && (read = input.Read(data, n, data.Length - n)) > 0)
                n += read;
            int pos = 0;
            if (n >= 10 && data[0] == 'I' && data[1] == 'D' && data[2] == '3')
            {
                pos = 10 + ((data[6] & 0x7F) << 21 | (data[7] & 0x7F) << 14 | (data[8] & 0x7F) << 7 | (data[9] & 0x7F));
                target.Write(data, 0, Math.Min(pos, n));
            }
            while (pos + 1 < n && !(data[pos] == 0xFF && (data[pos + 1] & 0xE0) == 0xE0))
                pos++;
            double time = 0, end = settings.ClipStartTime + settings.ClipLength;
            bool first = true;
            while (pos + 4 <= n && time < end && !cancelled)
            {
                int version = (data[pos + 1] >> 3) & 3, layer = (data[pos + 1] >> 1) & 3;
                int kbpsIndex = data[pos + 2] >> 4, rateIndex = (data[pos + 2] >> 2) & 3, padding = (data[pos + 2] >> 1) & 1;
                if (data[pos] != 0xFF || (data[pos + 1] & 0xE0) != 0xE0 || version == 1 || layer != 1 || kbpsIndex == 0 || kbpsIndex == 15 || rateIndex == 3)
                    break;
                bool mpeg1 = version == 3;
                int rate = Mpeg1Rates[rateIndex] / (mpeg1 ? 1 : version == 2 ? 2 : 4);
                int kbps = (mpeg1 ? Mpeg1Layer3Kbps : Mpeg2Layer3Kbps)[kbpsIndex];
                int length = (mpeg1 ? 144 : 72) * kbps * 1000 / rate + padding;
                int samples = mpeg1 ? 1152 : 576;
                if (pos + length > n)
                    break;
                // A Xing/Info frame carries the length of the whole file, not sound: it is left out.
                bool info = first && (IndexOf(data, pos, Math.Min(length, 64), "Xing") >= 0 || IndexOf(data, pos, Math.Min(length, 64), "Info") >= 0);
                if (!info && time >= settings.ClipStartTime - 1e-9)
                    target.Write(data, pos, length);
                if (!info)
                    time += (double)samples / rate;
                first = false;
                pos += length;
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs((int)(Math.Min(time / end, 1) * 100), null));
            }
        }

        private static int IndexOf(byte[] data, int start, int count, string text)
        {
            for (int i = start; i + text.Length <= start + count; i++)
            {
                int j = 0;
                while (j < text.Length && data[i + j] == text[j])
                    j++;
                if (j == text.Length)
                    return i;
            }
            return -1;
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
