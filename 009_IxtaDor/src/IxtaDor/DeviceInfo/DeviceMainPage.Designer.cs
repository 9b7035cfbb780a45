using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using IxtaDor;
using IxtaDor.Connection;
using IxtaDor.Util;
using WUL.Core;
using WUL.Ctrls;

namespace IxtaDor.DeviceInfo
{
    public class DeviceMainPage : NavigatePage
    {
        public static bool IsConnecting = false;
        public static bool IsShowInfoPage = false;

        private WelcomePage welcomePage;
        private ConnectPage connectPage;
        private DeviceInfoPage deviceInfoPage;
        private DeviceInfoPageForNoiTunes deviceInfoPageForNoiTunes;
        private NoDeviceDetectedPage noDevicePage;

        private IContainer components;
        private GPageControl devicePages;

        public DeviceMainPage(IMobileDevice device)
            : base(device, PageType.Device)
        {
            InitializeComponent();
            this.SizeChanged += new EventHandler(DeviceMainPage_SizeChanged);
            AdjuctUI();
            InitPages();
        }

        private void DeviceMainPage_SizeChanged(object sender, EventArgs e)
        {
            AdjuctUI();
        }

        private void AdjuctUI()
        {
            devicePages.Location = new Point((this.Width - devicePages.Width) / 2, (this.Height - devicePages.Height) / 2);
        }

        void initDeviceInfoPages()
        {
            if (!Global.hasBeyond1015System)
            {
                deviceInfoPageForNoiTunes = new DeviceInfoPageForNoiTunes(this);
                devicePages.Pages.Add(deviceInfoPageForNoiTunes);
            }
            else
            {
                deviceInfoPage = new DeviceInfoPage(this);
                deviceInfoPage.SwitchConnectPageEvent += this.DeviceInfoPage_SwitchConnectPageEvent;
                devicePages.Pages.Add(deviceInfoPage);
            }
        }

        private void InitPages()
        {
            welcomePage = new WelcomePage();
            welcomePage.UnrecognizedLinkClick += welcomePage_UnrecognizedLinkClick;
            devicePages.Pages.Add(welcomePage);

            connectPage = new ConnectPage();
            connectPage.OnConnectSuccess += connectPage_OnConnectSuccess;
            connectPage.OnConnectCancel += connectPage_OnConnectCancel;
            devicePages.Pages.Add(connectPage);

            initDeviceInfoPages();

            noDevicePage = new NoDeviceDetectedPage();
            noDevicePage.BackClick += new EventHandler(noDevicePage_BackClick);
            devicePages.Pages.Add(noDevicePage);

            devicePages.ActivePage = welcomePage;
            CollectConnect();
        }

        void DeviceInfoPage_SwitchConnectPageEvent(object sender, EventArgs e)
        {
            devicePages.ActivePage = welcomePage;
            return;
        }

        private void noDevicePage_BackClick(object sender, EventArgs e)
        {
            devicePages.ActivePage = welcomePage;
            CollectConnect();
        }

        private void welcomePage_UnrecognizedLinkClick(object sender, EventArgs e)
        {
            devicePages.ActivePage = noDevicePage;
            SensorsHelper.TrackerEvent("FoneM_ConnectPage_Click_ConnectTips");
        }

        void connectPage_OnConnectSuccess()
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                LoadData();
            }));
            CollectHomePage();
        }

        void connectPage_OnConnectCancel()
        {
            devicePages.ActivePage = welcomePage;
            SensorsHelper.TrackerEvent("FoneM_Connect_Done", "Result", "Cancel");
            CollectConnect();
        }

        public void StartConnect(IMobileDevice device)
        {
            this.device = device;
            devicePages.ActivePage = connectPage;
            connectPage.StartConnect(device, false);
            if (!Global.hasBeyond1015System)
            {
                deviceInfoPageForNoiTunes.LoadDeviceImage(device);
            }
            else
            {
                deviceInfoPage.LoadDeviceImage(device);
            }
        }

        public override void LoadData()
        {
            base.LoadData();

            if (device == null || !device.Connection.IsOnline)
            {
                if (IsShowInfoPage)
                {
                    devicePages.ActivePage = Global.hasBeyond1015System ? (BasePage)deviceInfoPage : deviceInfoPageForNoiTunes;
                }
                else
                {
                    devicePages.ActivePage = welcomePage;
                }
            }
            else
            {
                if (!Global.hasBeyond1015System)
                {
                    deviceInfoPageForNoiTunes.LoadDataFromDevice(device);
                    devicePages.ActivePage = deviceInfoPageForNoiTunes;
                }
                else
                {
                    deviceInfoPage.LoadDataFromDevice(device);
                    devicePages.ActivePage = deviceInfoPage;
                }
            }
        }

        private void devicePages_PageChanged(object sender, EventArgs e)
        {
            IsConnecting = devicePages.ActivePage == connectPage;
        }

        void CollectConnect()
        {
            if (devicePages.ActivePage == welcomePage)
            {
                string source = isFirstConnectPage ? "FoneM_Startup" : "FoneM_Connect_Break";
                SensorsHelper.TrackerEvent("FoneM_Enter_Connect_Page", "Source_Func", source);
                isFirstConnectPage = false;
            }
        }

        void CollectHomePage()
        {
           SensorsHelper.TrackerEvent("FoneM_Enter_Home_Function", "Source_Func","Default");
        }

        #region Component Designer generated code

        private static bool isFirstConnectPage = true;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.devicePages = new GPageControl();
            ((System.ComponentModel.ISupportInitialize)(this.devicePages)).BeginInit();
            this.SuspendLayout();
            // 
            // devicePages
            // 
            this.devicePages.Location = new System.Drawing.Point(0, 0);
            this.devicePages.Name = "devicePages";
            this.devicePages.Size = new System.Drawing.Size(1130, 543);
            this.devicePages.TabStop = false;
            this.devicePages.PageChanged += new System.EventHandler(this.devicePages_PageChanged);
            // 
            // DeviceMainPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.devicePages);
            this.Name = "DeviceMainPage";
            this.Size = new System.Drawing.Size(1130, 543);
            ((System.ComponentModel.ISupportInitialize)(this.devicePages)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
    }
}
