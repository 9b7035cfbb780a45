// Stands for the iTunes media library and its reader (Syromex.iTunes), kept as a JSON index file.
// The library file 009 finds ("iTunes Library.itl" in <Music>/iTunes, <Music> as NSSearchPath gives it, e.g.
// XDG_MUSIC_DIR) holds the index of tracks, playlists, albums and artists; an empty file is a new library. The
// songs themselves are copied into that folder by 009, the index records their paths.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace Syromex.iTunes
{
    public class iTunesLibrary
    {
        static readonly Random random = new Random();

        class Data
        {
            public string Version = "12.0.0.0";
            public List<Track> Tracks = new List<Track>();
            public List<Playlist> Playlists = new List<Playlist>();
            public List<Album> Albums = new List<Album>();
            public List<Artist> Artists = new List<Artist>();
            public Dictionary<SourceType, bool> VisibleSources = new Dictionary<SourceType, bool>();
        }

        readonly Data data;

        iTunesLibrary(Data data, string libFilePath)
        {
            this.data = data;
            LibFilePath = libFilePath;
            Tracks = new TrackCollection(data.Tracks);
            Playlists = new PlaylistCollection(data.Playlists);
            Albums = new AlbumCollection(data.Albums);
            Artists = new ArtistCollection(data.Artists);
            Settings = new LibrarySettings(data.VisibleSources);
        }

        public string LibFilePath { get; }
        public Version Version { get { return new Version(data.Version); } }
        public TrackCollection Tracks { get; }
        public PlaylistCollection Playlists { get; }
        public AlbumCollection Albums { get; }
        public ArtistCollection Artists { get; }
        public LibrarySettings Settings { get; }

        internal static ulong NewPersistentId()
        {
            lock (random)
                return ((ulong)(uint)random.Next() << 32) | (uint)random.Next();
        }

        // Reads the index from the stream and leaves the stream open. An empty stream gives a new
        // library holding the master list and the built-in media lists.
        public static iTunesLibrary FromStream(Stream stream, string libFilePath)
        {
            string json;
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
                json = reader.ReadToEnd();
            Data data = JsonConvert.DeserializeObject<Data>(json);
            if (data == null)
            {
                data = new Data();
                data.Playlists.Add(new Playlist("Library", PlaylistKind.Library, 0));
                data.Playlists.Add(new Playlist("Music", PlaylistKind.Builtin, PlaylistCollection.MusicKind));
                data.Playlists.Add(new Playlist("Movies", PlaylistKind.Builtin, PlaylistCollection.MoviesKind));
                data.Playlists.Add(new Playlist("Home Videos", PlaylistKind.Builtin, PlaylistCollection.HomeVideosKind));
                data.Playlists.Add(new Playlist("TV Shows", PlaylistKind.Builtin, PlaylistCollection.TVShowsKind));
                data.Playlists.Add(new Playlist("Music Videos", PlaylistKind.Builtin, PlaylistCollection.MusicVideoKind));
                data.Playlists.Add(new Playlist("Podcasts", PlaylistKind.Builtin, PlaylistCollection.PodcastKind));
                data.Playlists.Add(new Playlist("iTunes U", PlaylistKind.Builtin, PlaylistCollection.iTunesUKind));
                data.Playlists.Add(new Playlist("Audiobooks", PlaylistKind.Builtin, PlaylistCollection.AudioBooksKind));
                data.Playlists.Add(new Playlist("Books", PlaylistKind.Builtin, PlaylistCollection.BookKind));
                data.Playlists.Add(new Playlist("Tones", PlaylistKind.Builtin, PlaylistCollection.TonesKind));
            }
            return new iTunesLibrary(data, libFilePath);
        }

        public void Save(Stream stream)
        {
            using (StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
                writer.Write(JsonConvert.SerializeObject(data, Formatting.Indented));
        }

        // The whole index lives in memory; nothing stays open.
        public void Close()
        {
        }
    }

    public class LibrarySettings
    {
        readonly Dictionary<SourceType, bool> visibleSources;

        internal LibrarySettings(Dictionary<SourceType, bool> visibleSources)
        {
            this.visibleSources = visibleSources;
        }

        public void SetSourceVisiable(SourceType source, bool visible)
        {
            visibleSources[source] = visible;
        }
    }

    public enum SourceType
    {
        Movie,
        TVShow,
        Podcast,
        iTunesU,
        AudioBook,
        Tones,
    }
}
