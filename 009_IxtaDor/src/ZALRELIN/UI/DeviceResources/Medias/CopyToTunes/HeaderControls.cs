using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    /// <summary>A header page of the copy-to-library window: a caption line and a content line.</summary>
    public class CaptionHeaderControl : GControl
    {
        protected readonly GLabel lblCaption = new GLabel();
        protected readonly GLabel lblContent = new GLabel();

        public CaptionHeaderControl()
        {
            Dock = DockStyle.Fill;
            lblCaption.Location = new Point(0, 8);
            lblCaption.Size = new Size(480, 24);
            lblCaption.Font = new Font(Font.FontFamily, 12f, FontStyle.Bold);
            lblContent.Location = new Point(0, 36);
            lblContent.Size = new Size(480, 40);
            lblContent.WordWrap = true;
            Controls.Add(lblCaption);
            Controls.Add(lblContent);
        }

        public string Caption
        {
            get { return lblCaption.Text; }
            set { lblCaption.Text = value; }
        }

        /// <summary>The content line; a part written "&lt;a&gt;...&lt;/a&gt;" is a link.</summary>
        public virtual string Content
        {
            get { return lblContent.Text; }
            set { lblContent.Text = value; }
        }
    }

    /// <summary>The header while scanning or copying: caption and progress bar.</summary>
    public class ProgressHeaderControl : CaptionHeaderControl
    {
        private readonly GProgressBar progressBar = new GProgressBar();

        public ProgressHeaderControl()
        {
            progressBar.Location = new Point(0, 40);
            progressBar.Size = new Size(480, 12);
            Controls.Add(progressBar);
        }

        public int ProgressMax
        {
            get { return progressBar.Maximum; }
            set { progressBar.Maximum = value; }
        }

        public int ProgressValue
        {
            get { return progressBar.Value; }
            set { progressBar.Value = Math.Max(progressBar.Minimum, Math.Min(progressBar.Maximum, value)); }
        }
    }

    /// <summary>A header whose content may hold a "Rescan" link; clicking the content raises Rescan when it does.</summary>
    public class RescanHeaderControl : CaptionHeaderControl
    {
        public RescanHeaderControl()
        {
            lblContent.Click += delegate (object sender, EventArgs e)
            {
                if (lblContent.Tag is bool && (bool)lblContent.Tag)
                    OnRescan(EventArgs.Empty);
            };
        }

        public event EventHandler Rescan;

        public override string Content
        {
            get { return base.Content; }
            set
            {
                string text = value ?? string.Empty;
                lblContent.Tag = text.Contains("<a>");
                base.Content = text.Replace("<a>", string.Empty).Replace("</a>", string.Empty);
            }
        }

        protected virtual void OnRescan(EventArgs e)
        {
            EventHandler handler = Rescan;
            if (handler != null)
                handler(this, e);
        }
    }

    /// <summary>The header after a cancelled scan or copy.</summary>
    public class CancelHeaderControl : RescanHeaderControl
    {
    }

    /// <summary>The header after a scan or a copy finished.</summary>
    public class FinishedHeaderControl : RescanHeaderControl
    {
    }

    /// <summary>The header after a copy finished by a user not yet registered.</summary>
    public class ActiveFinishedHeaderControl : CaptionHeaderControl
    {
    }
}
