/*
 * A five-step guide control shows a left column of numbered markers and captions for progress and
 * a page control on the right that holds one step page at a time. ChangeActivePage creates each
 * step page the first time it is shown, wires its events to the shared next and back handlers,
 * activates it and repaints the left column. Forward and back moves are worked out from
 * CurrentStep, so it must always match the page on screen. Step 3's continue event starts an
 * asynchronous connect on the static CollaboratMainForm.SocketDevice, whose task events move the
 * guide to step 4 with a QR bitmap and whose Connected event moves it to step 5. Step 5's done
 * event raises EventConnectionComplete for the host.
 */
namespace IxtaDor.DeviceRes
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using ZALRELIN.Device;
    using ZALRELIN.Device.SocketDevice;
    using System.ComponentModel;
    using WUL.Ctrls;
    using System.Timers;
    using System.Diagnostics;
    using WUL.Util;
    using IxtaDor.Util;
    using System.Net.NetworkInformation;

    [ToolboxItem(true)]
    public class CollaboratGuideMainForm : GUserControl
    {
        /// <summary>
        /// Each step page stays null until ChangeActivePage first shows that step; later visits
        /// reuse the same instance, so its event handlers are attached only once.
        /// </summary>
        private CollaboratSteps1 collaboratSteps1;
        private CollaboratSteps2 collaboratSteps2;
        private CollaboratSteps3 collaboratSteps3;
        private CollaboratSteps4 collaboratSteps4;
        private CollaboratSteps5 collaboratSteps5;
        
        /// <summary>
        ///     Current guide step
        /// </summary>
        private PageStep CurrentStep = PageStep.Step1;
        private IContainer components = null;
        /// <summary>
        /// Hosts the step pages on the right; each page is added once and then switched to through
        /// ActivePage.
        /// </summary>
        private GPageControl pcRight;
        /// <summary>
        /// Step captions; ChangeLeftState colours the current one blue and the rest grey.
        /// </summary>
        private GLabel labStepText1;
        private GLabel labStepText2;
        private GLabel labStepText3;
        private GLabel labStepText4;
        private GLabel labStepText5;
        /// <summary>
        /// Round step markers; ChangeLeftState picks the focus, normal or complete skin through
        /// SkinName.
        /// </summary>
        private GImage imgSteps1;
        private GImage imgSteps2;
        private GImage imgSteps3;
        private GImage imgSteps4;
        private GImage imgSteps5;
        private GPanel pnlLeft;
        /// <summary>
        /// Digit labels drawn over the markers; ChangeLeftState hides the digits of steps before
        /// the current one and shows the rest.
        /// </summary>
        private GLabel labStep5;
        private GLabel labStep1;
        private GLabel labStep2;
        private GLabel labStep3;
        private GLabel labStep4;
        /// <summary>
        /// Vertical line running behind the markers, from y 49 for 345 px.
        /// </summary>
        private GImage imgLine;


        public CollaboratGuideMainForm()
        {
            this.InitializeComponent();
        }

        private void CollaboratGuideMainForm_Load(object sender, EventArgs e)
        {
            // The guide always opens on step 1, whatever step was current before.
            ChangeActivePage(PageStep.Step1);
        }

        /// <summary>
        ///     Change pages according to the PageStep value
        /// </summary>
        /// <param name="pageStep">Guide step.</param>
        private void ChangeActivePage(PageStep pageStep, object param = null)
        {
            GControl activeControl = null;
            // CurrentStep is set before the page changes so the next and back handlers read the
            // new step once the page raises events.
            CurrentStep = pageStep;
            switch (CurrentStep)
            {
                case PageStep.Step1:
                    // A page is built only on its first visit; after that the existing page is
                    // simply reactivated.
                    if (collaboratSteps1 == null)
                    {
                        collaboratSteps1 = new CollaboratSteps1();
                        collaboratSteps1.EventStart += CollaboratSteps_EventNext;
                        pcRight.Pages.Add(collaboratSteps1);
                    }
                    activeControl = collaboratSteps1;
                    break;
                case PageStep.Step2:
                    if (collaboratSteps2 == null)
                    {
                        collaboratSteps2 = new CollaboratSteps2();
                        collaboratSteps2.EventInstall += CollaboratSteps_EventNext;
                        collaboratSteps2.EventBack += CollaboratSteps_EventBack;
                        pcRight.Pages.Add(collaboratSteps2);
                    }
                    activeControl = collaboratSteps2;
                    break;
                case PageStep.Step3:
                    if (collaboratSteps3 == null)
                    {
                        collaboratSteps3 = new CollaboratSteps3();
                        // Step 3 does not go to the next-step handler; its continue event starts
                        // the socket connection, and step 4 is reached only when the connection
                        // reports its ScanQRCode step.
                        collaboratSteps3.EventContinue += CollaboratSteps_CreateConnect;
                        collaboratSteps3.EventBack += CollaboratSteps_EventBack;
                        pcRight.Pages.Add(collaboratSteps3);
                    }
                    activeControl = collaboratSteps3;
                    break;
                case PageStep.Step4:
                    if (collaboratSteps4 == null)
                    {
                        // The param, a QR bitmap from Task_StepChanged, goes to the constructor on
                        // the first visit; on later visits it is passed to UpdateImage, so a
                        // repeated ScanQRCode step shows the newest bitmap.
                        collaboratSteps4 = new CollaboratSteps4(param);
                        collaboratSteps4.EventCompleted += CollaboratSteps_EventNext;
                        collaboratSteps4.EventBack += CollaboratSteps_EventBack;
                        pcRight.Pages.Add(collaboratSteps4);
                    }
                    else
                    {
                        collaboratSteps4.UpdateImage(param);
                    }
                    activeControl = collaboratSteps4;
                    break;
                case PageStep.Step5:
                    if (collaboratSteps5 == null)
                    {
                        collaboratSteps5 = new CollaboratSteps5();
                        collaboratSteps5.EventDone += CollaboratSteps_EventNext;
                        pcRight.Pages.Add(collaboratSteps5);
                    }
                    activeControl = collaboratSteps5;
                    break;
            }
            // activeControl stays null only for a value outside the five steps; then CurrentStep
            // is still changed but the page and the left column stay as they were.
            if (activeControl != null)
            {
                pcRight.ActivePage = activeControl;
                ChangeLeftState(CurrentStep);
            }
        }

        /// <summary>
        ///     Create the SocketDevice connection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CollaboratSteps_CreateConnect(object sender, EventArgs e)
        {
            // Any failure here is only traced, so the guide stays on step 3 and the user can press
            // continue again.
            try
            {
                // The socket device is a static shared with CollaboratMainForm; it is created on
                // first use, and when it already exists any pending connect is cancelled before a
                // new one starts.
                if (CollaboratMainForm.SocketDevice == null)
                {
                    CollaboratMainForm.SocketDevice = SocketDeviceManager.NewSocketDevice();
                }
                else
                {
                    CollaboratMainForm.SocketDevice.Connection.CancelConnect();
                }
                // Checks again for a connect still in progress just before BeginConnect, so a new
                // connect does not start while an old one is running.
                if (CollaboratMainForm.SocketDevice.Connection.IsConnecting)
                {
                    CollaboratMainForm.SocketDevice.Connection.CancelConnect();
                }
                IAsyncTask asyncTask = CollaboratMainForm.SocketDevice.Connection.BeginConnect(DeviceConnectionToStatus.ShowProgress, IntPtr.Zero, 0, null, CollaboratMainForm.SocketDevice);
                ((IAsyncTaskEvents)asyncTask).StepChanged -= new IAsyncTaskStepEventHandler(this.Task_StepChanged);
                ((IAsyncTaskEvents)asyncTask).StepChanged += new IAsyncTaskStepEventHandler(this.Task_StepChanged);
                ((ISyncTaskEvents)asyncTask).Completed -= new SyncCompletedHandler(this.Task_Completed);
                ((ISyncTaskEvents)asyncTask).Completed += new SyncCompletedHandler(this.Task_Completed);
                ((IDeviceConnectionEvents)CollaboratMainForm.SocketDevice.Connection).Connected -= new EventHandler(this.Connection_Connected);
                ((IDeviceConnectionEvents)CollaboratMainForm.SocketDevice.Connection).Connected += new EventHandler(this.Connection_Connected);
            }
            catch (Exception ex)
            {
                Trace.Write("CollaboratSteps_CreateConnect : " + ex);
            }
        }

        /// <summary>
        /// Raised by the device connection when pairing succeeds; it jumps straight to step 5 from
        /// whatever step is current.
        /// </summary>
        private void Connection_Connected(object sender, EventArgs e)
        {
            // Connection events can still arrive after the guide is hidden; they are then ignored
            // and the page is not changed.
            if (!Visible)
            {
                return;
            }
            Trace.Write("[Connection_Connected] Socker Device Connnect Success! ");
            // The tracking call and the page switch run inside SafeInvoke, as every control change
            // made from these connection callbacks does.
            SafeInvoke(new MethodInvoker(delegate
                {
                    SensorsHelper.TrackerEvent("FoneM_WC_Pairing_Completed", "Paring_Completed_Source", "Auto_detect_Pairing_Completed");
                    ChangeActivePage(PageStep.Step5);
                }));
        }

        /// <summary>
        /// Only traces completion; success is handled by Connection_Connected and failure leaves
        /// the current page as it is.
        /// </summary>
        private void Task_Completed(object sender, SyncCompletedEventArgs e)
        {
            if (!Visible)
            {
                return;
            }
            Trace.Write("[Task_Completed] Socker Device Connnect Completed! " + e);
        }

        private void Task_StepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            if (!Visible)
            {
                return;
            }
            // The cast through object unboxes, so Value must hold a boxed ConnectionStep or the
            // cast throws.
            ConnectionStep connectionStep = (ConnectionStep)(object)e.Value;
            
            Trace.Write(string.Concat(new object[]
            {
                "[Task_StepChanged] : ",
                connectionStep
            }));
            switch (connectionStep)
            {
                // UserValue is read with as, so a value that is not a Bitmap comes through as null
                // and step 4 is still shown.
                case ConnectionStep.ScanQRCode:
                    SafeInvoke(new MethodInvoker(delegate
                        {
                            Bitmap bitmap = e.UserValue as Bitmap;
                            ChangeActivePage(PageStep.Step4, bitmap);
                        }));
                    break;
                // These connection steps only send a tracking event and do not change the page.
                case ConnectionStep.ReceiveHeader:
                    SensorsHelper.TrackerEvent("FoneM_Receive_Header", null);
                    break;
                case ConnectionStep.ReceiveBody:
                    SensorsHelper.TrackerEvent("FoneM_Receive_Body", null);
                    break;
                case ConnectionStep.AnalyzeDataSucceed:
                    SensorsHelper.TrackerEvent("FoneM_Analyze_Data_Success", null);
                    break;
                case ConnectionStep.PcConnected:
                    SensorsHelper.TrackerEvent("FoneM_PC_Server_Connected", null);
                    break;
                case ConnectionStep.ReceivePcDeviceInfo:
                    SensorsHelper.TrackerEvent("PC_Server_Info", null);
                    break;
                case ConnectionStep.CreateSocket:
                    SensorsHelper.TrackerEvent("Create_WebSocket", null);
                    break;
                // These three steps send no tracking event; the default branch ignores any other
                // step.
                case ConnectionStep.CreateConnect:
                case ConnectionStep.CreateListenThread:
                case ConnectionStep.WaitPcConnect:
                    break;
                case ConnectionStep.CreateSocketSucceed:
                    SensorsHelper.TrackerEvent("WebSocket_Connected", null);
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        ///      Change the color theme of the left side
        /// </summary>
        /// <param name="pageStep"></param>
        private void ChangeLeftState(PageStep pageStep)
        {
            // Skin names are string keys and must match the spelling used in InitializeComponent,
            // including ImgNumberNormaol and ImgNumberCompelet.
            string ImgNumberFocus = "ImgNumberFocus";
            string ImgNumberNormaol = "ImgNumberNormaol";
            string ImgNumberCompelet = "ImgNumberCompelet";
            Color colorFocus = Color.FromArgb(0, 117, 255);
            Color colorNormal = Color.FromArgb(100, 100, 110);
            Color colorCompelet = Color.White;
            // Steps before the current one get the complete skin and hidden digits, the current
            // one gets focus, and later ones stay normal. For example, Step3 marks 1 and 2
            // complete, 3 focused, 4 and 5 normal, turns caption 3 blue, hides digits 1 and 2 and
            // shows digit 3 in white.
            switch (pageStep)
            {
                case PageStep.Step1:
                    this.imgSteps1.SkinName = ImgNumberFocus;
                    this.imgSteps2.SkinName = this.imgSteps3.SkinName = this.imgSteps4.SkinName = this.imgSteps5.SkinName = ImgNumberNormaol;
                    this.labStepText1.ForeColor = colorFocus;
                    this.labStepText2.ForeColor = this.labStepText3.ForeColor = this.labStepText4.ForeColor = this.labStepText5.ForeColor = colorNormal;
                    this.labStep1.Visible = this.labStep2.Visible = this.labStep3.Visible = this.labStep4.Visible = this.labStep5.Visible = true;
                    this.labStep1.ForeColor = colorCompelet;
                    this.labStep2.ForeColor = this.labStep3.ForeColor = this.labStep4.ForeColor = this.labStep5.ForeColor = colorNormal;
                    break;
                case PageStep.Step2:
                    imgSteps1.SkinName = ImgNumberCompelet;
                    imgSteps2.SkinName = ImgNumberFocus;
                    imgSteps3.SkinName = imgSteps4.SkinName = imgSteps5.SkinName = ImgNumberNormaol;
                    labStepText2.ForeColor = colorFocus;
                    labStepText1.ForeColor = labStepText3.ForeColor = labStepText4.ForeColor = labStepText5.ForeColor = colorNormal;
                    labStep1.Visible = false;
                    labStep2.Visible = labStep3.Visible = labStep4.Visible = labStep5.Visible = true;
                    labStep2.ForeColor = colorCompelet;
                    labStep1.ForeColor = labStep3.ForeColor = labStep4.ForeColor = labStep5.ForeColor = colorNormal;
                    break;
                case PageStep.Step3:
                    imgSteps1.SkinName = imgSteps2.SkinName = ImgNumberCompelet;
                    imgSteps3.SkinName = ImgNumberFocus;
                    imgSteps4.SkinName = imgSteps5.SkinName = ImgNumberNormaol;
                    labStepText3.ForeColor = colorFocus;
                    labStepText1.ForeColor = labStepText2.ForeColor = labStepText4.ForeColor = labStepText5.ForeColor = colorNormal;
                    labStep1.Visible = labStep2.Visible = false;
                    labStep3.Visible = labStep4.Visible = labStep5.Visible = true;
                    labStep3.ForeColor = colorCompelet;
                    labStep1.ForeColor = labStep2.ForeColor = labStep4.ForeColor = labStep5.ForeColor = colorNormal;
                    break;
                case PageStep.Step4:
                    imgSteps1.SkinName = imgSteps2.SkinName = imgSteps3.SkinName = ImgNumberCompelet;
                    imgSteps4.SkinName = ImgNumberFocus;
                    imgSteps5.SkinName = ImgNumberNormaol;
                    labStepText4.ForeColor = colorFocus;
                    labStepText1.ForeColor = labStepText2.ForeColor = labStepText3.ForeColor = labStepText5.ForeColor = colorNormal;
                    labStep1.Visible = labStep2.Visible = labStep3.Visible = false;
                    labStep4.Visible = labStep5.Visible = true;
                    labStep4.ForeColor = colorCompelet;
                    labStep1.ForeColor = labStep2.ForeColor = labStep3.ForeColor = labStep5.ForeColor = colorNormal;
                    break;
                case PageStep.Step5:
                    imgSteps1.SkinName = imgSteps2.SkinName = imgSteps3.SkinName = imgSteps4.SkinName = ImgNumberCompelet;
                    imgSteps5.SkinName = ImgNumberFocus;
                    labStepText5.ForeColor = colorFocus;
                    labStepText1.ForeColor = labStepText2.ForeColor = labStepText3.ForeColor = labStepText4.ForeColor = colorNormal;
                    labStep1.Visible = labStep2.Visible = labStep3.Visible = labStep4.Visible = false;
                    labStep5.Visible = true;
                    labStep5.ForeColor = colorCompelet;
                    labStep1.ForeColor = labStep2.ForeColor = labStep3.ForeColor = labStep4.ForeColor = colorNormal;
                    break;
            }
        }

        /// <summary>
        ///     Return to the previous step
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CollaboratSteps_EventBack(object sender, EventArgs e)
        {
            // Moves from step n to step n-1; on step 1 nothing happens. Going back from step 5
            // reaches step 4 with a null param.
            switch (CurrentStep)
            {
                case PageStep.Step2:
                    ChangeActivePage(PageStep.Step1);
                    break;
                case PageStep.Step3:
                    ChangeActivePage(PageStep.Step2);
                    break;
                case PageStep.Step4:
                    ChangeActivePage(PageStep.Step3);
                    break;
                case PageStep.Step5:
                    ChangeActivePage(PageStep.Step4);
                    break;
            }
        }

        /// <summary>
        ///     Enter the next step
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CollaboratSteps_EventNext(object sender, EventArgs e)
        {
            // Moves from step n to step n+1, except on step 5, which raises
            // EventConnectionComplete instead of moving.
            switch (CurrentStep)
            {
                case PageStep.Step1:
                    ChangeActivePage(PageStep.Step2);
                    break;
                case PageStep.Step2:
                    ChangeActivePage(PageStep.Step3);
                    break;
                case PageStep.Step3:
                    ChangeActivePage(PageStep.Step4);
                    break;
                case PageStep.Step4:
                    ChangeActivePage(PageStep.Step5);
                    break;
                case PageStep.Step5:
                    this.OnEventConnectionComplete(sender, e);
                    break;
            }
        }

        /// <summary>
        /// Raised when step 5's done event fires; the sender passed on is that step page, not this
        /// control.
        /// </summary>
        public event EventHandler EventConnectionComplete;

        /// <summary>
        ///     Connection success event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnEventConnectionComplete(object sender, EventArgs e)
        {
            // Copies the delegate to a local so it cannot become null between the check and the
            // call if the last handler is removed meanwhile.
            var handler = this.EventConnectionComplete;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        ///     Enumeration: Guide step.
        /// </summary>
        public enum PageStep
        {
            /// <summary>
            /// The enum order matches the page order, and the next and back handlers move exactly
            /// one member forward or back.
            /// </summary>
            Step1,
            Step2,
            Step3,
            Step4,
            Step5,
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only the layout is built here. The left panel is held at 280 px by matching minimum and
        /// maximum sizes, and pcRight fills the rest. Markers sit at y 32, 116, 204, 292 and 380,
        /// with digits and captions lined up beside them. Step pages are added later by
        /// ChangeActivePage, and the Load handler is attached here.
        /// </summary>
        private void InitializeComponent()
        {
            pcRight = new GPageControl();
            labStepText1 = new GLabel();
            labStepText2 = new GLabel();
            labStepText3 = new GLabel();
            labStepText4 = new GLabel();
            labStepText5 = new GLabel();
            imgSteps5 = new GImage();
            imgSteps4 = new GImage();
            imgSteps3 = new GImage();
            imgSteps2 = new GImage();
            imgSteps1 = new GImage();
            pnlLeft = new GPanel();
            labStep5 = new GLabel();
            labStep1 = new GLabel();
            labStep2 = new GLabel();
            labStep3 = new GLabel();
            labStep4 = new GLabel();
            imgLine = new GImage();
            ((ISupportInitialize)(pcRight)).BeginInit();
            ((ISupportInitialize)(imgSteps5)).BeginInit();
            ((ISupportInitialize)(imgSteps4)).BeginInit();
            ((ISupportInitialize)(imgSteps3)).BeginInit();
            ((ISupportInitialize)(imgSteps2)).BeginInit();
            ((ISupportInitialize)(imgSteps1)).BeginInit();
            pnlLeft.SuspendLayout();
            ((ISupportInitialize)(imgLine)).BeginInit();
            SuspendLayout();
            // 
            // pcRight
            // 
            pcRight.Dock = DockStyle.Fill;
            pcRight.Location = new Point(280, 0);
            pcRight.Name = "pcRight";
            pcRight.Size = new Size(850, 543);
            pcRight.TabIndex = 2;
            pcRight.TabStop = false;
            // 
            // labStepText1
            // 
            labStepText1.AutoSize = true;
            labStepText1.Font = new Font("Tahoma", 9F);
            labStepText1.ForeColor = Color.FromArgb(0, 117, 255);
            labStepText1.Location = new Point(85, 42);
            labStepText1.Name = "labStepText1";
            labStepText1.Size = new Size(76, 14);
            labStepText1.TabIndex = 10;
            labStepText1.Text = "Get Started ";
            // 
            // labStepText2
            // 
            labStepText2.AutoSize = true;
            labStepText2.Font = new Font("Tahoma", 9F);
            labStepText2.ForeColor = Color.FromArgb(100, 100, 110);
            labStepText2.Location = new Point(85, 125);
            labStepText2.Name = "labStepText2";
            labStepText2.Size = new Size(87, 14);
            labStepText2.TabIndex = 15;
            labStepText2.Text = "Install the App";
            // 
            // labStepText3
            // 
            labStepText3.AutoSize = true;
            labStepText3.Font = new Font("Tahoma", 9F);
            labStepText3.ForeColor = Color.FromArgb(100, 100, 110);
            labStepText3.Location = new Point(85, 213);
            labStepText3.Name = "labStepText3";
            labStepText3.Size = new Size(95, 14);
            labStepText3.TabIndex = 16;
            labStepText3.Text = "Connect to WiFi";
            // 
            // labStepText4
            // 
            labStepText4.AutoSize = true;
            labStepText4.Font = new Font("Tahoma", 9F);
            labStepText4.ForeColor = Color.FromArgb(100, 100, 110);
            labStepText4.Location = new Point(85, 301);
            labStepText4.Name = "labStepText4";
            labStepText4.Size = new Size(82, 14);
            labStepText4.TabIndex = 17;
            labStepText4.Text = "Pairing Device";
            // 
            // labStepText5
            // 
            labStepText5.AutoSize = true;
            labStepText5.Font = new Font("Tahoma", 9F);
            labStepText5.ForeColor = Color.FromArgb(100, 100, 110);
            labStepText5.Location = new Point(85, 389);
            labStepText5.Name = "labStepText5";
            labStepText5.Size = new Size(101, 14);
            labStepText5.TabIndex = 18;
            labStepText5.Text = "Allow Permissions";
            // 
            // imgSteps5
            // 
            imgSteps5.Location = new Point(40, 380);
            imgSteps5.Name = "imgSteps5";
            imgSteps5.Size = new Size(32, 32);
            imgSteps5.SkinName = "ImgNumberNormaol";
            imgSteps5.TabIndex = 14;
            // 
            // imgSteps4
            // 
            imgSteps4.Location = new Point(40, 292);
            imgSteps4.Name = "imgSteps4";
            imgSteps4.Size = new Size(32, 32);
            imgSteps4.SkinName = "ImgNumberNormaol";
            imgSteps4.TabIndex = 13;
            // 
            // imgSteps3
            // 
            imgSteps3.Location = new Point(40, 204);
            imgSteps3.Name = "imgSteps3";
            imgSteps3.Size = new Size(32, 32);
            imgSteps3.SkinName = "ImgNumberNormaol";
            imgSteps3.TabIndex = 12;
            // 
            // imgSteps2
            // 
            imgSteps2.Location = new Point(40, 116);
            imgSteps2.Name = "imgSteps2";
            imgSteps2.Size = new Size(32, 32);
            imgSteps2.SkinName = "ImgNumberNormaol";
            imgSteps2.TabIndex = 11;
            // 
            // imgSteps1
            // 
            imgSteps1.Location = new Point(40, 32);
            imgSteps1.Name = "imgSteps1";
            imgSteps1.Size = new Size(32, 32);
            imgSteps1.SkinName = "ImgNumberFocus";
            imgSteps1.TabIndex = 9;
            // 
            // pnlLeft
            // 
            pnlLeft.BackColor = Color.FromArgb(249, 250, 253);
            pnlLeft.Dock = DockStyle.Left;
            pnlLeft.GControls.Add(imgLine);
            pnlLeft.GControls.Add(imgSteps2);
            pnlLeft.GControls.Add(imgSteps5);
            pnlLeft.GControls.Add(imgSteps3);
            pnlLeft.GControls.Add(imgSteps4);
            pnlLeft.GControls.Add(imgSteps1);
            pnlLeft.GControls.Add(labStepText1);
            pnlLeft.GControls.Add(labStepText2);
            pnlLeft.GControls.Add(labStepText3);
            pnlLeft.GControls.Add(labStepText4);
            pnlLeft.GControls.Add(labStepText5);
            pnlLeft.GControls.Add(labStep3);
            pnlLeft.GControls.Add(labStep4);
            pnlLeft.GControls.Add(labStep2);
            pnlLeft.GControls.Add(labStep1);
            pnlLeft.GControls.Add(labStep5);
            pnlLeft.Location = new Point(0, 0);
            pnlLeft.MaximumSize = new Size(280, 0);
            pnlLeft.MinimumSize = new Size(280, 0);
            pnlLeft.Name = "pnlLeft";
            pnlLeft.Size = new Size(280, 543);
            // 
            // labStep5
            // 
            labStep5.AutoSize = true;
            labStep5.Font = new Font("Tahoma", 9F);
            labStep5.ForeColor = Color.FromArgb(100, 100, 110);
            labStep5.Location = new Point(49, 388);
            labStep5.Name = "labStep5";
            labStep5.Size = new Size(14, 14);
            labStep5.Text = "5";
            labStep5.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // labStep1
            // 
            labStep1.AutoSize = true;
            labStep1.Font = new Font("Tahoma", 9F);
            labStep1.ForeColor = Color.White;
            labStep1.Location = new Point(49, 40);
            labStep1.Name = "labStep1";
            labStep1.Size = new Size(14, 14);
            labStep1.TabIndex = 19;
            labStep1.Text = "1";
            labStep1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // labStep2
            // 
            labStep2.AutoSize = true;
            labStep2.BackColor = Color.Transparent;
            labStep2.Font = new Font("Tahoma", 9F);
            labStep2.ForeColor = Color.FromArgb(100, 100, 110);
            labStep2.Location = new Point(49, 124);
            labStep2.Name = "labStep2";
            labStep2.Size = new Size(14, 14);
            labStep2.TabIndex = 20;
            labStep2.Text = "2";
            labStep2.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // labStep3
            // 
            labStep3.AutoSize = true;
            labStep3.Font = new Font("Tahoma", 9F);
            labStep3.ForeColor = Color.FromArgb(100, 100, 110);
            labStep3.Location = new Point(49, 212);
            labStep3.Name = "labStep3";
            labStep3.Size = new Size(14, 14);
            labStep3.TabIndex = 21;
            labStep3.Text = "3";
            labStep3.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // labStep4
            // 
            labStep4.AutoSize = true;
            labStep4.Font = new Font("Tahoma", 9F);
            labStep4.ForeColor = Color.FromArgb(100, 100, 110);
            labStep4.Location = new Point(49, 300);
            labStep4.Name = "labStep4";
            labStep4.Size = new Size(14, 14);
            labStep4.TabIndex = 22;
            labStep4.Text = "4";
            labStep4.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // imgLine
            // 
            imgLine.Location = new Point(55, 49);
            imgLine.Name = "imgLine";
            imgLine.Size = new Size(2, 345);
            imgLine.SkinName = "ImgLine345";
            // 
            // CollaboratGuideMainForm
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            GControls.Add(pcRight);
            GControls.Add(pnlLeft);
            Name = "CollaboratGuideMainForm";
            Size = new Size(1130, 543);
            Load += new EventHandler(CollaboratGuideMainForm_Load);
            ((ISupportInitialize)(pcRight)).EndInit();
            ((ISupportInitialize)(imgSteps5)).EndInit();
            ((ISupportInitialize)(imgSteps4)).EndInit();
            ((ISupportInitialize)(imgSteps3)).EndInit();
            ((ISupportInitialize)(imgSteps2)).EndInit();
            ((ISupportInitialize)(imgSteps1)).EndInit();
            pnlLeft.ResumeLayout(false);
            pnlLeft.PerformLayout();
            ((ISupportInitialize)(imgLine)).EndInit();
            ResumeLayout(false);
        }
    }
}
