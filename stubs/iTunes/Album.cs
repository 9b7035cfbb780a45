// Stands for the album and artist records of the iTunes media library (Syromex.iTunes).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Syromex.iTunes
{
    public enum AlbumKind
    {
        Music,
        Podcast,
        iTunesU,
    }

    public class Album
    {
        public ulong Id { get; set; }
        public string Name { get; set; }
        public string Artist { get; set; }
        public byte Rating { get; set; }
        public AlbumKind Kind { get; set; }
        public string FeedUrl { get; set; }
    }

    public class Artist
    {
        public ulong Id { get; set; }
        public string Name { get; set; }
    }

    public class AlbumCollection : IEnumerable<Album>
    {
        readonly List<Album> albums;

        internal AlbumCollection(List<Album> albums)
        {
            this.albums = albums;
        }

        // The album of a feed (podcast or iTunes U).
        public Album Find(string feedUrl)
        {
            return albums.FirstOrDefault(a => a.FeedUrl == feedUrl);
        }

        public Album Add(string name, string feedUrl, AlbumKind kind)
        {
            Album album = new Album { Id = iTunesLibrary.NewPersistentId(), Name = name, FeedUrl = feedUrl, Kind = kind };
            albums.Add(album);
            return album;
        }

        public Album Add(string name, ulong trackPid, string albumArtist, string artistName)
        {
            Album album = new Album { Id = iTunesLibrary.NewPersistentId(), Name = name, Artist = albumArtist };
            albums.Add(album);
            return album;
        }

        public IEnumerator<Album> GetEnumerator()
        {
            return albums.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ArtistCollection : IEnumerable<Artist>
    {
        readonly List<Artist> artists;

        internal ArtistCollection(List<Artist> artists)
        {
            this.artists = artists;
        }

        public Artist Add(string name)
        {
            Artist artist = new Artist { Id = iTunesLibrary.NewPersistentId(), Name = name };
            artists.Add(artist);
            return artist;
        }

        public IEnumerator<Artist> GetEnumerator()
        {
            return artists.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
