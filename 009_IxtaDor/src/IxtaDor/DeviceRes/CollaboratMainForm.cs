/*
 * Hosts either a first-connection guide or the main function view inside one page control, and
 * picks an export directory when data loads. LoadData reads the first-connection flag from the app
 * config and passes the choice to ChangeActivePage. ChangeActivePage creates each child view the
 * first time it is needed, adds it to pcPage and makes it the active page. When the guide raises
 * its connection-complete event, the page switches to the function view. LoadData also sends a
 * tracking event when the static sourceTag is set, and sets the export directory to a folder under
 * the roaming application-data path.
 */
using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using WUL.Ctrls;

using ZALRELIN.Device;

using IxtaDor.Util;

namespace IxtaDor.DeviceRes
{
    [ToolboxItem(true)]
    public class CollaboratMainForm : NavigatePage
    {
        private CollaboratGuideMainForm guideMainForm;
        private CollaboratFunctionMainForm functionMainForm;
        private MainPage OwnerPage;
        private enum CurPageType
        {
            GuideForm,
            FunctionForm
        };

        /// <summary>
        /// Static, so every instance of this page shares one device through SocketDevice.
        /// </summary>
        private static IMobileDevice socketDevice;
        static public IMobileDevice SocketDevice
        {
            get { return socketDevice; }
            set { socketDevice = value; }
        }

        /// <summary>
        /// Static, so the value stays set across page instances until LoadData consumes it and
        /// clears it to null.
        /// </summary>
        public static string sourceTag;

        public CollaboratMainForm(IMobileDevice device, MainPage OwnerPage)
            : base(device, IxtaDor.PageType.Collaborat)
        {
            InitializeComponent();
            this.OwnerPage = OwnerPage;
        }

        public override void LoadData()
        {
            base.LoadData();
            
            // 如果是首次连接手机，展示引导动画
            if (TGConfig.AppConfig.System.IsFirstConnection)
            {
                ChangeActivePage(CurPageType.GuideForm);
            }
            else
            {
                //如果不是首次连接引导
                ChangeActivePage(CurPageType.FunctionForm);
            }

            // Because sourceTag is cleared right after tracking, one assignment of the tag
            // produces one event, even if LoadData runs again.
            if (!string.IsNullOrEmpty(sourceTag))
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("Source_Func", sourceTag);
                if(TGConfig.AppConfig.System.IsFirstConnection)
                    dic.Add("First_Page_Display", "Get_Started_Page");
                else
                    dic.Add("First_Page_Display", "Disconnected_Page");
                SensorsHelper.TrackerEvent("FoneM_Enter_Collaborat_Function", dic);
                sourceTag = null;
            }
            // 获取默认存储路径
            string maxFreeSpaceDisc = GetMaxFreeSpaceDisc("Syromex/DrFone/PhoneManager");
            ZALRELIN.Configuration.BaseConfig.Instance.WorkingDirectory.ExportFileDirectory = maxFreeSpaceDisc;
        }

        private void ChangeActivePage(CurPageType pageType)
        {
            GControl CurFormPage = null;

            switch (pageType)
            {
                case CurPageType.GuideForm:
                    // The handler is attached and the control is added only when the form is first
                    // created, so switching back and forth adds no duplicate handlers or child
                    // controls.
                    if (guideMainForm == null)
                    {
                        guideMainForm = new CollaboratGuideMainForm();
                        guideMainForm.EventConnectionComplete += new EventHandler(GuideMainForm_EventConnectionComplete);
                        pcPage.GControls.Add(guideMainForm);
                    }
                    CurFormPage = guideMainForm;
                    break;
                case CurPageType.FunctionForm:
                    if (functionMainForm == null)
                    {
                        functionMainForm = new CollaboratFunctionMainForm();
                        pcPage.GControls.Add(functionMainForm);
                    }
                    CurFormPage = functionMainForm;
                    break;
            }

            // CurFormPage is null only for an enum value the switch does not handle, and then the
            // active page stays as it was.
            if (CurFormPage != null)
            {
                this.pcPage.ActivePage = CurFormPage;
            }
        }

        private void GuideMainForm_EventConnectionComplete(object sender, EventArgs e)
        {
            ChangeActivePage(CurPageType.FunctionForm);
        }

        /// <summary>
        /// 获取第一个可创建的存储目录
        /// </summary>
        public string GetMaxFreeSpaceDisc(string dirName)
        {
            // Stays empty if there are no candidate roots. Otherwise each root is combined with
            // dirName and the loop stops at the first one whose directory exists after the create
            // attempt. If none exists, the last combined path is still returned.
            string result = string.Empty;
            foreach (string freeSpaceDisc in this.GetFreeSpaceDisc())
            {
                result = Path.Combine(freeSpaceDisc, dirName);

                if (Directory.Exists(CollaboratMainForm.SafeCreateDirectory(result, true)))
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取候选的存储根目录
        /// </summary>
        private string[] GetFreeSpaceDisc()
        {
            // Returns a single candidate, the roaming application-data folder, so
            // GetMaxFreeSpaceDisc tries only one root.
            List<string> list = new List<string>();
            list.Add(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            return list.ToArray();
        }

        static public string SafeCreateDirectory(string result, bool hidden = false)
        {
            // Any exception from creating the directory is swallowed and the input path is
            // returned unchanged, so callers must check Directory.Exists themselves.
            try
            {
                if (!Directory.Exists(result))
                {
                    Directory.CreateDirectory(result);
                    // Runs only for a directory created by this call. An existing directory keeps
                    // its attributes.
                    if (hidden)
                    {
                        File.SetAttributes(result, FileAttributes.Normal);
                    }
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// Returns -1 when x has more free space, so a sort with this comparer puts the drive with
        /// the most free space first. Equal space or any DriveInfo error gives 0.
        /// </summary>
        private int DriverAvailableFreeSpaceCompare(string x, string y)
        {
            try
            {
                DriveInfo driveInfo = new DriveInfo(x);
                DriveInfo driveInfo2 = new DriveInfo(y);
                if (driveInfo.AvailableFreeSpace > driveInfo2.AvailableFreeSpace)
                {
                    return -1;
                }
                if (driveInfo.AvailableFreeSpace < driveInfo2.AvailableFreeSpace)
                {
                    return 1;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("DriverAvailableFreeSpaceCompare:" + ex.Message);
            }
            return 0;
        }

        #region 组件设计器生成的代码

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// pcPage fills the whole 1130x543 page. The guide and function views are added to it later
        /// by ChangeActivePage.
        /// </summary>
        private void InitializeComponent()
        {
            this.pcPage = new WUL.Ctrls.GPageControl();
            ((System.ComponentModel.ISupportInitialize)(this.pcPage)).BeginInit();
            this.SuspendLayout();
            // 
            // pcPage
            // 
            this.pcPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pcPage.Location = new System.Drawing.Point(0, 0);
            this.pcPage.Name = "pcPage";
            this.pcPage.Size = new System.Drawing.Size(1130, 543);
            this.pcPage.TabStop = false;
            // 
            // CollaboratMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.GControls.Add(this.pcPage);
            this.Name = "CollaboratMainForm";
            this.Size = new System.Drawing.Size(1130, 543);
            ((System.ComponentModel.ISupportInitialize)(this.pcPage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.ComponentModel.IContainer components;
        private GPageControl pcPage;

    }
}
