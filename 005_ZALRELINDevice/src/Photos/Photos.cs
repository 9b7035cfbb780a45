using System;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    public enum MediaFolderCategory
    {
        None = 0,
        Custom = None,

        Camera = 1,
        CameraRoll = Camera,

        Library = 2,
        AllPhotos = Library,
        MyPhotos = Library,
        Photo = Library,
        AlbumRoot = Library,

        APLib = 3,
        PhotoStream = 4,
        PhotoShare = 5,
        SimilarPhoto = 6,
        SimilarPhotos = SimilarPhoto,
        Video = 8,
        MyVideo = Video,
        All = 9,
        FaceAlbum = 10,
        FE_Main = 11,
        FavoritesPhotos = 12,
        CameraBackUp = 13,
        SongDir = 14,
        Agent = 15
    }

    /// <summary>The album flags among MediaAttributes, under the names callers use.</summary>
    public static class FolderAttributes
    {
        public const MediaAttributes Writable = MediaAttributes.Write;
        public const MediaAttributes Renamable = MediaAttributes.Renamable;
        public const MediaAttributes Deletable = MediaAttributes.Delete;
        public const MediaAttributes Editable = MediaAttributes.Editable;
    }

    public static class FolderAttribute
    {
        public const MediaAttributes Writable = MediaAttributes.Write;
    }

    /// <summary>The kind of a favorite (smart) album of an iPhone.</summary>
    public enum FavoriteSubClass
    {
        None = 0,
        Unknown = None,
        PhotoFavorite = 1,
        PhotofaceFavorite = 2,
        PanoramaFavorite = 3,
        BurstFavorite = 4,
        AnimatedFavorite = 5,
        LiveFavorite = 6,
        CameraRollScreenshots = 7,
        ScreenShot = CameraRollScreenshots,
        DepthEffectFavorite = 8,
        VideoFavorite = 9,
        Video = VideoFavorite,
        AllPhotos = 10,
        Photo = 11,
        Hidden = 12,
        Hideen = Hidden,
        Hidden2 = 13,
        Unused_iOS_HiddenPictures = 14,
        RecentlyDeleted = 15,
        SharedPictures = 16,
        CameraRoll = 17
    }

    public enum PhotoOrientation
    {
        Normal = 0,
        Degree90 = 1,
        Rot90 = Degree90,
        Degree180 = 2,
        Rot180 = Degree180,
        Degree270 = 3,
        Rot270 = Degree270,
        Flip = 4,
        Portrait = 5,
        Landscape = 6
    }

    /// <summary>A picture or camera video of the phone; videos play as media.</summary>
    public interface IPhoto : IPlayableMedia
    {
        PhotoOrientation Orientation { get; }
    }

    public interface IPhotoList : IList<IPhoto>
    {
    }

    /// <summary>The photos of a folder or album.</summary>
    public interface IPhotoItemList : IList<IPhoto>
    {
        /// <summary>Adds a new photo with this file name; Put sends its content.</summary>
        IPhoto Add(string fileName, MediaType mediaType, DateTime addedTime, DateTime modifiedTime);

        IPhoto Find(object id);
    }

    /// <summary>An album of the phone's photos.</summary>
    public interface IPhotoAlbum : IRenamableTitledObject, IDataItem, IMobileItemSync, IObjectIdKeyDataItem
    {
        MediaFolderCategory Category { get; }

        MediaAttributes Attributes { get; }
    }

    /// <summary>An album that is a folder of the phone's media.</summary>
    public interface IMediaFolder : IPhotoAlbum
    {
    }

    /// <summary>An album that holds its photos: a folder of the phone.</summary>
    public interface IPhotoFolder : IMediaFolder
    {
        IPhotoItemList Items { get; }

        string Path { get; }
    }

    /// <summary>A photo of an iPhone favorite album: a reference to a photo of a folder.</summary>
    public interface IFavoriteItem : IDataItem
    {
        IPhotoAlbum Folder { get; set; }

        object FolderId { get; }

        object MediaId { get; }
    }

    public interface IFavoriteItemList : IList<IFavoriteItem>
    {
        IFavoriteItem Add(object folderId, object mediaId);
    }

    /// <summary>An iPhone album that lists photos kept in other folders.</summary>
    public interface IFavoriteFolder : IPhotoAlbum
    {
        IFavoriteItemList Items { get; }

        FavoriteSubClass SubClass { get; }

        object DefaultFolderId { get; }
    }

    public interface IPhotoFolderList : IList<IPhotoFolder>
    {
        IPhotoFolder CameraFolder { get; }

        IPhotoFolder Add(string title, MediaFolderCategory category);

        IPhotoFolder Find(object id);
    }

    public interface IFavoriteFolderList : IList<IFavoriteFolder>
    {
        IFavoriteFolder Add(object parentFolderId, string title);
    }

    public static class IPhotoFolderListHelper
    {
        public static IPhotoFolder GetLibraryFolder(this IPhotoFolderList folders)
        {
            foreach (IPhotoFolder folder in folders)
            {
                if (folder.Category == MediaFolderCategory.Library)
                    return folder;
            }
            return null;
        }

        public static IPhotoFolder GetCameraFolder(this IPhotoFolderList folders)
        {
            return folders.CameraFolder;
        }
    }

    public interface IPhotoManager : IMobileReadSync, IMobileWriteSync
    {
        IPhotoFolderList Folders { get; }

        IFavoriteFolderList FavoriteFolders { get; }

        int PhotoCount { get; }

        int SyncVersion { get; }

        MediaCapacitabilities Capacitabilities { get; }

        IEncodeParams EncodeParams { get; }

        string[] SupportFileExtensions { get; }

        bool IsSupportFile(string fileName);

        IAsyncTask Load(SyncLoadKind kind, SyncCompletedHandler completed, object userState);
    }

    /// <summary>A photo found to look like others; photos with one SimilarID form a group.</summary>
    public interface ISimilarPhoto
    {
        int SimilarID { get; }
    }

    /// <summary>Settings of a similar-photo search.</summary>
    public class PhotoParam
    {
        public PhotoParam()
        {
            MaxDistance = 10;
        }

        /// <summary>How many of the 64 bits of two picture hashes may differ for them to match.</summary>
        public int MaxDistance { get; set; }
    }
}
