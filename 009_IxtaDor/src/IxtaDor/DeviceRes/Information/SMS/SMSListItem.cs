/*
 * Base list row for one SMS message. It exposes the message's send state and lock flag, and lets a
 * search list match the message's time and body and check the labels inside SearchPanel. It also
 * offers a context menu that saves an attachment to disk. Delete, forward and resend requests are
 * published as events held in the control's Events list, each under its own static key. The Save
 * menu opens only when the control under the menu's position carries an IAttachment in its Tag,
 * and the click handler repeats that lookup before copying.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using WUL.Ctrls;
using WUL.Ctrls.Html;
using WUL.Localization;
using WUL.Core;
using WUL.Core.IO;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.SMS
{
	public class SMSListItem : GCustomListItem, ISearchUIItem
	{
		/// <summary>
		/// Message shown by this row; when null, the State getter falls back to the status field
		/// and SmsLocked reports false.
		/// </summary>
		protected ISmsItem smsItem;
		protected SmsSendState status;

		/// <summary>
		/// Static identity key for DeleteSms in the Events list; ForwardSms and ResendSms use the
		/// same pattern with their own keys.
		/// </summary>
		private static readonly object EventDelSms = new object();

		public event EventHandler DeleteSms
		{
			add { Events.AddHandler(EventDelSms, value); }
			remove { Events.RemoveHandler(EventDelSms, value); }
		}

		/// <summary>
		/// Raises DeleteSms with this row as sender, and does nothing when no handler is
		/// registered.
		/// </summary>
		protected virtual void OnDeleteSms(EventArgs args)
		{
			EventHandler eventHandler = Events[EventDelSms] as EventHandler;
			if (eventHandler != null)
			{
				eventHandler(this, args);
			}
		}

		private static readonly object EventForwardSms = new object();

		public event EventHandler ForwardSms
		{
			add { Events.AddHandler(EventForwardSms, value); }
			remove { Events.RemoveHandler(EventForwardSms, value); }
		}

		protected virtual void OnForwardSms(EventArgs args)
		{
			EventHandler eventHandler = Events[EventForwardSms] as EventHandler;
			if (eventHandler != null)
			{
				eventHandler(this, args);
			}
		}

		private static readonly object EventResendSms = new object();

		public event EventHandler ResendSms
		{
			add { Events.AddHandler(EventResendSms, value); }
			remove { Events.RemoveHandler(EventResendSms, value); }
		}

		protected virtual void OnResendSms(EventArgs args)
		{
			EventHandler eventHandler = Events[EventResendSms] as EventHandler;
			if (eventHandler != null)
			{
				eventHandler(this, args);
			}
		}

		private System.ComponentModel.IContainer components = null;
		protected System.Windows.Forms.ContextMenuStrip mainMenu;
		private System.Windows.Forms.ToolStripMenuItem miSave;

		public SMSListItem()
		{
			InitializeComponent();

			// Must run after InitializeComponent, which creates miSave; the localized text
			// replaces the designer caption.
			this.miSave.Text = ML.GetText("INF_Save", "Save");
		}

		[Browsable(false)]
		public SmsSendState State
		{
			get
			{
				if (smsItem != null)
				{
					return smsItem.SendState;
				}
				else
				{
					return status;
				}
			}
			set
			{
				smsItem.SendState = value;
			}
		}

		[Browsable(false)]
		public ISmsItem SmsItem
		{
			get
			{
				return smsItem;
			}
			set
			{
				smsItem = value;
			}
		}

		[Browsable(false)]
		public bool SmsLocked
		{
			get
			{
				return smsItem == null ? false : smsItem.Locked;
			}
		}

		[Browsable(false)]
		public bool DeleteEnabled { get; set; }

		/// <summary>
		/// Panel whose labels are searched and in which the context menu looks up the clicked
		/// attachment; only this class can assign it.
		/// </summary>
		[Browsable(false)]
		public virtual GPanel SearchPanel { get; private set; }

        /// <summary>
        /// Adds search data only when the search text is non-empty and compareObj is the same
        /// object as this row's message (reference equality). The time is formatted with the
        /// current culture's "g" pattern (short date plus short time), and the body is checked as
        /// well. Because |= evaluates both checks, true means at least one of them matched.
        /// </summary>
        public bool TrySearchAddData(SearchListItem searchListItem, Object compareObj)
        {
            if (!NeedSearch(searchListItem))
                return false;

            if (compareObj == null)
                return false;

            if (compareObj == smsItem)
            {
                bool bRet = false;

                string str = smsItem.Time.ToString("g", CultureInfo.CurrentCulture);
                if (!string.IsNullOrEmpty(str))
                {
                    bRet |= searchListItem.CheckAddItemData(str, compareObj);
                }

                bRet |= searchListItem.CheckAddItemData(smsItem.Body, compareObj);

                return bRet;
            }
            return false;
        }

        public bool TrySearchReplaceLabel(SearchListItem searchListItem, Object compareObj)
        {
            if (!NeedSearch(searchListItem))
                return false;

            return TrySearchRecursion(searchListItem, SearchPanel, compareObj);
        }

        /// <summary>
        /// Depth-first walk: labels go to CheckReplaceHtmlLabel, and every other child is recursed
        /// into as a container. A child that is not a container casts to null and returns false at
        /// the null check.
        /// </summary>
        private bool TrySearchRecursion(SearchListItem searchListItem, IGControlContainer container,
            Object compareObj)
        {
            if (container == null)
                return false;

            bool bRet = false;
            for (int i = 0; i < container.GControls.Count; i++)
            {
                GLabel label = container.GControls[i] as GLabel;
                if (label != null)
                {
                    bRet |= searchListItem.CheckReplaceHtmlLabel(
                        container, compareObj, label);
                }
                else
                {
                    bRet |= TrySearchRecursion(searchListItem,
                        container.GControls[i] as IGControlContainer, compareObj);
                }
            }
            
            return bRet;
        }

        /// <summary>
        /// Returns the local-time string only when the value has positive ticks and lies between
        /// minTime and one year from now, inclusive. A default DateTime with zero ticks, or any
        /// value earlier than minTime, yields an empty string.
        /// </summary>
        public static string DataTimeToString(DateTime time)
        {
            DateTime minTime = new DateTime(2000, 10, 1);
            DateTime maxTime = DateTime.Now.AddYears(1);
            if (time.Ticks > 0)
            {
                if (DateTime.Compare(time, minTime) >= 0 && DateTime.Compare(time, maxTime) <= 0)
                {
                    return time.ToLocalTime().ToString();
                }
            }
            return string.Empty;
        }

        private bool NeedSearch(SearchListItem searchListItem)
        {
            return searchListItem != null
                && searchListItem.Owner.SearchText != null
                && searchListItem.Owner.SearchText.Length > 0;
        }

		/// <summary>
		/// Converts the menu's screen location into SearchPanel coordinates to find the clicked
		/// control, and returns silently unless its Tag holds an IAttachment.
		/// </summary>
		private void miSave_Click(object sender, EventArgs e)
		{
			GControl control = SearchPanel.GetControlAtPoint(
				SearchPanel.PointToClient(mainMenu.Location));
			if (control == null)
			{
				return;
			}
			IAttachment att = control.Tag as IAttachment;
			if (att == null)
			{
				return;
			}

			using (SaveFileDialog sfd = new SaveFileDialog())
			{
				try
				{
					// The suggested name comes from the attachment path with invalid file-name
					// characters replaced by '_'; for a ".jpg" extension the filter becomes
					// "jpg|*.jpg".
					sfd.FileName = Global.GetFileName(att.Path).ReplaceFileNameInvalidChars('_');
					string strExp = Global.GetExtension(sfd.FileName);
					sfd.Filter = string.Format("{0}|*{1}", strExp.Replace(".", ""), strExp);
					if (sfd.ShowDialog(this) != DialogResult.OK)
					{
						return;
					}
					TGConfig.AppConfig.WorkingDirectory.MusicExportDirectory = sfd.FileName;

					Stream stream = att.Open(FileStreamAccess.Read, FileOptions.None);
					if (stream == null)
					{
						return;
					}
					// Copies in 1024-byte chunks until Read returns zero, creating or overwriting
					// the target file.
					byte[] buffer = new byte[1024];
					using (FileStream fs = new FileStream(sfd.FileName, FileMode.Create, FileAccess.Write))
					{
						while (true)
						{
							int size = stream.Read(buffer, 0, buffer.Length);
							if (size <= 0)
							{
								break;
							}
							fs.Write(buffer, 0, size);
						}
					}
				}
				catch (Exception ex)
				{
					MsgBox.ShowError(ex.Message);
				}
			}
		}

		/// <summary>
		/// Cancels the menu unless the same lookup that miSave_Click uses finds an attachment, so
		/// Save is offered only over attachment controls.
		/// </summary>
		private void mainMenu_Opening(object sender, CancelEventArgs e)
		{
			bool flag = true;
			GControl control = SearchPanel.GetControlAtPoint(
				SearchPanel.PointToClient(mainMenu.Location));
			if (control == null)
			{
				flag = false;
			}
			else
			{
				if (!(control.Tag is IAttachment))
				{
					flag = false;
				}
			}
			e.Cancel = !flag;
		}

		/// <summary>
		/// Maps an attachment's media type to a skin name; any type not listed gets "OtherFileImg".
		/// </summary>
		protected string GetAttachementSkinName(MediaType mediaType)
		{
			string str = "";
			switch (mediaType)
			{
				case MediaType.Image:
					str = "NoImageFileImg";
					break;
				case MediaType.Video:
					str = "VideoFileImg";
					break;
				case MediaType.Audio:
					str = "AudioFileImg";
					break;
				case MediaType.VCard:
					str = "VcdFileImg";
					break;
				default:
					str = "OtherFileImg";
					break;
			}

			return str;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			this.components = new System.ComponentModel.Container();
			this.mainMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.miSave = new System.Windows.Forms.ToolStripMenuItem();
			this.mainMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miSave});
			this.mainMenu.Name = "mainMenu";
			this.mainMenu.Size = new System.Drawing.Size(121, 26);
			this.mainMenu.Opening += new System.ComponentModel.CancelEventHandler(this.mainMenu_Opening);
			// 
			// miSave
			// 
			this.miSave.Name = "miSave";
			this.miSave.Size = new System.Drawing.Size(120, 22);
			this.miSave.Text = "Save as";
			this.miSave.Click += new System.EventHandler(this.miSave_Click);
			// 
			// SMSListItem
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Name = "SMSListItem";
			this.Size = new System.Drawing.Size(104, 23);
			this.mainMenu.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
