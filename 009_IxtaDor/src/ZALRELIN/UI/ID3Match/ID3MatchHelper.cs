/*
 * Holds ID3 tag data for media items, plus event arguments for asynchronous tag queries and saves.
 * Each of the three EventArgs types rebuilds its base arguments from a wrapped instance and adds
 * MediaId, so handlers can tell which item a result or progress report belongs to. MediaID3Info
 * keeps one item's tags as strings, fills them from an iOS media object, reports whether the six
 * core tags are all present, and copies itself. Its two folder helpers pick the first .jpg found,
 * one as a loaded image and one as a path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device;
using Microsoft.Win32;
using IxtaDor;
using System.Collections.Concurrent;

namespace ZALRELIN.UI.ID3Match
{
    public class ID3InfoQueryCompleteEventArgs: SyncCompletedEventArgs
    {
        public long MediaId;

        /// <summary>
        /// Passes UserState, Result, ErrorCode and ErrorText from the wrapped arguments to the base
        /// constructor unchanged.
        /// </summary>
        public ID3InfoQueryCompleteEventArgs(SyncCompletedEventArgs baseArgs, long mediaId)
            : base(baseArgs.UserState, baseArgs.Result, baseArgs.ErrorCode, baseArgs.ErrorText)
        {
            this.MediaId = mediaId;
        }
    }
    public class ID3InfoQueryProgressChangedEventArgs : System.ComponentModel.ProgressChangedEventArgs
    {
        public long MediaId;

        public ID3InfoQueryProgressChangedEventArgs(System.ComponentModel.ProgressChangedEventArgs baseArgs, long mediaid)
            : base(baseArgs.ProgressPercentage, baseArgs.UserState)
        {
            this.MediaId = mediaid;
        }
    }
    public class SaveID3InfoCompletedEventArgs : SyncCompletedEventArgs
    {
        public long MediaId;

        public SaveID3InfoCompletedEventArgs(SyncCompletedEventArgs baseArgs, long mediaId)
            : base(baseArgs.UserState, baseArgs.Result, baseArgs.ErrorCode, baseArgs.ErrorText)
        {
            this.MediaId = mediaId;
        }
    }

    public class MediaID3Info
    {
        private long id;
        private String track_title = String.Empty;
        /// <summary>
        /// Unlike the other strings, artist starts null, so an instance built with the default
        /// constructor has a null Artist until it is set.
        /// </summary>
        private String artist;
        private String album_artist = String.Empty;
        private String album_name = String.Empty;
        private String track_trackNum = String.Empty;
        private String album_genre = String.Empty;
        private String album_year = String.Empty;
        /// <summary>
        /// A public list filled by callers; neither constructor nor Copy populates it.
        /// </summary>
        public List<Image> Covers = new List<Image>();
        private String coversPath = String.Empty;

        public MediaID3Info()
        {}
        
        public MediaID3Info(IIOSMedia media)
        {
            this.id = (int)media.Id;
            this.track_title = media.Title;
            this.album_artist = media.AlbumArtist;
            this.artist = media.Artist;
            this.album_name = media.Album;
            this.album_genre = media.Genre;
            // A zero year or track number becomes an empty string, so it counts as missing for
            // IsCompleted and NeedQueryGNSDK; for example, Year 0 gives "" while TrackNumber 7
            // gives "7".
            var temp = media.Year;
            this.album_year = temp == 0 ? "" : temp.ToString();
            temp = media.TrackNumber;
            this.track_trackNum = temp == 0 ? "" : temp.ToString();
        }

        public long ID
        {
            set { this.id = value; }
            get { return this.id; }
        }

        public String Track_title
        {
            set { this.track_title = value; }
            get { return this.track_title; }
        }

        public String AlbumArtist
        {
            set { this.album_artist = value; }
            get { return this.album_artist; }
        }

        public String Artist
        {
            set { this.artist = value; }
            get { return this.artist; }
        }

        public String Album_name
        {
            set { this.album_name = value; }
            get { return this.album_name; }
        }

        public String Track_trackNum
        {
            set { this.track_trackNum = value; }
            get { return this.track_trackNum; }
        }

        public String Album_genre
        {
            set { this.album_genre = value; }
            get { return this.album_genre; }
        }

        public String Album_year
        {
            set { this.album_year = value; }
            get { return this.album_year; }
        }

        /// <summary>
        /// True only when title, artist, album, track number, genre and year are all non-empty;
        /// AlbumArtist and covers are not checked.
        /// </summary>
        public bool IsCompleted()
        {
            return !String.IsNullOrEmpty(Track_title) && !String.IsNullOrEmpty(Artist) &&
                !String.IsNullOrEmpty(Album_name) &&
                !String.IsNullOrEmpty(Track_trackNum) &&
                !String.IsNullOrEmpty(Album_genre) &&
                !String.IsNullOrEmpty(Album_year); 
        }

        /// <summary>
        /// Makes the same six checks as IsCompleted, read from the fields instead of the
        /// properties, which return them unchanged.
        /// </summary>
        public bool ID3IsComplete()
        {
            return !String.IsNullOrEmpty(track_title) && !String.IsNullOrEmpty(artist) &&
                !String.IsNullOrEmpty(album_name) &&
                !String.IsNullOrEmpty(track_trackNum) && 
                !String.IsNullOrEmpty(album_year) &&
                !String.IsNullOrEmpty(album_genre);
        }

        public string CoversPath
        {
            get { return coversPath; }
            set { coversPath = value; }
        }

        /// <summary>
        /// The exact negation of IsCompleted: any one empty or null core tag makes it true.
        /// </summary>
        public bool NeedQueryGNSDK
        {
            get {
                return String.IsNullOrEmpty(Track_title)
                    || String.IsNullOrEmpty(Artist)
                    || String.IsNullOrEmpty(Album_name)
                    || String.IsNullOrEmpty(Album_genre)
                    || String.IsNullOrEmpty(Album_year)
                    || String.IsNullOrEmpty(Track_trackNum)
                    ;
            }
        }

        /// <summary>
        /// Copies the id and every string field; Covers is not copied, so the copy starts with its
        /// own empty list.
        /// </summary>
        public MediaID3Info Copy()
        {
            var info = new MediaID3Info()
                {
                    id = this.id,
                    track_title = this.track_title,
                    artist = this.artist,
                    album_artist = this.album_artist,
                    album_name = this.album_name,
                    track_trackNum = this.track_trackNum,
                    album_genre = this.album_genre,
                    album_year = this.album_year,
                    coversPath = this.coversPath
                };

            return info;
        }

        /// <summary>
        /// A null Artist or other null field formats as empty text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("title:{0} artist:{1} album:{2} trackno:{3} genre:{4} year:{5} AlbumArtist:{6}",
                Track_title, Artist, Album_name, Track_trackNum, Album_genre, Album_year, AlbumArtist);
        }

        /// <summary>
        /// Returns at most one image: the first .jpg, in GetFiles order, that loads, with
        /// unreadable files traced and skipped. The list is empty when the folder is missing or
        /// holds no loadable .jpg.
        /// </summary>
        public List<Image> GetImage(String folderPath)
        {
            List<Image> images = new List<Image>();

            DirectoryInfo di = new DirectoryInfo(folderPath);
            if (di.Exists)
            {
                foreach (FileInfo fi in di.GetFiles("*.jpg"))
                {
                    try
                    {
                        // Image.FromFile keeps the file locked until it is disposed; copying into
                        // a new Bitmap and disposing the original releases the file and keeps the
                        // pixels.
                        Image img = Image.FromFile(fi.FullName);
                        Image image = new Bitmap(img);
                        img.Dispose();

                        images.Add(image);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex);
                        continue;
                    }
                    // Reached only after a successful load, which ends the search.
                    break;
                }
            }
            return images;
        }

        /// <summary>
        /// Returns the full path of the first .jpg that GetFiles lists, or an empty string when the
        /// folder is missing or has none; the file is never opened.
        /// </summary>
        public string GetImagePath(String folderPath)
        {
            string path = string.Empty;
            DirectoryInfo di = new DirectoryInfo(folderPath);
            if (di.Exists)
            {
                foreach (FileInfo fi in di.GetFiles("*.jpg"))
                {
                    try
                    {
                        path = fi.FullName;
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex);
                        continue;
                    }
                    break;
                }
            }
            return path;
        }

    }
}
