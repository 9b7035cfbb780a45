// Stands for the playlists of the iTunes media library (Syromex.iTunes).
// The master list, the built-in media lists (told apart by DistinguishedKind) and the user's playlists, each an
// ordered list of track ids.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Syromex.iTunes
{
    public enum PlaylistKind
    {
        Library,
        Builtin,
        User,
        ITunesPlaylist,
        ITunesSmartPlaylist,
    }

    public class PlaylistItem
    {
        public int Id { get; set; }
        public int TrackId { get; set; }
        public int ParentId { get; set; }
        public string Title { get; set; }
    }

    public class SubscriptionItem
    {
        public string FeedUrl { get; set; }
        public ulong TrackPId { get; set; }
    }

    public class Playlist
    {
        [JsonProperty] List<PlaylistItem> items = new List<PlaylistItem>();
        [JsonProperty] List<SubscriptionItem> subscriptions = new List<SubscriptionItem>();

        [JsonConstructor]
        Playlist()
        {
        }

        internal Playlist(string name, PlaylistKind kind, int distinguishedKind)
        {
            Id = iTunesLibrary.NewPersistentId();
            Name = name;
            Kind = kind;
            DistinguishedKind = distinguishedKind;
        }

        public ulong Id { get; set; }
        public string Name { get; set; }
        public PlaylistKind Kind { get; set; }
        public int DistinguishedKind { get; set; }
        public int Type { get; set; }
        public byte[] SmartCriteria { get; set; }
        public byte[] SmartInfo { get; set; }

        [JsonIgnore]
        public int ItemCount { get { return items.Count; } }

        [JsonIgnore]
        public PlaylistItemCollection Items { get { return new PlaylistItemCollection(items); } }

        [JsonIgnore]
        public Subscription Subscription { get { return new Subscription(subscriptions); } }
    }

    public class PlaylistItemCollection : IEnumerable<PlaylistItem>
    {
        readonly List<PlaylistItem> items;

        internal PlaylistItemCollection(List<PlaylistItem> items)
        {
            this.items = items;
        }

        public int Count { get { return items.Count; } }

        public PlaylistItem Add(int trackId)
        {
            return Add(trackId, null);
        }

        public PlaylistItem Add(int trackId, string title)
        {
            PlaylistItem item = new PlaylistItem { Id = items.Count == 0 ? 1 : items.Max(i => i.Id) + 1, TrackId = trackId, Title = title };
            items.Add(item);
            return item;
        }

        public PlaylistItem Find(int trackId)
        {
            return items.FirstOrDefault(i => i.TrackId == trackId);
        }

        public bool Remove(int trackId)
        {
            return items.RemoveAll(i => i.TrackId == trackId) > 0;
        }

        public IEnumerator<PlaylistItem> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    // The feeds (podcasts, iTunes U) a playlist is subscribed to, each with the track that stands for the feed.
    public class Subscription
    {
        internal Subscription(List<SubscriptionItem> children)
        {
            Children = new SubscriptionItemCollection(children);
        }

        public SubscriptionItemCollection Children { get; }
    }

    public class SubscriptionItemCollection
    {
        readonly List<SubscriptionItem> items;

        internal SubscriptionItemCollection(List<SubscriptionItem> items)
        {
            this.items = items;
        }

        public SubscriptionItem Find(string feedUrl)
        {
            return items.FirstOrDefault(i => i.FeedUrl == feedUrl);
        }

        public SubscriptionItem Add(string feedUrl, ulong trackPid)
        {
            SubscriptionItem item = new SubscriptionItem { FeedUrl = feedUrl, TrackPId = trackPid };
            items.Add(item);
            return item;
        }
    }

    public class PlaylistCollection : IEnumerable<Playlist>
    {
        // DistinguishedKind of the built-in lists, as 009 reads them (4 audio, 2 video, 3 movie, 10 TV,
        // 47 podcast, 48 audiobook; 5 and 58 exist on iOS only).
        internal const int MoviesKind = 2, HomeVideosKind = 3, MusicKind = 4, BookKind = 5, TVShowsKind = 10,
            MusicVideoKind = 26, iTunesUKind = 31, PodcastKind = 47, AudioBooksKind = 48, TonesKind = 58;

        readonly List<Playlist> playlists;

        internal PlaylistCollection(List<Playlist> playlists)
        {
            this.playlists = playlists;
        }

        public Playlist Master { get { return playlists.FirstOrDefault(p => p.Kind == PlaylistKind.Library); } }
        public Playlist Music { get { return Builtin(MusicKind); } }
        public Playlist Movies { get { return Builtin(MoviesKind); } }
        public Playlist HomeVideos { get { return Builtin(HomeVideosKind); } }
        public Playlist TVShows { get { return Builtin(TVShowsKind); } }
        public Playlist MusicVideo { get { return Builtin(MusicVideoKind); } }
        public Playlist Podcast { get { return Builtin(PodcastKind); } }
        public Playlist iTunesU { get { return Builtin(iTunesUKind); } }
        public Playlist AudioBooks { get { return Builtin(AudioBooksKind); } }
        public Playlist Book { get { return Builtin(BookKind); } }
        public Playlist Tones { get { return Builtin(TonesKind); } }

        Playlist Builtin(int distinguishedKind)
        {
            return playlists.FirstOrDefault(p => p.Kind == PlaylistKind.Builtin && p.DistinguishedKind == distinguishedKind);
        }

        public Playlist Add(string name)
        {
            Playlist playlist = new Playlist(name, PlaylistKind.User, 0);
            playlists.Add(playlist);
            return playlist;
        }

        public Playlist Find(ulong id)
        {
            return playlists.FirstOrDefault(p => p.Id == id);
        }

        public IEnumerator<Playlist> GetEnumerator()
        {
            return playlists.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
