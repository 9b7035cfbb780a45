/*
 * Hosts the support chat page in an embedded browser, in a window that another process drives. The
 * constructor reads "/flag value" arguments into fields, starts a one-second watchdog on the
 * parent process id and navigates to the address built by GetParam. Once shown, the form sends its
 * own handle to the window named by /msgHanle. That process then sends show, hide, close and reset
 * messages, which WndProc dispatches; a reset re-reads values from a temp file and reloads the
 * page. Script calls from the page arrive through JsCallManager, and replies go back into the page
 * through CallJsInvoke.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using System.Security;
using System.Reflection;
using FeedbackOnline;
using Newtonsoft.Json;
using ZALRELIN.Common;
using WUL.Ctrls;
using WUL.Forms;


namespace FeedbackOnline
{
  public class FeedbackForm : GHostForm
  {
    /// <summary>
    /// Set to true just before the watchdog closes the form once the parent process is gone.
    /// </summary>
    private bool isClose = false;
    public const int HWND_TOP = 0;
    public const int HWND_BOTTOM = 1;
    public const int HWND_TOPMOST = -1;
    public const int HWND_NOTOPMOST = -2;
    /// <summary>
    /// Window that receives Fb_Window_Handle in OnShown; parsed from /msgHanle as a 32-bit number,
    /// and IntPtr.Zero when the value doesn't parse.
    /// </summary>
    private IntPtr msgHanle = new IntPtr();
    /// <summary>
    /// Process id from /procId that the watchdog timer polls; it stays 0 when the argument is
    /// absent.
    /// </summary>
    private int procId;
    private System.Timers.Timer checkProcTimer;
    private GPanel pnlLoading;
    private JsCallManager jsCallMgr;
    /// <summary>
    /// Static so that JsCallManager can return it as client_sign for WS_APP_GET_VERSION; set from
    /// /clientSign and replaced by a reset file.
    /// </summary>
    internal static string clientSign;
    private string email;
    private string userName;
    private string errString;
    private string pver;
    private string pid;
    private string uid;
    private string theme;
    /// <summary>
    /// Sent as langId; it stays "1" unless /lang supplies another value.
    /// </summary>
    private string lang = "1";
    /// <summary>
    /// Fixed page address; GetParam appends the user and client values to its existing query.
    /// </summary>
    private string baseUrl = "https://crm-static.example/crm-chatbot/?botkey=YOUR_BOT_KEY&bubble=false&embed=app&showHeader=false";
    /// <summary>
    /// Gate for CallJsInvoke; set in OnLoad, and set again when the page sends WS_APP_GET_VERSION.
    /// </summary>
    private bool isLoaded;
    private System.ComponentModel.IContainer components = null;
    private WUL.Ctrls.GMBWebBrowser webView;
    private WUL.Ctrls.GPanel pnlError;
    private WUL.Ctrls.GImage gImage1;
    private WUL.Ctrls.GLabel lbInfo;
    [DllImport("user32.dll", CharSet=CharSet.None, ExactSpelling=false)]
    public static extern IntPtr SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint wFlags);

    [DllImport("user32.dll", CharSet=CharSet.None, ExactSpelling=false)]
    public static extern bool GetWindowRect(IntPtr hWnd, out WindowRect lpRect);

    public FeedbackForm()
    {
      InitializeComponent();
      this.StartPosition = FormStartPosition.Manual;
    }

    /// <summary>
    /// Arguments come as flag/value pairs, e.g. "/uid 42 /theme dark". Each known flag reads the
    /// entry after it. The loop does not skip that value, so the value is also checked as a flag,
    /// and any unknown entry is passed over.
    /// </summary>
    public FeedbackForm(string[] args)
      : this()
    {
      this.pnlError.Visible = false;
      for (int index = 0; index < args.Length; ++index)
      {
        string a;
        switch (a = args[index])
        {
          // For the flags read inside try, a flag given as the last argument throws
          // IndexOutOfRangeException; this is logged and the field keeps its old value.
          case "/userName":
            try
            {
              this.userName = args[index + 1];
              Loger.WriteLine("userName " + this.userName, LogLevel.Debug);
              continue;
            }
            catch (Exception ex)
            {
              Loger.WriteLine("Get userName error " + ex.Message, LogLevel.Debug);
              continue;
            }
          case "/lang":
            try
            {
              this.lang = args[index + 1];
              Loger.WriteLine("lang " + this.lang, LogLevel.Debug);
              continue;
            }
            catch (Exception ex)
            {
              Loger.WriteLine("Get userName error " + ex.Message, LogLevel.Debug);
              continue;
            }
          case "/title":
            try
            {
              this.Text = args[index + 1];
              Loger.WriteLine("title " + this.userName, LogLevel.Debug);
              continue;
            }
            catch (Exception ex)
            {
              Loger.WriteLine("Get title error " + ex.Message, LogLevel.Debug);
              continue;
            }
          case "/email":
            try
            {
              this.email = args[index + 1];
              Loger.WriteLine("email " + this.email, LogLevel.Debug);
              continue;
            }
            catch (Exception ex)
            {
              Loger.WriteLine("Get email error " + ex.Message, LogLevel.Debug);
              continue;
            }
          case "/clientSign":
            try
            {
              FeedbackForm.clientSign = args[index + 1];
              Loger.WriteLine("clientSign " + FeedbackForm.clientSign, LogLevel.Debug);
              continue;
            }
            catch (Exception ex)
            {
              Loger.WriteLine("Get clientSign error " + ex.Message, LogLevel.Debug);
              continue;
            }
          // The value is read before the try, so the catch only covers a parse failure (not a
          // number, or outside int range), which maps to IntPtr.Zero.
          case "/msgHanle":
            string s = args[index + 1];
            try
            {
              this.msgHanle = (IntPtr) int.Parse(s);
            }
            catch (Exception)
            {
              this.msgHanle = IntPtr.Zero;
            }
            Loger.WriteLine("msgHandle " + this.msgHanle.ToString(), LogLevel.Debug);
            continue;
          case "/procId":
            // TryParse writes 0 on failure, so a bad id leaves procId at 0.
            int.TryParse(args[index + 1], out this.procId);
            Loger.WriteLine("MainForm Process Id " + this.procId.ToString(), LogLevel.Debug);
            continue;
          case "/pver":
            this.pver = args[index + 1];
            Loger.WriteLine("pver ：" + this.pver, LogLevel.Debug);
            continue;
          case "/uid":
            this.uid = args[index + 1];
            Loger.WriteLine("uid " + this.uid, LogLevel.Debug);
            continue;
          case "/pid":
            this.pid = args[index + 1];
            Loger.WriteLine("pid " + this.pid, LogLevel.Debug);
            continue;
          case "/theme":
            theme = args[index + 1];
            Loger.WriteLine("theme " + theme, LogLevel.Debug);
            continue;
          // /errString breaks out of the switch instead of continuing, so it is the only flag that
          // reaches the assignment below the switch.
          case "/errString":
            break;
          default:
            continue;
        }
        this.errString = args[index + 1];
        Loger.WriteLine("errString " + this.errString, LogLevel.Debug);
      }
      // Watchdog: System.Timers.Timer raises Elapsed on a thread-pool thread every 1000 ms.
      // GetProcessById throws once the parent process is gone, and the catch then closes the form
      // on its own thread through SafeBeginInvoke.
      checkProcTimer = new System.Timers.Timer(1000);
      checkProcTimer.Elapsed += new System.Timers.ElapsedEventHandler((object sender, System.Timers.ElapsedEventArgs e) => 
      {
        try
        {
          // The Process object serves only as an existence check, so it is disposed at once.
          Process.GetProcessById(procId).Dispose();
        }
        catch
        {
          // Turned off first so that later ticks don't queue more closes.
          checkProcTimer.Enabled = false;
          SafeBeginInvoke(new MethodInvoker(() =>
          {
            isClose = true;
            Loger.WriteLine(string.Format("release feedback form "), LogLevel.Debug);
            Loger.WriteLine("Debug stop", LogLevel.Debug);
            Close();
          }));
        }
      });
      checkProcTimer.Start();
      // This text is seen only if navigation fails and pnlError is made visible.
      this.lbInfo.Text = this.errString;
      Init();
    }

    protected override void OnLoadLanguage(EventArgs e)
    {
      base.OnLoadLanguage(e);
    }

    /// <summary>
    /// Creates the overlay on the first call only. The 72x72 spinner is centered from the panel
    /// size at that moment, e.g. a 394x611 panel puts it at (161, 269), and it is not re-centered
    /// later.
    /// </summary>
    private void ShowLoadingUI(bool doShow)
    {
      if (pnlLoading == null)
      {
        pnlLoading = new WUL.Ctrls.GPanel();
        pnlLoading.Parent = this;
        pnlLoading.Dock = DockStyle.Fill;

        GImage img = new WUL.Ctrls.GImage();
        img.Parent = pnlLoading;
        img.SkinName= "WebViewLoading";
        img.Size = new Size(72, 72);
        img.Location = new Point((pnlLoading.Width - img.Width) / 2, (pnlLoading.Height - img.Height) / 2);
      }
      if (doShow)
      {
        pnlLoading.Show();
      }
      else
      {
        pnlLoading.Hide();
      }
    }

    private void Init()
    {
      this.ShowInTaskbar = true;
      // Browser features are applied before the first Navigate, so the page loads under them.
      WebBrowserHelper.SetWebBrowserFeatures(WebBrowserHelper.GetBrowserVersion());
      string url = this.GetParam();
      Loger.WriteLine("feedback online url : " + url, LogLevel.Info);
      this.jsCallMgr = new JsCallManager();
      this.jsCallMgr.DoneJsCall += new StepChanged(this.jsCallMgr_DoneJsCall);
      this.jsCallMgr.ResponseJsCall += new StepChanged(this.jsCallMgr_ResponseJsCall);
      // Exposes jsCallMgr to page script; its calls come back here as DoneJsCall and
      // ResponseJsCall.
      this.webView.ObjectForScripting = this.jsCallMgr;
      this.webView.ScriptErrorsSuppressed = true;//防止script出错
      this.webView.WebBrowserShortcutsEnabled = false;//屏蔽快捷键
      this.webView.NavigateError += new WebBrowserNavigateErrorEventHandler(this.WebView_NavigateError);
      this.webView.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.webView_DocumentCompleted);
      this.webView.Navigated += new WebBrowserNavigatedEventHandler(this.webView_Navigated);
      this.webView.Navigate(url, false);
    }

    /// <summary>
    /// The overlay is shown only in OnLoad, so this mainly ends the wait for the first page.
    /// </summary>
    private void webView_Navigated(object sender, WebBrowserNavigatedEventArgs e)
    {
      ShowLoadingUI(false);
    }

    /// <summary>
    /// Swaps the browser for the error panel, which holds the /errString text set in the
    /// constructor.
    /// </summary>
    private void WebView_NavigateError(object sender, WebBrowserNavigateErrorEventArgs e)
    {
      Loger.WriteLine(string.Format("error: {0},{1}", e.StatusCode, e.Reason),LogLevel.Debug);
      this.webView.Visible = false;
      this.pnlError.Visible = true;
      ShowLoadingUI(false);
    }

    private void webView_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
    {
    }

    /// <summary>
    /// Places the form at the bottom-right of the primary working area, e.g. a 1920x1040 area and a
    /// 402x640 form give (1518, 400). The loading overlay then covers the browser until Navigated.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      this.Font = new Font(this.Font.FontFamily, 9);
      isLoaded = true;
      this.Location = new Point(SystemInformation.WorkingArea.Width - this.Width, SystemInformation.WorkingArea.Height - this.Height);
      ShowLoadingUI(true);
    }
    
    /// <summary>
    /// The window handle exists at this point, so it goes in wParam of Fb_Window_Handle to
    /// msgHanle, and the controlling process can address later messages to it. SendMessage waits
    /// until that window has handled the message.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      Trace.WriteLine($"send message to handle: {this.msgHanle}, msg: {FeedbackConst.Fb_Window_Handle}, myHandle: {this.Handle}");
      Win32NativeMethods.SendMessage(new HandleRef(null, this.msgHanle), FeedbackConst.Fb_Window_Handle, this.Handle, IntPtr.Zero);
      this.TopMost = true;
    }

    /// <summary>
    /// The base handler runs first for every message. The custom messages are then queued with
    /// SafeBeginInvoke, so showing, hiding or closing happens after WndProc returns. Any exception,
    /// including one from the base handler, is logged and swallowed.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      try
      {
        base.WndProc(ref m);
        switch (m.Msg)
        {
          case FeedbackConst.Fb_Show_Feedback_Handle:
          this.SafeBeginInvoke(new MethodInvoker(this.ShowFeedbackForm));
            break;
          case FeedbackConst.Fb_Hide_Feedback_Handle:
          this.SafeBeginInvoke(new MethodInvoker(this.HideFeedbackForm));
            break;
          case FeedbackConst.Fb_Close_Feedback_Handle:
          this.SafeBeginInvoke(new MethodInvoker(this.CloseFeedbackForm));
            break;
          // Reads space-separated flags from "<wParam>.cfg" in the temp folder, e.g. a wParam of
          // 1234 reads 1234.cfg there. If the file is missing, nothing changes and the page is not
          // reloaded. Values can't contain spaces because of the split.
          case FeedbackConst.Fb_Reset_Feedback_Handle:
            Loger.WriteLine("reset feedback info", LogLevel.Debug);
            string file = Path.Combine(Path.GetTempPath(), m.WParam.ToString() + ".cfg");
            if (File.Exists(file))
            {
              string[] args = File.ReadAllText(file).Split(' ');
              // Only userName, email, clientSign, uid, pid and theme are applied here; pver, lang
              // and the title keep their startup values. A flag at the end of the file throws
              // IndexOutOfRangeException, which its catch logs.
              for (int index = 0; index < args.Length; ++index)
              {
                switch (args[index])
                {
                  case "/userName":
                    try
                    {
                      userName = args[index + 1];
                      Loger.WriteLine("reset userName " + userName, LogLevel.Debug);
                    }
                    catch (Exception ex)
                    {
                      Loger.WriteLine("reset userName error " + ex.Message, LogLevel.Debug);
                    }
                    break;
                  case "/email":
                    try
                    {
                      email = args[index + 1];
                      Loger.WriteLine("reset email " + email, LogLevel.Debug);
                    }
                    catch (Exception ex)
                    {
                      Loger.WriteLine("reset email error " + ex.Message, LogLevel.Debug);
                    }
                    break;
                  case "/clientSign":
                    try
                    {
                      FeedbackForm.clientSign = args[index + 1];
                      Loger.WriteLine("reset clientSign " + FeedbackForm.clientSign, LogLevel.Debug);
                    }
                    catch (Exception ex)
                    {
                      Loger.WriteLine("reset clientSign error " + ex.Message, LogLevel.Debug);
                    }
                    break;
                  case "/uid":
                    try
                    {
                      this.uid = args[index + 1];
                      Loger.WriteLine("uid " + this.uid, LogLevel.Debug);
                    }
                    catch (Exception ex)
                    {
                      Loger.WriteLine("reset uid error " + ex.Message, LogLevel.Debug);
                    }
                    break;
                  case "/pid":
                    try
                    {
                      this.pid = args[index + 1];
                      Loger.WriteLine("pid " + this.pid, LogLevel.Debug);
                    }
                    catch (Exception ex)
                    {
                      Loger.WriteLine("reset pid error " + ex.Message, LogLevel.Debug);
                    }
                    break;
                  case "/theme":

                    try
                    {
                      this.theme = args[index + 1];
                      // The theme field is stored first. Only the exact value "dark" selects the
                      // Default skin; anything else, including empty, selects Light.
                      string skin = "Light";
                      if (!string.IsNullOrEmpty(theme)
                          && theme == "dark")
                      {
                        skin = "Default";
                      }
                      ChangeSkin(skin);
                      Loger.WriteLine("theme " + theme, LogLevel.Debug);
                    }
                    catch (Exception ex)
                    {
                      Loger.WriteLine("reset theme error " + ex.Message, LogLevel.Debug);
                    }
                    break;
                }
              }
              // The address is rebuilt after all the values are applied, so each reset reloads the
              // page once, with the new query.
              string param = this.GetParam();
              webView.Navigate(param, false);
            }
            break;
        }
      }
      catch (Exception ex)
      {
        Loger.WriteLine(ex.Message, LogLevel.Debug);
      }
    }

    /// <summary>
    /// Skins are read from a Skin folder beside the executable, e.g. Skin\Light; without that
    /// folder the method returns before touching the form. Window updates are locked and layout is
    /// suspended so nothing repaints while the skins reload, and the finally block undoes both even
    /// if loading throws.
    /// </summary>
    private void ChangeSkin(string skinText)
    {
      Size sz = this.Size;
      string skinName = Path.Combine( Path.GetDirectoryName(Application.ExecutablePath), "Skin");
      if (!Directory.Exists(skinName))
      {
        return;
      }
      skinName = Path.Combine(skinName, skinText);
      Win32NativeMethods.LockWindowUpdate(new HandleRef(null, this.Handle));
      SuspendLayout();
      try
      {
        WUL.Engine.SkinEngine.SkinPath = skinName;
        WUL.Engine.SkinEngine.LoadAllSkin();
        this.OnSkinChanged();
      }
      finally
      {
        this.ResumeLayout();
        Win32NativeMethods.LockWindowUpdate(new HandleRef(null, IntPtr.Zero));
        // Puts back the size captured before the reload, so a new skin does not resize the window.
        this.Size = sz;
      }
    }

    /// <summary>
    /// Of the actions listed, only WS_APP_GET_VERSION changes state: it marks the page as ready for
    /// CallJsInvoke.
    /// </summary>
    private void jsCallMgr_DoneJsCall(object sender, BaseEventArgs e)
    {
      Trace.WriteLine(e.Action);
      switch (e.Action)
      {
        case "WS_APP_RESIZE_WINDOW":
          break;
        case "WS_APP_COLLECT_LOG":
          break;
        case "WS_APP_OPEN_BROWSER":
          break;
        case "WS_APP_CLOSE_WINDOW":
          break;
        case "WS_APP_GOTO_SUPPORT":
          break;
        case "WS_APP_GET_VERSION":
          isLoaded = true;
          break;
      }
    }

    /// <summary>
    /// Passes JsCallManager's reply JSON into the page by calling its WSAppInvoke function. Events
    /// with no action, or without ActionEventArgs, are dropped.
    /// </summary>
    private void jsCallMgr_ResponseJsCall(object sender, BaseEventArgs e)
    {
      ActionEventArgs args = e as ActionEventArgs;
      if (string.IsNullOrEmpty(e.Action) || args == null)
      {
        return;
      }
      this.CallJsInvoke("WSAppInvoke", (object)args.Json.ToString());
    }

    /// <summary>
    /// Until isLoaded is set the call is skipped without notice; the JSON is passed as the only
    /// script argument.
    /// </summary>
    public void CallJsInvoke(string action, object json)
    {
      if (isLoaded)
      {
        this.webView.Document.InvokeScript(action, new object[] { (object) json });
      }
      
    }

    /// <summary>
    /// Values are inserted as they are, without URL encoding, and null fields become empty, e.g.
    /// with only "/uid 7" given the address ends in "&amp;theme=&amp;uid=7&amp;langId=1".
    /// </summary>
    private string GetParam()
    {
      return this.baseUrl + string.Format("&user_name={0}&email={1}&pver={2}&did={3}&pid={4}&theme={5}&uid={6}&langId={7}", (object) this.userName, (object) this.email, (object) this.pver, (object) FeedbackForm.clientSign, (object) this.pid, (object) this.theme, (object)this.uid, (object) this.lang);
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);
    }

    /// <summary>
    /// Cancels the popup inside the browser and opens its address outside it through OpenUrl,
    /// queued so that this handler returns first.
    /// </summary>
    private void webView_NewWindow2(object sender, WebBrowserNewWindow2EventArgs e)
    {
      e.Cancel = true;
      this.SafeBeginInvoke((MethodInvoker) (() => FeedbackForm.OpenUrl(e.Url.ToString(), false)));
    }

    public static bool OpenUrl(string url, bool openInNewWindow = false)
    {
      if (string.IsNullOrEmpty(url))
        return false;
      if (!url.Contains("://"))
        url = "http://" + url;
      return FileUtils.OpenUrl(url, openInNewWindow);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
            this.webView = new WUL.Ctrls.GMBWebBrowser();
            this.pnlError = new WUL.Ctrls.GPanel();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.lbInfo = new WUL.Ctrls.GLabel();
            this.pnlError.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // webView
            // 
            this.webView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webView.Location = new System.Drawing.Point(1, 0);
            this.webView.Name = "webView";
            this.webView.Size = new System.Drawing.Size(394, 611);
            this.webView.TabStop = true;
            this.webView.NewWindow2 += new WUL.Ctrls.WebBrowserNewWindow2EventHandler(this.webView_NewWindow2);
            // 
            // pnlError
            // 
            this.pnlError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlError.GControls.Add(this.gImage1);
            this.pnlError.GControls.Add(this.lbInfo);
            this.pnlError.Location = new System.Drawing.Point(1, 0);
            this.pnlError.Name = "pnlError";
            this.pnlError.Size = new System.Drawing.Size(394, 611);
            this.pnlError.Visible = false;
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(113, 232);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(160, 112);
            this.gImage1.SkinName = "imgNetError";
            // 
            // lbInfo
            // 
            this.lbInfo.AutoHeight = true;
            this.lbInfo.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.lbInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(169)))), ((int)(((byte)(180)))));
            this.lbInfo.Location = new System.Drawing.Point(49, 356);
            this.lbInfo.MaximumSize = new System.Drawing.Size(300, 0);
            this.lbInfo.MinimumSize = new System.Drawing.Size(300, 0);
            this.lbInfo.Name = "lbInfo";
            this.lbInfo.Size = new System.Drawing.Size(300, 17);
            this.lbInfo.Text = " ";
            this.lbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FeedbackForm
            // 
            this.AppearTransition.AnimateType = WUL.Forms.WindowAnimateType.None;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(396, 611);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            this.GControls.Add(this.webView);
            this.GControls.Add(this.pnlError);
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(402, 640);
            this.Name = "FeedbackForm";
            this.Padding = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.SkinName = "FeedbackOnlineForm";
            this.SmoothScroll = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Customer Service";
            this.pnlError.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);

    }

        /// <summary>
        /// Each show reloads the page with the current values and moves the form back to the
        /// bottom-right corner, restoring it first if it is minimized.
        /// </summary>
        void ShowFeedbackForm()
        {
            Loger.WriteLine("Feedback Form show", LogLevel.Debug);
            string param = this.GetParam();
            webView.Navigate(param, false);
            this.Location = new Point(SystemInformation.WorkingArea.Width - this.Width, SystemInformation.WorkingArea.Height - this.Height);
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
            }
            this.Show();
            this.BringToFront();
        }

        void HideFeedbackForm()
        {
            Loger.WriteLine("Feedback Form hide", LogLevel.Debug);
            this.Hide();
        }

        void CloseFeedbackForm()
        {
            Loger.WriteLine("Feedback Form close", LogLevel.Debug);
            this.Close();
        }
    }
}
