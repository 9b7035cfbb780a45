/*
 * Classifies a file extension as audio or video by checking it against the format lists held in
 * Global, and turns a file path into a localized media-type label. GetMediaType takes the
 * extension with Path.GetExtension and then asks IsAudio and IsVideo in that order; if both match,
 * the video label wins because it is assigned last.
 */
using System;
using WUL.Localization;
using System.IO;

namespace IxtaDor.DeviceRes.MediaCommon
{
    public static class ExportImportCommon
    {
        public static bool IsVideo(string extension)
        {
            bool isPathVideo = false;
            if (string.IsNullOrEmpty(extension))
            {
                return isPathVideo;
            }
            foreach (string extensionTemp in Global.videoFormat)
            {
                // A match means the list entry begins with the given extension, ignoring case
                // under the current culture; a null or empty extension returns false before the
                // loop.
                if (extensionTemp.IndexOf(extension, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    isPathVideo = true;
                    break;
                }
            }
            return isPathVideo;
        }

        /// <summary>
        /// Judge whether the file is an audio.
        /// </summary>
        /// <param name="extension">extension</param>
        /// <returns>true or false</returns>
        public static bool IsAudio(string extension)
        {
            bool isPathAudio = false;
            if (string.IsNullOrEmpty(extension))
            {
                return isPathAudio;
            }
            foreach (string extensionTemp in Global.musicFormat)
            {
                if (extensionTemp.IndexOf(extension, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    isPathAudio = true;
                    break;
                }
            }
            return isPathAudio;
        }

        public static string GetMediaType(string path)
        {
            // Stays empty when neither check matches, such as for a path with no extension.
            string mediaType = string.Empty;
            string extension = Path.GetExtension(path);

            if (ExportImportCommon.IsAudio(extension))
            {
                mediaType = ML.GetText("INF_Music", "Music");
            }

            if (ExportImportCommon.IsVideo(extension))
            {
                mediaType = ML.GetText("INF_Videos", "Videos");
            }

            return mediaType;
        }
    }
}
