/*
 * Adapts a plain list of device photo objects into the media player's playlist interfaces so
 * camera videos can be played. CamVideoPlayList is a fixed-identity playlist that wraps the list
 * in a MediaPlayTrackCollection and stores shuffle and repeat settings without acting on them. The
 * collection keeps a reference to the caller's list rather than a copy, so Count and the indexer
 * reflect later changes to that list. Indexed access wraps each element as a CamPlayTrack that
 * reads its values from the underlying IPhoto. Enumeration instead yields the raw list elements
 * cast to IMedia.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.UI.MediaPlay;

namespace IxtaDor.DeviceRes.Photo {
    public class CamVideoPlayList : IMediaPlayList {
        private int id;
        private string name;
        private bool shuffle;
        private PlayListRepeatMode repeatMode;
        private MediaPlayTrackCollection tracks;

        public CamVideoPlayList(IList list) {
            // The id is always 1 and the name starts as "Media" for every instance; only Name can
            // be changed later.
            this.id = 1;
            this.name = "Media";

            this.tracks = new MediaPlayTrackCollection(list);
        }

        public int Id {
            get {
                return id;
            }
        }

        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }

        /// <summary>
        /// Recomputed on each read by walking Tracks and adding every track's Duration, so an empty
        /// list gives 0.
        /// </summary>
        public double Duration {
            get {
                double ret = 0;
                foreach (IPlayTrack track in this.Tracks) {
                    ret += track.Duration;
                }
                return ret;
            }
        }

        public bool Shuffle {
            get {
                return shuffle;
            }
            set {
                shuffle = value;
            }
        }

        public PlayListRepeatMode RepeatMode {
            get {
                return repeatMode;
            }
            set {
                repeatMode = value;
            }
        }

        public IPlayTrackCollection Tracks {
            get {
                return tracks;
            }
        }
    }

    public class MediaPlayTrackCollection : IPlayTrackCollection, IEnumerable {
        IList list;

        public MediaPlayTrackCollection(IList list) {
            this.list = list;
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return new LibraryPlayListEnumerator(list.GetEnumerator());
        }

        /// <summary>
        /// Linear search using the collection's own enumerator with an ordinal string comparison;
        /// the first match wins when titles repeat, and null means no match.
        /// </summary>
        public IPlayTrack GetItemByName(string name) {
            foreach (IPlayTrack track in this) {
                if (track.Name == name)
                    return track;
            }
            return null;
        }

        public IPlayTrack GetItemByPlayOrder(int index) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Each read builds a new CamPlayTrack around list[index], so HasPlayed set on one returned
        /// track is not seen through a later lookup of the same index.
        /// </summary>
        public IPlayTrack this[int index] {
            get {
                return new CamPlayTrack(list[index] as IPhoto, index);
            }
            set {
                throw new NotSupportedException();
            }
        }

        public int Count {
            get {
                return list.Count;
            }
        }

        /// <summary>
        /// Forwards MoveNext, Reset and Current to the list's own enumerator, casting each current
        /// element to IMedia.
        /// </summary>
        private sealed class LibraryPlayListEnumerator : IEnumerator, ICloneable {
            IEnumerator source;

            internal LibraryPlayListEnumerator(IEnumerator source) {
                this.source = source;
            }

            #region IEnumerator Members

            public Object Clone() {
                // MemberwiseClone copies the reference to the source enumerator, so a clone and
                // the original advance the same underlying position.
                return this.MemberwiseClone();
            }

            public Boolean MoveNext() {
                return source.MoveNext();
            }

            public void Reset() {
                source.Reset();
            }

            public Object Current {
                get {
                    return (IMedia)source.Current;
                }
            }

            #endregion
        }

        private class CamPlayTrack : IPlayTrack {
            private IPhoto photo;
            /// <summary>
            /// The position this track had in the list when the indexer created it.
            /// </summary>
            private int index;
            private bool hasPlay = false;
            public CamPlayTrack(IPhoto photo, int index) {
                this.photo = photo;
                this.index = index;
            }

            public Int32 Id {
                get {
                    return (Int32)photo.Id;
                }
            }

            public Int32 Index {
                get {
                    return index;
                }
            }

            public String Name {
                get {
                    return photo.Title;
                }
            }

            public String FilePath {
                get {
                    // Collapses doubled slashes pairwise from left to right, so "a//b" becomes
                    // "a/b" and "a///b" becomes "a//b".
                    return photo.Path.Replace("//", "/");
                }
            }

            public IPlayableMedia SourceMedia {
                get {
                    return (IPlayableMedia)photo;
                }
            }

            public System.Drawing.Image ThumbnailImage {
                get {
                    return null;
                }
            }

            public PlayListKind Kind {
                get {
                    return PlayListKind.Device;
                }
            }

            public Int64 FileSize {
                get {
                    return photo.Size;
                }
            }

            public Double Duration {
                get {
                    return (this.photo as IPlayableMedia).Duration;
                }
            }

            public Boolean HasPlayed {
                get {
                    return hasPlay;
                }
                set {
                    hasPlay = value;
                }
            }
            public MediaType MediaType {
                get {
                    return photo.MediaType;
                }
            }
        }
    }
}
