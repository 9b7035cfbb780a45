// Stands for WUL.Ctrls.GMBWebBrowser, the UI library's embedded browser. No browser engine runs here: it keeps the page address it is
// asked to load, shows it, records script calls, and raises the navigation events a browser raises.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Forms;

namespace WUL.Ctrls
{
    public class WebBrowserNavigateErrorEventArgs : EventArgs
    {
        public WebBrowserNavigateErrorEventArgs(int statusCode, string reason)
        {
            StatusCode = statusCode;
            Reason = reason;
        }

        public int StatusCode { get; private set; }
        public string Reason { get; private set; }
    }

    public delegate void WebBrowserNavigateErrorEventHandler(object sender, WebBrowserNavigateErrorEventArgs e);

    public class WebBrowserNewWindow2EventArgs : CancelEventArgs
    {
        public WebBrowserNewWindow2EventArgs(Uri url)
        {
            Url = url;
        }

        public Uri Url { get; private set; }
    }

    public delegate void WebBrowserNewWindow2EventHandler(object sender, WebBrowserNewWindow2EventArgs e);

    // The loaded page as seen by the host: script calls made on it are kept in order.
    public class GMBDocument
    {
        readonly List<KeyValuePair<string, object[]>> scriptCalls = new List<KeyValuePair<string, object[]>>();

        public IList<KeyValuePair<string, object[]>> ScriptCalls
        {
            get { return scriptCalls; }
        }

        public object InvokeScript(string scriptName, object[] args)
        {
            scriptCalls.Add(new KeyValuePair<string, object[]>(scriptName, args));
            return null;
        }
    }

    public class GMBWebBrowser : GControl
    {
        public GMBWebBrowser()
        {
            BackColor = Color.White;
        }

        public event WebBrowserNavigatedEventHandler Navigated;
        public event WebBrowserDocumentCompletedEventHandler DocumentCompleted;
        public event WebBrowserNavigateErrorEventHandler NavigateError;
        public event WebBrowserNewWindow2EventHandler NewWindow2;

        // The address last loaded.
        public Uri Url { get; private set; }

        public GMBDocument Document { get; private set; }

        public object ObjectForScripting { get; set; }

        public bool ScriptErrorsSuppressed { get; set; }

        public bool WebBrowserShortcutsEnabled { get; set; } = true;

        // Loads the address here, or offers it to NewWindow2 when newWindow is set. An address that is not an
        // absolute URL, or a local file that does not exist, raises NavigateError instead.
        public void Navigate(string url, bool newWindow)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                SafeBeginInvoke(new MethodInvoker(() => OnNavigateError(new WebBrowserNavigateErrorEventArgs(400, "Invalid URL"))));
                return;
            }
            if (newWindow)
            {
                WebBrowserNewWindow2EventArgs args = new WebBrowserNewWindow2EventArgs(uri);
                OnNewWindow2(args);
                return;
            }
            if (uri.IsFile && !System.IO.File.Exists(uri.LocalPath))
            {
                SafeBeginInvoke(new MethodInvoker(() => OnNavigateError(new WebBrowserNavigateErrorEventArgs(404, "File not found"))));
                return;
            }
            Url = uri;
            Document = new GMBDocument();
            Invalidate();
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                OnNavigated(new WebBrowserNavigatedEventArgs(uri));
                OnDocumentCompleted(new WebBrowserDocumentCompletedEventArgs(uri));
            }));
        }

        protected virtual void OnNavigated(WebBrowserNavigatedEventArgs e)
        {
            Navigated?.Invoke(this, e);
        }

        protected virtual void OnDocumentCompleted(WebBrowserDocumentCompletedEventArgs e)
        {
            DocumentCompleted?.Invoke(this, e);
        }

        protected virtual void OnNavigateError(WebBrowserNavigateErrorEventArgs e)
        {
            NavigateError?.Invoke(this, e);
        }

        protected virtual void OnNewWindow2(WebBrowserNewWindow2EventArgs e)
        {
            NewWindow2?.Invoke(this, e);
        }

        protected override void OnPaintText(SkinPaintEventArgs e)
        {
            if (Url != null)
                TextRenderer.DrawText(e.Graphics, Url.ToString(), Font, ClientRectangle, SystemColors.GrayText,
                    TextFormatFlags.WordBreak | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
        }
    }
}
