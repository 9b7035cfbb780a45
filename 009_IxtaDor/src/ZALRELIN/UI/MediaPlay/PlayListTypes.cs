using ZALRELIN.Device;

namespace ZALRELIN.UI.MediaPlay
{
    /// <summary>How the player goes on after a track; the repeat button steps through them in this order.</summary>
    public enum PlayListRepeatMode
    {
        Once,
        PlayAll,
        RepeatOne,
        RepeatAll,
        Shuffle
    }

    /// <summary>Where a track's file is: on the device, in the library, or a file of the computer.</summary>
    public enum PlayListKind
    {
        Device,
        Library,
        File
    }

    /// <summary>One track the player can play.</summary>
    public interface IPlayTrack
    {
        int Id { get; }

        int Index { get; }

        string Name { get; }

        string FilePath { get; }

        long FileSize { get; }

        double Duration { get; }

        PlayListKind Kind { get; }

        IPlayableMedia SourceMedia { get; }
    }

    /// <summary>The tracks of a play list, by position.</summary>
    public interface IPlayTrackCollection : System.Collections.IEnumerable
    {
        int Count { get; }

        IPlayTrack this[int index] { get; }
    }

    /// <summary>What the player plays: a list of tracks.</summary>
    public interface IMediaPlayList
    {
        IPlayTrackCollection Tracks { get; }
    }

    /// <summary>A media player window (the player form); nothing is called through it.</summary>
    public interface IMediaPlayer
    {
    }
}
