/*
 * A tree node for one photo album. It shows the album's title, picks an icon skin name based on
 * what kind of album it is, and creates the photo page for the album when that page is first
 * requested. The album-based constructor passes the title to the base class and then works out the
 * icon. The Album setter keeps the shown text in step with the album's title.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN;
using ZALRELIN.Device;
using WUL.Core;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Photo
{
    public class AlbumNode : ResNode, IAlbumNode, IResNode
    {
        #region Fields

        /// <summary>
        /// Stays null when the node is built with either constructor that takes no album, until the
        /// Album property is set.
        /// </summary>
        private IPhotoAlbum album;
        private PhotoPage photoPage;
        private bool isAllPhoto;
        private System.ComponentModel.IContainer components = null;

        #endregion Fields

        #region Constructors

        public AlbumNode()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The album must not be null, because its Title is read before the body runs. The album is
        /// stored before GetIconSkinName runs, because that method inspects it.
        /// </summary>
        public AlbumNode(IPhotoAlbum album, AfterLabelEditEventHandler onAfterlabelEdit)
            : base(album.Title, string.Empty)
        {
            InitializeComponent();

            this.album = album;
            onAfterLabelEdit = onAfterlabelEdit;
            IconSkinName = GetIconSkinName();
        }
        /// <summary>
        /// Does not call InitializeComponent. It places the icon and label through MobileLocation
        /// instead.
        /// </summary>
        public AlbumNode(string title, string iconSkinName)
            : base(title, iconSkinName)
        {
            IconSkinName = iconSkinName;
            MobileLocation();
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// For a favorite folder, each listed subclass gets its own skin (PhotoFavorite gives
        /// AlbumIcon(PhotoFavorite)) and any other subclass gets AlbumIcon(None). A photo folder
        /// whose category is AllPhotos, MyPhotos, CameraRoll or Video gets a skin named after that
        /// category. Any other album gets AlbumIcon(Library).
        /// </summary>
        private string GetIconSkinName()
        {
            if (album is IFavoriteFolder)
            {
                FavoriteSubClass favoriteSubClass = (album as IFavoriteFolder).SubClass;
                switch (favoriteSubClass)
                {
                    case FavoriteSubClass.PhotoFavorite:
                    case FavoriteSubClass.PhotofaceFavorite:
                    case FavoriteSubClass.PanoramaFavorite:
                    case FavoriteSubClass.BurstFavorite:
                    case FavoriteSubClass.AnimatedFavorite:
                    case FavoriteSubClass.LiveFavorite:
                    case FavoriteSubClass.CameraRollScreenshots:
                    case FavoriteSubClass.DepthEffectFavorite:
                    case FavoriteSubClass.VideoFavorite:
                        return string.Format("AlbumIcon({0})", favoriteSubClass);
                    default: return "AlbumIcon(None)";
                }
            }
            else
            {
                bool showFixedIcon = (album as IPhotoFolder) != null;
                if (showFixedIcon)
                {
                    MediaFolderCategory folderCategory = (album as IPhotoFolder).Category;
                    showFixedIcon = folderCategory == MediaFolderCategory.AllPhotos ||
                                    folderCategory == MediaFolderCategory.MyPhotos ||
                                    folderCategory == MediaFolderCategory.CameraRoll ||
                                    folderCategory == MediaFolderCategory.Video;
                }
                return showFixedIcon ? string.Format("AlbumIcon({0})", (album as IPhotoFolder).Category) : "AlbumIcon(Library)";
            }
        }
        /// <summary>
        /// Moves the icon to (24, 8) and the label to (59, 9), the same positions
        /// InitializeComponent sets.
        /// </summary>
        public void MobileLocation()
        {
            imgIcon.Location = new Point(24, 8);
            lblText.Location = new Point(59, 9);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // imgIcon
            // 
            this.imgIcon.Location = new System.Drawing.Point(24, 8);
            this.imgIcon.SkinName = "AlbumIcon";
            // 
            // lblText
            // 
            this.lblText.Location = new System.Drawing.Point(59, 9);
            this.lblText.Size = new System.Drawing.Size(132, 21);
            this.lblText.Text = "";
            // 
            // AlbumNode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(0F, 0F);
            this.IconSkinName = "AlbumIcon";
            this.Name = "AlbumNode";
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Methods

        #region Properties

        public IPhotoAlbum Album
        {
            get
            {
                return album;
            }
            // The value must not be null, because its Title is read right away to update Text.
            set
            {
                album = value;
                Text = album.Title;
            }
        }

        public bool IsAllPhoto
        {
            get
            {
                return isAllPhoto;
            }

            // Setting true moves the controls through MobileLocation. Setting false only stores
            // the flag and leaves the layout as it is.
            set
            {
                isAllPhoto = value;
                if (isAllPhoto)
                {
                    MobileLocation();
                }
            }
        }

        /// <summary>
        /// Built on first access with this node as its owner, then reused on every later call.
        /// </summary>
        public override IResPage ResPage
        {
            get
            {
                if (photoPage == null)
                {
                    photoPage = new PhotoPage(this);
                }
                return photoPage;
            }
        }

        #endregion Properties
    }
}
