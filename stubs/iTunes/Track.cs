// Stands for the track records of the iTunes media library (Syromex.iTunes): one song or video and its tags.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Syromex.iTunes
{
    public enum TrackPropertyKind
    {
        Location,
        PodcastURL,
        Copyright,
        Description,
        EpisodeId,
        EpisodeContentProviderName,
        CollectionServerId,
        SortAlbumArtist,
        SortArtist,
        SortTitle,
        NewRateDuration,
    }

    // Media kinds are bit values; Music (1) and Movie (2) are the two 009 sets for plain files.
    public static class EMediaKind
    {
        public const int kITTrackKindMusic = 0x1;
        public const int kITTrackKindMovie = 0x2;
        public const int kITTrackKindPodcasts = 0x4;
        public const int kITTrackKindAudiobook = 0x8;
        public const int kITTrackKindMusicVideo = 0x20;
        public const int kITTrackKindTVShow = 0x40;
        public const int kITTrackKindVideo = 0x400;
        public const int kITTrackKindItunesMusic = 0x800;
        public const int kITTrackKindItunesVideo = 0x1000;
        public const int kITTrackKindiTunesU = 0x2000;
        public const int kITTrackKindVideoItunesU = 0x4000;
        public const int kITTrackKindVideoList = 0x8000;
        public const int kITTrackKindBook = 0x10000;
        public const int kITTrackKindDigitalBookEmbedded = 0x20000;
    }

    public class Track
    {
        public int Id { get; set; }
        public ulong Pid { get; set; }
        public string Name { get; set; }
        public long Size { get; set; }
        public string Album { get; set; }
        public string Artist { get; set; }
        public string Composer { get; set; }
        public string Genre { get; set; }
        public short Year { get; set; }
        public int TrackNumber { get; set; }
        public int TrackCount { get; set; }
        public short DiscNumber { get; set; }
        public short DiscCount { get; set; }
        public int MediaKind { get; set; }
        public ulong AlbumId { get; set; }
        public ulong ArtistId { get; set; }
        public short Bitrate { get; set; }
        public ushort BPM { get; set; }
        public int SampleRate { get; set; }
        public int TotalTime { get; set; }
        public bool IsCompilation { get; set; }
        public DateTime DateAdded { get; set; }
        public DateTime DateModified { get; set; }
        public DateTime LastPlayDate { get; set; }
        public DateTime LastSkipDate { get; set; }
        public DateTime PurchasedDate { get; set; }
        public DateTime ReleaseDate { get; set; }
        public int PlayCountUser { get; set; }
        public int PlayCountRecent { get; set; }
        public int SkipCountUser { get; set; }
        public int SkipCountRecent { get; set; }
        public byte Rating { get; set; }
        public int Season { get; set; }
        public int EpisodeNumber { get; set; }
        public int Volume { get; set; }
        public Dictionary<int, byte[]> Artworks { get; set; } = new Dictionary<int, byte[]>();
        public Dictionary<TrackPropertyKind, string> Properties { get; set; } = new Dictionary<TrackPropertyKind, string>();

        // The file of the track, kept as its Location property.
        [JsonIgnore]
        public string Path
        {
            get { return GetProperty(TrackPropertyKind.Location); }
            set { SetProperty(TrackPropertyKind.Location, value); }
        }

        public void SetProperty(TrackPropertyKind kind, string value)
        {
            Properties[kind] = value;
        }

        public string GetProperty(TrackPropertyKind kind)
        {
            string value;
            return Properties.TryGetValue(kind, out value) ? value : null;
        }

        public bool TryGetPropertys(TrackPropertyKind kind, ref string value)
        {
            string found;
            if (!Properties.TryGetValue(kind, out found))
                return false;
            value = found;
            return true;
        }
    }

    public class TrackCollection : IEnumerable<Track>
    {
        readonly List<Track> tracks;

        internal TrackCollection(List<Track> tracks)
        {
            this.tracks = tracks;
        }

        public Track Add(string name, string location, int size, int totalTime, short bitrate, int sampleRate, short year, int mediaKind)
        {
            Track track = NewTrack(name, location, mediaKind);
            track.Size = size;
            track.TotalTime = totalTime;
            track.Bitrate = bitrate;
            track.SampleRate = sampleRate;
            track.Year = year;
            return track;
        }

        // A feed entry (podcast or iTunes U) whose file is at the enclosure url.
        public Track Add(string name, string enclosureUrl, string feedUrl, int mediaKind)
        {
            Track track = NewTrack(name, enclosureUrl, mediaKind);
            track.SetProperty(TrackPropertyKind.PodcastURL, feedUrl);
            return track;
        }

        Track NewTrack(string name, string location, int mediaKind)
        {
            Track track = new Track
            {
                Id = tracks.Count == 0 ? 1 : tracks.Max(t => t.Id) + 1,
                Pid = iTunesLibrary.NewPersistentId(),
                Name = name,
                Path = location,
                MediaKind = mediaKind,
                DateAdded = DateTime.Now,
                DateModified = DateTime.Now,
            };
            tracks.Add(track);
            return track;
        }

        public Track Find(int id)
        {
            return tracks.FirstOrDefault(t => t.Id == id);
        }

        public Track Find(ulong pid)
        {
            return tracks.FirstOrDefault(t => t.Pid == pid);
        }

        public bool Remove(int id)
        {
            return tracks.RemoveAll(t => t.Id == id) > 0;
        }

        public IEnumerator<Track> GetEnumerator()
        {
            return tracks.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
