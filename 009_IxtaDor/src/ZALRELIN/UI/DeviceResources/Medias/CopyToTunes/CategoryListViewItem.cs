using System.Collections.Generic;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Device;
using IxtaDor;
using IxtaDor.DeviceRes.MediaCommon;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>
    /// One row of the copy-to-library list: a media category (or the playlists) of the device, what of it differs
    /// from the library, and how its copy went. Columns: check box, title, size, status.
    /// </summary>
    public class CategoryListViewItem : GCustomListViewItem
    {
        private readonly GCustomListViewSubItem checkItem = new GCustomListViewSubItem();
        private readonly GCustomListViewSubItem titleItem = new GCustomListViewSubItem();
        private readonly GCustomListViewSubItem sizeItem = new GCustomListViewSubItem();
        private readonly GCustomListViewSubItem statusItem = new GCustomListViewSubItem();
        private readonly GCheckBox chkCheck = new GCheckBox { AutoSize = true, Dock = System.Windows.Forms.DockStyle.Fill };
        private readonly List<MediaMatchInfo> changedMedias = new List<MediaMatchInfo>();
        private readonly List<PlaylistMatchInfo> changedPlaylists = new List<PlaylistMatchInfo>();
        private long scanSize;
        private int totalTransferCount;
        private int sucessCount;
        private int failedCount;
        private bool isCopying;

        /// <summary>The row of a media category.</summary>
        public CategoryListViewItem(MediaCategoryType category, string title)
            : this(title)
        {
            Category = category;
            IsPlaylist = false;
        }

        /// <summary>The row of the playlists.</summary>
        public CategoryListViewItem(string title)
        {
            IsPlaylist = true;
            titleItem.Text = title;
            checkItem.GControls.Add(chkCheck);
            SubItems.AddRange(new GCustomListViewSubItem[] { checkItem, titleItem, sizeItem, statusItem });
            CheckBox.Visible = true;
            UpdateStatus();
        }

        // The row's check box, in its first column.
        protected override GCheckBox InitCheckBox()
        {
            return chkCheck;
        }

        public MediaCategoryType Category { get; private set; }

        public bool IsPlaylist { get; private set; }

        public List<MediaMatchInfo> ChangedMedias
        {
            get { return changedMedias; }
        }

        public List<PlaylistMatchInfo> ChangedPlaylists
        {
            get { return changedPlaylists; }
        }

        /// <summary>True when something of this row is missing from the library or differs from it.</summary>
        public bool HasDifferent
        {
            get { return changedMedias.Count > 0 || changedPlaylists.Count > 0; }
        }

        /// <summary>Bytes the copy needs.</summary>
        public long ScanSize
        {
            get { return scanSize; }
            set
            {
                scanSize = value;
                sizeItem.Text = scanSize > 0 ? Global.GetFileSizeStr(scanSize) : string.Empty;
            }
        }

        public int TotalTransferCount
        {
            get { return totalTransferCount; }
            set
            {
                totalTransferCount = value;
                UpdateStatus();
            }
        }

        public int TransferedSucessCount
        {
            get { return sucessCount; }
            set
            {
                sucessCount = value;
                UpdateStatus();
            }
        }

        public int TransferedFailedCount
        {
            get { return failedCount; }
            set
            {
                failedCount = value;
                UpdateStatus();
            }
        }

        /// <summary>True once an item of this row began to copy.</summary>
        public bool IsCopying
        {
            get { return isCopying; }
            set
            {
                isCopying = value;
                UpdateStatus();
            }
        }

        /// <summary>The copy of this row was cancelled.</summary>
        public void StopExport()
        {
            isCopying = false;
            statusItem.Text = ML.GetText("INF_Cancelled", "Cancelled");
        }

        private void UpdateStatus()
        {
            string text;
            if (isCopying)
                text = string.Format("{0}/{1}", sucessCount + failedCount, totalTransferCount);
            else if (totalTransferCount > 0)
                text = string.Format(ML.GetText("INF_NeedCopyCount", "{0} to copy"), totalTransferCount);
            else
                text = string.Empty;
            // The status cell is updated from the copy thread too.
            if (statusItem.InvokeRequired)
                statusItem.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate { statusItem.Text = text; });
            else
                statusItem.Text = text;
        }
    }
}
