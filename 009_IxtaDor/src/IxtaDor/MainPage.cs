/*
 * Hosts the main window's navigation pages in one page control and creates each page only when it
 * is first asked for by PageType. FindPage first records a click-tracking event for the requested
 * type. It then returns the page of that type already in the control, or builds one through
 * CreateFuncPage and adds it. ShowPage, LoadData, StartConnect and RefreshData all reach pages
 * through this lookup or through the control's page list. ReleaseResPages drops every navigate
 * page except the device page, and assigning Device reloads the device page while the constructor
 * only stores it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Graphics;
using WUL.Localization;
using WUL.Util;
using Syromex.DataCollect;
using IxtaDor.DeviceInfo;
using IxtaDor.Util;
using IxtaDor.DeviceRes;
using IxtaDor.DeviceRes.Music;
using IxtaDor.DeviceRes.Video;
using IxtaDor.DeviceRes.Photo;
using IxtaDor.DeviceRes.Information;
using IxtaDor.DeviceRes.App;
using IxtaDor.DeviceRes.Files;

namespace IxtaDor
{
    /// <summary>
    /// Every page CreateFuncPage builds receives the device held at the time of creation, so pages
    /// created earlier keep the device they were built with.
    /// </summary>
    public class MainPage : BasePage, IMainPage, IResPage
    {
        private IContainer components;
        private GPageControl naviPages;

        /// <summary>
        /// Stores the device without calling LoadData, so no page exists until something asks for
        /// one.
        /// </summary>
        public MainPage(IMobileDevice device)
        {
            InitializeComponent();
            this.device = device;
        }

        public IMobileDevice Device
        {
            get
            {
                return this.device;
            }
            // Assigning a device pushes it to the device page and reloads it; since FindPage
            // creates missing pages, this can also add the device page to the control.
            set
            {
                this.device = value;
                this.LoadData();
            }
        }

        public GButton CurrentButton { get; set; }
        /// <summary>
        /// When true, the next FindPage for the device page records one home-entry event and clears
        /// the flag, so each setting yields at most one event.
        /// </summary>
        public bool ButtonTrigger = false;

        public void LoadData()
        {
            INavigatePage page = this.FindPage(PageType.Device);
            if (page != null)
            {
                page.Device = this.Device;
                page.LoadData();
            }
        }

        public void StartConnect(IMobileDevice device)
        {
            DeviceMainPage deviceMainPage = this.FindPage(PageType.Device) as DeviceMainPage;
            if (deviceMainPage != null)
            {
                deviceMainPage.StartConnect(device);
            }
        }

        public void ReleaseResPages()
        {
            // Walks backwards so RemoveAt does not shift entries still to be visited; with pages
            // [Device, Music, Video], index 2 and then 1 are removed and index 0 is kept.
            for (int i = this.naviPages.Pages.Count - 1; i >= 0; i--)
            {
                INavigatePage page = this.naviPages.Pages[i] as INavigatePage;
                if (page != null && page.PageType != PageType.Device)
                {
                    GControl control = this.naviPages.Pages[i];
                    this.naviPages.Pages.RemoveAt(i);
                    // Removed pages are disposed, so references held elsewhere must not be used
                    // afterwards; entries that are not INavigatePage stay in the list.
                    control.Dispose();
                }
            }
        }


        public void RefreshData(PageType pageType)
        {
            // Reloads only the first page with a matching type; if none exists nothing is created.
            foreach (INavigatePage item in naviPages.Pages)
            {
                if (item.PageType == pageType)
                {
                    item.LoadData();
                    break;
                }
            }
        }

        public void ShowPage(PageType pageType)
        {
            INavigatePage page = this.FindPage(pageType);
            if (page != null)
            {
                // Music and Video pages reload their data every time they are shown, including
                // right after FindPage has created them.
                this.naviPages.ActivePage = page as GControl;
                if (page is MusicMainPage)
                {
                    RefreshData(PageType.Music);
                }

                if (page is VideoMainPage)
                {
                    RefreshData(PageType.Video);
                }
            }
        }

        private INavigatePage FindPage(PageType pageType)
        {
            // Each lookup logs a tracking event, including the lookups made by LoadData and
            // StartConnect; Collaborat and unlisted types log nothing.
            switch (pageType)
            {
                case PageType.Device:
					if(ButtonTrigger==true){
						CollectClick("FoneM_Enter_Home_Function");
                        ButtonTrigger = false;
					}
                     
                    break;
                case PageType.Music:
                    CollectClick("FoneM_ClickTab_Music");
                    break;
                case PageType.Video:
                    CollectClick("FoneM_ClickTab_Videos");
                    break;
                case PageType.Photo:
                    CollectClick("FoneM_ClickTab_Photos");
                    break;
                case PageType.Information:
                    CollectClick("FoneM_ClickTab_Information");
                    break;
                case PageType.App:
                    CollectClick("FoneM_ClickTab_APPs");
                    break;
                case PageType.Explorer:
                    CollectClick("FoneM_ClickTab_Explorer");
                    break;
            }
            // Returning the page already in the list keeps one instance per type for as long as it
            // stays there.
            foreach (INavigatePage item in this.naviPages.Pages)
            {
                if (item.PageType == pageType)
                {
                    return item;
                }
            }
            // Types without a case in CreateFuncPage give null, which is returned without adding
            // anything, so callers must check for null.
            INavigatePage navigatePage = this.CreateFuncPage(pageType);
            if (navigatePage != null)
            {
                this.naviPages.Pages.Add(navigatePage as GControl);
            }
            return navigatePage;
        }

        public INavigatePage CreateFuncPage(PageType pageType)
        {
            Console.WriteLine("PageType " + pageType.ToString());
            switch (pageType)
            {
                case PageType.Device:
                    return new DeviceMainPage(device);
                case PageType.Music:
                    // Music, Video and Collaborat pages also get this page, so they can call back
                    // into it.
                    return new MusicMainPage(device,this);
                case PageType.Video:
                    return new VideoMainPage(device, this);
                case PageType.Photo:
                    return new PhotoMainPage(device);
                case PageType.Information:
                    return new InfoMainPage(device);
                case PageType.App:
                    return new AppMainPage(device);
                case PageType.Explorer:
                    return new FilesMainPage(device);
                case PageType.Collaborat:
                    return new CollaboratMainForm(device,this);
                default:
                    return null;
            }
        }

        private void CollectClick(string sensorsEvent)
        {
            SensorsHelper.TrackerEvent(sensorsEvent, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.naviPages = new GPageControl();
            ((ISupportInitialize)(this.naviPages)).BeginInit();
            this.SuspendLayout();
            // 
            // naviPages
            // 
            this.naviPages.BackColor = Color.Transparent;
            this.naviPages.Dock = DockStyle.Fill;
            this.naviPages.Location = new Point(0, 0);
            this.naviPages.Margin = new Padding(0);
            this.naviPages.Name = "naviPages";
            this.naviPages.Size = new Size(1131, 662);
            this.naviPages.TabStop = false;
            // 
            // MainPage
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.GControls.Add(this.naviPages);
            this.Margin = new Padding(0);
            this.Name = "MainPage";
            this.Size = new Size(1131, 662);
            ((ISupportInitialize)(this.naviPages)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
