/*
 * Start page of the transfer dialog, offering two directions, device to library and library to
 * device, each as a link label and an image. On load it fills both labels from one localized
 * template with the device name highlighted, and it picks image skins by library type. The host
 * subscribes to the two image events, which forward straight to the images' Click events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Localization;
using IxtaDor;
using IxtaDor.DeviceRes.MediaCommon;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    [ToolboxItem(true)]
    public partial class StartControlForNoiTunes : WUL.Ctrls.GUserControl
    {
        string deviceName;
        private ZALRELIN.Device.LibraryType transferType;
        public StartControlForNoiTunes(string deviceName, ZALRELIN.Device.LibraryType type)
        {
            InitializeComponent();
            this.deviceName = deviceName;
            this.transferType = type;
        }

        /// <summary>
        /// Returns the type given to the constructor; PrepareTransferForm passes it on to
        /// transferData.
        /// </summary>
        public ZALRELIN.Device.LibraryType currentTransferType
        {
            get { return this.transferType; }
        }

        /// <summary>
        /// Wraps in a colored font tag the placeholder that OnLoad fills with the device name: {1}
        /// when toDevice, {0} otherwise. A translation lacking that placeholder is returned
        /// unchanged.
        /// </summary>
        private string formatString(bool toDevice)
        {
            string str = ML.GetText("INF_TransferPCAndDeviceTitle", "Copy {0} to {1}");
            if (toDevice)
            {
                str = str.Replace("{1}", "<font color='#00B8E1'>{1}</font>");
            }
            else
            {
                str = str.Replace("{0}", "<font color='#00B8E1'>{0}</font>");
            }
            return str;
        }

        private void loadSkin()
        {
            Dictionary<ZALRELIN.Device.LibraryType, Dictionary<string, string>> skinMap = new Dictionary<ZALRELIN.Device.LibraryType, Dictionary<string, string>>()
            {
                {LibraryType.iTunesOption, new Dictionary<string, string>()
                   { {"DeviceToPC","DeviceToMusic"},{"PCToDevice","MusicToDevice"}
                   } 
                },
                {LibraryType.PodcastOption, new Dictionary<string, string>()
                   { {"DeviceToPC","DeviceToPodcasts"},{"PCToDevice","PodcastsToDevice"}
                   } 
                  
                },
                {LibraryType.VideoOption, new Dictionary<string, string>()
                   { {"DeviceToPC","DeviceToTV"},{"PCToDevice","TVToDevice"}
                   }
                },
            };
            // Keyed by the static LibraryMgrHelper.libraryType, not transferType;
            // showPrepareTransferForm sets both to the same value. Any type outside the three
            // entries throws KeyNotFoundException.
            var dic = skinMap[LibraryMgrHelper.libraryType];
            if (dic.Count > 0)
            {
                this.imageForDeviceToPC.SkinName = dic["DeviceToPC"];
                this.imageForPCToDevice.SkinName = dic["PCToDevice"];
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // For deviceName "Pad", the default template yields "Copy <font
            // color='#00B8E1'>Pad</font> to " followed by Global.libraryAppName. The next line
            // swaps the arguments, so the device name is again the highlighted part.
            this.lnkDeviceToPC.Text = string.Format(formatString(false), this.deviceName, Global.libraryAppName);
            this.lnkPCToDevice.Text = string.Format(formatString(true), Global.libraryAppName, this.deviceName);
            loadSkin();
        }

        #region Events

        /// <summary>
        /// No delegate is stored here: handlers attach directly to the image's Click, so sender is
        /// the image control.
        /// </summary>
        public event EventHandler ImageHandleForDeviceToPC
        {
            add
            {
                this.imageForDeviceToPC.Click += value;
            }
            remove
            {
                this.imageForDeviceToPC.Click -= value;
            }
        }

        public event EventHandler ImageHandleForPCToDevice
        {
            add
            {
                this.imageForPCToDevice.Click += value;
            }
            remove
            {
                this.imageForPCToDevice.Click -= value;
            }
        }
        #endregion

    }
}
