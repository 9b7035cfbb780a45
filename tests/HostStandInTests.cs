using System;
using System.IO;
using System.Linq;
using Foundation;
using Syromex.AppFramework.Foundation;
using Syromex.AppFramework.Services;
using Syromex.iTunes;
using Xunit;

namespace Tests
{
    public class HostStandInTests
    {
        // Copy to iTunes as iTunesLibraryHelper and SmartMediaExportItem do it: the library file found under the
        // user's Music folder is loaded, a copied song is added to the master and music lists and saved; loading the
        // file again lists the song with its file.
        [Fact]
        public void ITunesLibraryKeepsAnAddedSong()
        {
            // A fresh folder name per run keeps runs from sharing library or song files.
            string music = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // The previous value is kept so the finally block can put it back; setting it back to
            // null removes the variable again.
            string old = Environment.GetEnvironmentVariable("XDG_MUSIC_DIR");
            Environment.SetEnvironmentVariable("XDG_MUSIC_DIR", music);
            try
            {
                // This Music-folder lookup is expected to land in the temp folder set above, since
                // only that folder's iTunes directory is created and the library file is written
                // under it.
                string itl = Path.Combine(NSSearchPath.GetDirectories(NSSearchPathDirectory.MusicDirectory, NSSearchPathDomain.User, true)[0] + "/iTunes", "iTunes Library.itl");
                Directory.CreateDirectory(Path.Combine(music, "iTunes", "My iTunes"));
                File.WriteAllText(itl, "");
                string song = Path.Combine(music, "iTunes", "My iTunes", "Song.mp3");
                File.WriteAllBytes(song, new byte[1234]);

                using (Stream read = File.Open(itl, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                {
                    iTunesLibrary library = iTunesLibrary.FromStream(read, itl);
                    read.Position = 0;
                    Track track = library.Tracks.Add("Song", song, 1234, 3500, 256, 441, 2020, 1);
                    library.Playlists.Master.Items.Add(track.Id);
                    library.Playlists.Music.Items.Add(track.Id);
                    // The read stream was opened with FileShare.Read, so it is closed before
                    // File.Create opens the same path for writing; the using block's later dispose
                    // then does nothing more.
                    read.Dispose();
                    using (Stream st = File.Create(itl))
                        library.Save(st);
                }

                using (Stream again = File.OpenRead(itl))
                {
                    iTunesLibrary library = iTunesLibrary.FromStream(again, itl);
                    // Single fails unless the reloaded list holds exactly one entry, so a
                    // duplicate add fails the test too.
                    Track listed = library.Tracks.Find(library.Playlists.Music.Items.Single().TrackId);
                    Assert.Equal("Song", listed.Name);
                    Assert.Equal(1234, listed.Size);
                    Assert.True(File.Exists(listed.Path));
                    Assert.Equal(listed.Id, library.Playlists.Master.Items.Single().TrackId);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_MUSIC_DIR", old);
                // A recursive delete also removes the song and library file created inside.
                Directory.Delete(music, true);
            }
        }

        // The licence framework refuses in both API versions RegisterHelper and MainForm use.
        [Fact]
        public void WafAnswersNotAuthorized()
        {
            const string purchaseId = "com.syromex.drfonemac.iostransfer";
            Assert.Equal(AuthorizationStatus.Unauthorized, WAF.CheckAuth(purchaseId, "serial"));
            Assert.NotEqual(AuthorizationStatus.available, WAF.CheckAuth(purchaseId, ""));
            Assert.Null(WAF.GetLicense(purchaseId));
            Assert.False(WAF.HasLogon);
        }
    }
}
