// Stand-in for the maker's video-to-pictures decoder service (not in the repo). No served package
// decodes video, so every request fails with NotSupportedException.
using System;

namespace VideoToImages
{
    public interface IRemoteVideoToImages
    {
        /// <summary>Writes the frames between start and end (seconds) as numbered pictures into outputDir.</summary>
        void VideoToImages(string videoFile, string outputDir, int width, int height, Syromex.Multimedia.DEC_MODEL model, double start, double end);
    }

    public class RemoteVideoToImages : IRemoteVideoToImages
    {
        public void VideoToImages(string videoFile, string outputDir, int width, int height, Syromex.Multimedia.DEC_MODEL model, double start, double end)
        {
            throw new NotSupportedException("No video decoder on this machine: " + videoFile);
        }
    }
}
