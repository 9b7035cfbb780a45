// Stands for the BASS audio library's .NET binding (Un4seen.Bass): the decode-stream calls the ringtone maker's
// waveform uses. Uncompressed WAV (RIFF PCM 8/16/24/32-bit and IEEE float) is read here; any other file is
// handed to Debian's ffmpeg (the `ffmpeg` program on the PATH), which decodes it to the PCM whose levels are
// measured; a file ffmpeg cannot decode fails to open with BASS_ERROR_FILEFORM. Nothing is played: this machine
// has no BASS output device.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Un4seen.Bass
{
    [Flags]
    public enum BASSInit
    {
        BASS_DEVICE_DEFAULT = 0,
        BASS_DEVICE_CPSPEAKERS = 0x400
    }

    [Flags]
    public enum BASSFlag
    {
        BASS_DEFAULT = 0,
        BASS_SAMPLE_FLOAT = 0x100,
        BASS_STREAM_PRESCAN = 0x20000,
        BASS_STREAM_DECODE = 0x200000
    }

    public enum BASSError
    {
        BASS_OK = 0,
        BASS_ERROR_FILEOPEN = 2,
        BASS_ERROR_HANDLE = 5,
        BASS_ERROR_FILEFORM = 41
    }

    public static class Bass
    {
        /// <summary>A decoded file: its samples (-1..1, interleaved) and where reading stands.</summary>
        private class DecodeStream
        {
            public int Channels;
            public int SampleRate;
            public bool Float;
            public float[] Samples;
            public long Position; // in samples (all channels)
        }

        private static readonly Dictionary<int, DecodeStream> streams = new Dictionary<int, DecodeStream>();
        private static int nextHandle = 1;
        [ThreadStatic]
        private static BASSError lastError;

        public static bool BASS_Init(int device, int freq, BASSInit flags, IntPtr win)
        {
            lastError = BASSError.BASS_OK;
            return true;
        }

        public static bool BASS_Stop()
        {
            return true;
        }

        public static bool BASS_Free()
        {
            lock (streams)
                streams.Clear();
            return true;
        }

        public static BASSError BASS_ErrorGetCode()
        {
            return lastError;
        }

        /// <summary>Opens and decodes a song file; 0 when it cannot be read (see BASS_ErrorGetCode).</summary>
        public static int BASS_StreamCreateFile(string file, long offset, long length, BASSFlag flags)
        {
            DecodeStream stream;
            try
            {
                stream = ReadWav(file) ?? Decode(file);
            }
            catch (IOException)
            {
                lastError = BASSError.BASS_ERROR_FILEOPEN;
                return 0;
            }
            catch (UnauthorizedAccessException)
            {
                lastError = BASSError.BASS_ERROR_FILEOPEN;
                return 0;
            }
            if (stream == null)
            {
                lastError = BASSError.BASS_ERROR_FILEFORM;
                return 0;
            }
            stream.Float = (flags & BASSFlag.BASS_SAMPLE_FLOAT) != 0;
            lock (streams)
            {
                int handle = nextHandle++;
                streams[handle] = stream;
                lastError = BASSError.BASS_OK;
                return handle;
            }
        }

        public static bool BASS_StreamFree(int handle)
        {
            lock (streams)
                return streams.Remove(handle);
        }

        /// <summary>Length of the decoded data in bytes (4 bytes a sample when float, else 2).</summary>
        public static long BASS_ChannelGetLength(int handle)
        {
            DecodeStream s = Get(handle);
            return s == null ? -1 : s.Samples.LongLength * SampleBytes(s);
        }

        public static long BASS_ChannelSeconds2Bytes(int handle, double pos)
        {
            DecodeStream s = Get(handle);
            if (s == null)
                return -1;
            long frames = (long)(pos * s.SampleRate);
            return frames * s.Channels * SampleBytes(s);
        }

        public static bool BASS_ChannelSetPosition(int handle, long pos)
        {
            DecodeStream s = Get(handle);
            if (s == null)
                return false;
            s.Position = Math.Min(s.Samples.LongLength, Math.Max(0, pos / SampleBytes(s)));
            return true;
        }

        /// <summary>
        /// Peak levels of the next 20 ms of a decoding channel, which the read moves past: left in the low word and
        /// right in the high word, 0..32768 each (mono gives both the same). -1 at the end of the data.
        /// </summary>
        public static int BASS_ChannelGetLevel(int handle)
        {
            DecodeStream s = Get(handle);
            if (s == null || s.Position >= s.Samples.LongLength)
                return -1;
            long count = (long)(s.SampleRate * 0.02) * s.Channels;
            long end = Math.Min(s.Samples.LongLength, s.Position + count);
            float left = 0, right = 0;
            for (long i = s.Position; i < end; i += s.Channels)
            {
                left = Math.Max(left, Math.Abs(s.Samples[i]));
                right = Math.Max(right, Math.Abs(s.Samples[s.Channels > 1 ? i + 1 : i]));
            }
            s.Position = end;
            int l = (int)Math.Min(32768, Math.Round(left * 32768));
            int r = (int)Math.Min(32768, Math.Round(right * 32768));
            return (r << 16) | l;
        }

        private static int SampleBytes(DecodeStream s)
        {
            return s.Float ? 4 : 2;
        }

        private static DecodeStream Get(int handle)
        {
            lock (streams)
            {
                DecodeStream s;
                if (streams.TryGetValue(handle, out s))
                    return s;
            }
            lastError = BASSError.BASS_ERROR_HANDLE;
            return null;
        }

        /// <summary>The samples of a RIFF/WAVE file; null when it is not an uncompressed WAV.</summary>
        private static DecodeStream ReadWav(string file)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
            {
                if (reader.BaseStream.Length < 12 || new string(reader.ReadChars(4)) != "RIFF")
                    return null;
                reader.ReadInt32();
                if (new string(reader.ReadChars(4)) != "WAVE")
                    return null;
                int format = 0, channels = 0, rate = 0, bits = 0;
                while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                {
                    string id = new string(reader.ReadChars(4));
                    int size = reader.ReadInt32();
                    long next = reader.BaseStream.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        format = reader.ReadInt16();
                        channels = reader.ReadInt16();
                        rate = reader.ReadInt32();
                        reader.ReadInt32();
                        reader.ReadInt16();
                        bits = reader.ReadInt16();
                        if (format == 0xFFFE && size >= 40)
                        {
                            reader.ReadInt16();
                            reader.ReadInt16();
                            reader.ReadInt32();
                            format = reader.ReadInt16();
                        }
                    }
                    else if (id == "data")
                    {
                        if (channels <= 0 || rate <= 0 || !(format == 1 && (bits == 8 || bits == 16 || bits == 24 || bits == 32) || format == 3 && bits == 32))
                            return null;
                        int bytes = bits / 8;
                        long available = Math.Min(size, reader.BaseStream.Length - reader.BaseStream.Position);
                        byte[] data = reader.ReadBytes((int)available);
                        float[] samples = new float[data.Length / bytes];
                        for (int i = 0; i < samples.Length; i++)
                        {
                            int o = i * bytes;
                            if (format == 3)
                                samples[i] = BitConverter.ToSingle(data, o);
                            else if (bits == 8)
                                samples[i] = (data[o] - 128) / 128f;
                            else if (bits == 16)
                                samples[i] = BitConverter.ToInt16(data, o) / 32768f;
                            else if (bits == 24)
                                samples[i] = ((data[o] | data[o + 1] << 8 | data[o + 2] << 16) << 8 >> 8) / 8388608f;
                            else
                                samples[i] = BitConverter.ToInt32(data, o) / 2147483648f;
                        }
                        return new DecodeStream { Channels = channels, SampleRate = rate, Samples = samples };
                    }
                    reader.BaseStream.Position = next;
                }
                return null;
            }
        }

        /// <summary>The samples of a song that is not an uncompressed WAV, as ffmpeg decodes it (32-bit float, stereo,
        /// 44.1 kHz); null when ffmpeg cannot decode it.</summary>
        private static DecodeStream Decode(string file)
        {
            ProcessStartInfo info = new ProcessStartInfo("ffmpeg", "-nostdin -v quiet -i \"" + file.Replace("\"", "\\\"") + "\" -vn -f f32le -ac 2 -ar 44100 pipe:1")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            using (Process process = Process.Start(info))
            using (MemoryStream pcm = new MemoryStream())
            {
                process.StandardOutput.BaseStream.CopyTo(pcm);
                process.WaitForExit();
                if (process.ExitCode != 0 || pcm.Length < 8)
                    return null;
                float[] samples = new float[pcm.Length / 4];
                Buffer.BlockCopy(pcm.GetBuffer(), 0, samples, 0, samples.Length * 4);
                return new DecodeStream { Channels = 2, SampleRate = 44100, Samples = samples };
            }
        }
    }

    public static class Utils
    {
        public static int LowWord32(int dWord)
        {
            return dWord & 0xFFFF;
        }

        public static int HighWord32(int dWord)
        {
            return (dWord >> 16) & 0xFFFF;
        }
    }
}
