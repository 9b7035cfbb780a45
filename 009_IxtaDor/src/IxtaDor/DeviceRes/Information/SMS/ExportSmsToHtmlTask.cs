/*
 * Exports SMS threads from a device into one HTML folder per thread, filling a copied template.
 * The constructor takes a map from each thread to its target folder and whether to overwrite it,
 * then keeps an enumerator over the threads. OnWork starts ExportNext, which handles one thread
 * and then calls itself for the next one. For each thread it loads the messages when needed, has
 * ExportToHtml write the page, and reports progress; when the threads run out it calls Complete.
 * ExportToHtml builds the contact list and message bubbles, using ExportAttachMsg for each bubble,
 * and saves pictures and attachments beside the page. Cancel stops the loop before the next thread
 * and cancels any pending load.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

using ZALRELIN.Device;
using IxtaDor.DeviceRes.MediaCommon;
using ZALRELIN.UI.Main;
using ZALRELIN.Common;
using ZALRELIN.TaskManagement;
using ZALRELIN.Conversion;
using ZALRELIN;

using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.SMS
{
    /// <summary>
    /// IsCover true means an existing folder is deleted with its contents before being recreated;
    /// false means files are added into whatever folder is already there.
    /// </summary>
    public struct SmsExportHtmlFolerInfor
    {
        public string Folder;
        public bool IsCover;
        public SmsExportHtmlFolerInfor(string folder, bool isCover)
        {
            this.Folder = folder;
            this.IsCover = isCover;
        }
    }

    public class ExportSmsToHtmlTask :
		MultiStepTaskItem<ExportSmsToHtmlTask, ExportSmsTaskStep>
		,IExportToPC
		,IOperateMedia
	{
		/// <summary>
		/// Keys choose which threads are exported and values give each one's folder; the
		/// constructor replaces this initial empty dictionary with the caller's one.
		/// </summary>
		Dictionary<ISmsThread, SmsExportHtmlFolerInfor> exportHtmlFolerInforDic = new Dictionary<ISmsThread, SmsExportHtmlFolerInfor>();
        private IMobileDevice sourceDevice;
        /// <summary>
        /// Advanced once per ExportNext call; the dictionary must not change during export, or
        /// MoveNext throws InvalidOperationException.
        /// </summary>
        private IEnumerator list;
        /// <summary>
        /// Divisor for progress; with zero threads the first MoveNext fails and no percentage is
        /// ever computed.
        /// </summary>
        private int exportCount;
        private string exportFolder;
        /// <summary>
        /// The most recent load started for a thread, kept so Cancel can stop it.
        /// </summary>
        private IAsyncTask currentlyTask;

		private string currentPath;
		/// <summary>
		/// One-based number of the thread being exported, raised before each export; also served as
		/// FinishedCount.
		/// </summary>
		private int index;
		/// <summary>
		/// Highest percentage reported so far; progress never moves backwards.
		/// </summary>
		private int oldPercent;
        private IWin32Window owner;

        public ExportSmsToHtmlTask(IWin32Window owner, IMobileDevice sourDevice, Dictionary<ISmsThread, SmsExportHtmlFolerInfor> exportHtmlFolerInforDic, string exportFolder)
            : base("SmsExport", "SmsExportToHtml")
        {
            this.owner = owner;
            this.sourceDevice = sourDevice;
            this.exportHtmlFolerInforDic = exportHtmlFolerInforDic;
            list = this.exportHtmlFolerInforDic.Keys.GetEnumerator();
            exportCount = this.exportHtmlFolerInforDic.Keys.Count;
            this.exportFolder = exportFolder;
        }

        protected override void OnWork(object args)
        {
            taskStep = ExportSmsTaskStep.Exporting;
            ExportNext();
        }

        /// <summary>
        /// Each handled thread ends by calling ExportNext again, so the call depth grows with the
        /// number of threads.
        /// </summary>
        private void ExportNext()
        {
            // Cancellation is checked before each thread; a cancelled run returns without reaching
            // Complete.
            if (list == null || this.IsCancelled)
            {
                return;
            }

            if (list.MoveNext())
            {
                index++;
                ISmsThread thread = (ISmsThread)list.Current;
                bool loadResult = false;
                // On iOS the items are used as they are; elsewhere a load runs only if the thread
                // is neither Loading nor Loaded, and WaitDone blocks and gives the success flag.
                if (sourceDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS)
                {
                    loadResult = true;
                }
                else if (thread.Items.SyncState != SyncState.Loading && thread.Items.SyncState != SyncState.Loaded)
                {
                    currentlyTask = thread.Items.Load(new SyncCompletedHandler(OnLoadSms), null);
                    loadResult = currentlyTask.WaitDone();
                }
                else
                {
                    loadResult = true;
                }

                PrintThreadInfo(thread, loadResult);

                if (loadResult)
                {
                    // Errors while writing one thread are logged and swallowed, so the remaining
                    // threads still run; the registry counter is committed only after a successful
                    // export.
                    try
                    {
                        ExportToHtml(thread);
                        RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Information"), 1);
                    }
                    catch (Exception ex)
                    {
                        Loger.Write(ex);
                    }
                }

                // Progress is reported for every thread, even one whose load failed or whose
                // export threw.
                this.OnExportProgressChanged(this, new ProgressChangedEventArgs(0, null));
                ExportNext();
                return;
            }

            Trace.WriteLine("<TG_SMS> SmsExport task over.... ");
            taskStep = ExportSmsTaskStep.ExportCompleted;
            this.Complete();
        }

		private void PrintThreadInfo(ISmsThread thread, bool loadResult)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("****************Thread START***********************" + loadResult.ToString());
				builder.AppendLine(string.Format("{0}____{1}", thread.Id, thread.Items.Count));
				builder.AppendLine("Snippet: " + thread.Snippet);
				// An empty thread logs a fixed text instead of indexing the last item.
				builder.AppendLine(thread.Items.Count > 0 ? thread.Items[thread.Items.Count - 1].Body : "content is empty");
                builder.AppendLine("***************************************");
                Trace.WriteLine(builder.ToString());
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<TG_SMS> PrintThreadInfo Exception: " + ex.Message);
            }
        }

		private void ExportToHtml(ISmsThread curThread)
		{
            Trace.WriteLine("<TG_SMS> Export items To Html start... ");
            SmsExportHtmlFolerInfor folerInfor = new SmsExportHtmlFolerInfor();
            // The key comes from the same dictionary, so the lookup normally succeeds; a miss
            // would leave the default struct with a null Folder.
            exportHtmlFolerInforDic.TryGetValue(curThread, out folerInfor);
            string folerPath = folerInfor.Folder;

            try
            {
                // Directory errors are swallowed here; CopyFolder below creates the folder again
                // if it is still missing.
                if (folerInfor.IsCover == false)
                {
                    Directory.CreateDirectory(folerPath);
                }
                else
                {
                    if (Directory.Exists(folerPath))
                    {
                        Directory.Delete(folerPath, true);
                    }
                    Directory.CreateDirectory(folerPath);
                }
            }
            catch { }

            currentPath = folerPath;

            // The template tree next to the executable, including Messages.html, is copied first;
            // if the copy reports failure, nothing is written for this thread.
            if (CopyFolder(Global.GetDirectoryName(Application.ExecutablePath) + "\\Template\\SMS_HTML", folerPath))
            {

                string messagesHtmlPath = Path.Combine(folerPath, "Messages.html");
                StringBuilder messagesHtmlSb = null;
                // The template is read completely and closed here; the filled text is written back
                // through a second stream afterwards.
                using (FileStream fst = new FileStream(messagesHtmlPath, FileMode.Open, FileAccess.ReadWrite))
                {
                    string strContent = string.Empty;
                    using (StreamReader sr = new StreamReader(fst, Encoding.UTF8, true))
                    {
                        strContent = sr.ReadToEnd();
                    }
                    messagesHtmlSb = new StringBuilder(strContent);

                    //contactNames
                    string strEmpty = string.Empty;
                    StringBuilder contactNamesSB = new StringBuilder(strEmpty);
                    for (int i = 0; i < curThread.Names.Length; i++)
                    {
                        SmsContactName item = curThread.Names[i];
                        string strContactName = string.Empty;
                        if (string.IsNullOrEmpty(item.ContactName))
                        {
                            // Line breaks in numbers become spaces; a named contact is shown as
                            // name followed by the number in escaped angle brackets.
                            strContactName = item.Number.Replace("\n", " ") + ";";
                        }
                        else
                        {
                            strContactName = item.ContactName + "&lt;" + item.Number.Replace("\n", " ") + "&gt;; ";
                        }
                        contactNamesSB.AppendLine(string.Format("<li>{0}</li>", strContactName));
                    }

                    StringBuilder contentNamesSB = new StringBuilder(strEmpty);
                    Trace.WriteLine("<TG_SMS> thread.Items.Count: " + curThread.Items.Count.ToString());

                    //content items.
                    int itemIndex = -1;
                    foreach (ISmsItem curSMS in curThread.Items)
                    {
                        // A failing item is logged and the loop goes on; any lines already
                        // appended for that item stay in contentNamesSB.
                        try
                        {
                            itemIndex++;
                            Trace.WriteLine(string.Format("export Item Start: {0} _ {1} _ {2}", itemIndex, curSMS.Id, !string.IsNullOrEmpty(curSMS.Body) ? curSMS.Body : "Body is null"));

                            contentNamesSB.AppendLine("<div class='clear'></div>");
                            contentNamesSB.AppendLine(string.Format("<div class='date'>Dates:{0}</div>", curSMS.Time.ToString()));

                            IContact smsContact = this.GetSmsItemContactInfo(curSMS);

                            // The display name is the contact's full name, or else the sender
                            // number; it is also sanitised because it names the head-image file.
                            string contactName = smsContact != null && !string.IsNullOrEmpty(smsContact.FullName) ? smsContact.FullName : curSMS.Number;
                            contactName = PathUtils.ReplaceFileNameInvalidChars(contactName, '_');

                            Trace.WriteLine("<TG_SMS> export Item name: " + contactName);

                            // A contact picture is written once per display name as a JPEG; later
                            // items with the same name reuse the existing file.
                            if (smsContact != null && smsContact.PictureData != null)
                            {
                                Stream stream_pic = new MemoryStream(smsContact.PictureData);
                                string headImagesFolderPath = Path.Combine(folerPath, @"style\HeadImages");

                                if (!Directory.Exists(headImagesFolderPath))
                                {
                                    Directory.CreateDirectory(headImagesFolderPath);
                                }
                                string picPath = Path.Combine(headImagesFolderPath, contactName + ".jpg");
                                if (!File.Exists(picPath))
                                {
                                    using (Bitmap bmpSave = new Bitmap(stream_pic))
                                    {
                                        bmpSave.Save(picPath, ImageFormat.Jpeg);
                                    }
                                }
                            }

                            Trace.WriteLine("<TG_SMS> export Item picture over....");

                            // Each attachment gets its own bubble, separated by a clear div; when
                            // an item has attachments, its body text is not written, because
                            // ExportAttachMsg writes the body only when attach is null.
                            if (curSMS.Attachments.Count > 0)
                            {
                                Trace.WriteLine("<TG_SMS> export Item: has attach: " + curSMS.Attachments.Count.ToString());
                                for (int i = 0; i < curSMS.Attachments.Count; i++)
                                {
                                    if (i > 0)
                                    {
                                        contentNamesSB.AppendLine("<div class='clear'></div>");
                                    }
                                    ExportAttachMsg(folerPath, contentNamesSB, curSMS, contactName, curSMS.Attachments[i]);
                                }
                            }
                            else
                            {
                                Trace.WriteLine("<TG_SMS> export Item: no attach");
                                ExportAttachMsg(folerPath, contentNamesSB, curSMS, contactName, null);
                            }
                            Trace.WriteLine("////////////////<TG_SMS> export Item over///////////////////////");
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("<TG_SMS> ExportToHtml Item Error: " + ex.Message);
                            Trace.WriteLine(ex.StackTrace);
                        }
                    }

                    // StringBuilder.Replace changes every occurrence of each placeholder; #Title
                    // gets the thread folder's name taken from currentPath.
                    messagesHtmlSb.Replace("#Title", Global.GetFileName(currentPath));

                    messagesHtmlSb.Replace("#ConversationWith", ML.GetText("INF_ConversationWith", "Conversation With"));
                    messagesHtmlSb.Replace("#MessagesContent", ML.GetText("INF_MessagesContent", "Messages Content"));

                    messagesHtmlSb.Replace("#ContactNames", contactNamesSB.ToString().Trim());
                    messagesHtmlSb.Replace("#ThreadItems", contentNamesSB.ToString().Trim());
                }

                using (FileStream fs = new FileStream(messagesHtmlPath, FileMode.Open, FileAccess.ReadWrite))
                {
                    using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
                    {
                        sw.Write(messagesHtmlSb.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Appends one message bubble: an outer div chosen by SendState, a user block with avatar
        /// and name, then the message box holding the body, a vCard title or an attachment,
        /// followed by two closing divs.
        /// </summary>
        private void ExportAttachMsg(string folerPath, StringBuilder contentNamesSB, ISmsItem sms, string contactName, IAttachment attach)
        {
            //head img.
            if (sms.SendState == SmsSendState.Inbox)
            {
                contentNamesSB.AppendLine("<div class='other'>");
                contentNamesSB.AppendLine("<p class='tit'>");

            }
            else
            {
                contentNamesSB.AppendLine("<div class='me'>");

            }

            contentNamesSB.AppendLine(string.Format("<div class='user' title='{0}'>", contactName));

            if (sms.SendState == SmsSendState.Inbox)
            {
                // This is the same path ExportToHtml saves the contact picture to, so a custom
                // avatar appears only when that picture was written.
                string headUrl = Path.Combine(Path.Combine(folerPath, @"style\HeadImages"), contactName + ".jpg");
                if (!File.Exists(headUrl))
                {
                    contentNamesSB.AppendLine("<div class='img'><img src='style/images/user-logo.jpg'/></div>");
                }
                else
                {
                    contentNamesSB.AppendLine(string.Format("<div class='img'><img src='Style/HeadImages/{0}.jpg' width='70' height='70'/></div>", contactName));
                }
                contentNamesSB.AppendLine(contactName);
            }
            else
            {
                contentNamesSB.AppendLine("<div class='img'><img src='style/images/user-logo.jpg'/></div>");
                contentNamesSB.AppendLine("Me");
            }

            contentNamesSB.AppendLine(" </div>");

            contentNamesSB.AppendLine("<div class='message'>");
            contentNamesSB.AppendLine("  <div class='tl'></div><div class='tr'></div><div class='bl'></div><div class='br'></div><div class='dot'></div>");

            //send state : Failed
            if (sms.SendState == SmsSendState.Failed)
            {
                contentNamesSB.AppendLine("   <div class='info'><img src='style/images/alert-icon.png' /></div>");
            }

            // Escaping < and > keeps message text from being read as markup.
            if (attach == null)
            {
                StringBuilder bodySB = new StringBuilder(sms.Body);
                bodySB.Replace("<", "&lt;");
                bodySB.Replace(">", "&gt;");
                contentNamesSB.AppendLine(string.Format(" <p>{0}</p>", bodySB.ToString()));
            }
            else if (attach.MediaType == MediaType.Vcard)
            {
                StringBuilder sbtemp = new StringBuilder(attach.Title);
                sbtemp.Replace("<", "&lt;");
                sbtemp.Replace(">", "&gt;");
                contentNamesSB.AppendLine(string.Format(" <p>{0}</p>", sbtemp.ToString()));
            }
            else
            {
                string hrefAdress = string.Empty;
                try
                {
                    // An exception anywhere in this block, including opening the attachment, falls
                    // to the catch below, which emits only a placeholder image.
                    Stream tempStream = attach.Open(FileStreamAccess.Read);
                    string fileName = PathUtils.ReplaceFileNameInvalidChars(attach.FileName, '_');
                    if (attach.MediaType == MediaType.Image)
                    {
                        string imagesFolder = Path.Combine(folerPath, "Images");
                        if (!Directory.Exists(imagesFolder))
                        {
                            Directory.CreateDirectory(imagesFolder);
                        }
                        string attachFilePath = Global.GetNewFileName(Path.Combine(imagesFolder, fileName), 1);
                        string attachFileName = Global.GetFileName(attachFilePath);

                        // SaveAttachFile writes nothing when a file of that name already exists in
                        // the folder.
                        SaveAttachFile(tempStream, attachFileName, imagesFolder);

                        var extension = Path.GetExtension(attachFilePath).ToLower();
                        // A HEIC image gets a JPEG copy beside it, for example photo.heic gives
                        // photo_convert_heic.jpg; the link switches to that copy only if the
                        // conversion succeeded and the file exists.
                        if (extension.Contains("heic"))
                        {
                            var tempHeicConvertJpg = Path.Combine(Path.GetDirectoryName(attachFilePath), Path.GetFileNameWithoutExtension(attachFilePath) + "_convert_heic.jpg");
                            if (HEIF.ConvertTo(attachFilePath, tempHeicConvertJpg, System.Drawing.Imaging.ImageFormat.Jpeg))
                            {
                                if (File.Exists(tempHeicConvertJpg))
                                    attachFileName = Path.GetFileName(tempHeicConvertJpg);
                            }
                        }

                        // Existence is checked on the saved original, so a missing save falls back
                        // to the no-image picture.
                        if (File.Exists(attachFilePath))
                        {
                            hrefAdress = "Images//" + attachFileName;
                        }
                        else
                        {
                            hrefAdress = "style//images//NoImagFileImg.png";
                        }

                        contentNamesSB.AppendLine(string.Format("<p><a href='{0}' class='gallery' rel='gallery'><img src='{1}' /></a></p>", hrefAdress, hrefAdress));
                    }
                    else
                    {
                        string attachFolder = Path.Combine(folerPath, "Attachment");
                        if (!Directory.Exists(attachFolder))
                        {
                            Directory.CreateDirectory(attachFolder);
                        }
                        string attachFilePath = Global.GetNewFileName(Path.Combine(attachFolder, fileName), 1);
                        string attachFileName = Global.GetFileName(attachFilePath);
                        attachFileName = attachFileName.Replace("'", "_");
                        SaveAttachFile(tempStream, attachFileName, attachFolder);

                        try
                        {
                            // A 50x50 thumbnail is written to name_thumb.jpg and waited for; any
                            // failure leaves hrefAdress empty, so the icon for the media type is
                            // used below.
                            string pngFile = Path.Combine(Path.GetDirectoryName(attachFilePath), Path.GetFileNameWithoutExtension(attachFilePath) + "_thumb.jpg");
                            FileConsumer consumerSmsAttach = new FileConsumer(pngFile);
                            IAsyncTask taskAttach = attach.GetThumbnail(consumerSmsAttach, new Size(50, 50));
                            taskAttach.WaitDone();


                            if (File.Exists(pngFile))
                            {
                                using (Bitmap image = new Bitmap(pngFile))
                                {
                                    hrefAdress = "Attachment//" + Path.GetFileName(pngFile);
                                }
                            }


                        }
                        catch
                        {
                        }

                        if (string.IsNullOrEmpty(hrefAdress))
                        {
                            switch (attach.MediaType)
                            {
                                case MediaType.Video:
                                    hrefAdress = "style//images//VideoFileImg.png";
                                    break;
                                case MediaType.Audio:
                                    hrefAdress = "style//images//AudioFileImg.png";
                                    break;
                                case MediaType.Contact:
                                    hrefAdress = "style//images//VcfFileImg.png";
                                    break;
                                default:
                                    hrefAdress = "style//images//OthenFileImg.png";
                                    break;
                            }
                        }

                        contentNamesSB.AppendLine(string.Format("<p><img src='{0}' /></p>", hrefAdress));
                        // The link uses attachFileName with apostrophes replaced, because it sits
                        // inside single-quoted attributes.
                        contentNamesSB.AppendLine(string.Format("<div align='center' class='mt10'><a href='Attachment\\{0}'>{1}</a></div>", attachFileName, attachFileName));
                    }
                }
                catch (Exception)
                {
                    if (attach.MediaType == MediaType.Image)
                    {
                        hrefAdress = "style//images//NoImagFileImg.png";
                    }
                    else
                    {
                        hrefAdress = "style//images//NoFileImg.png";
                    }

                    contentNamesSB.AppendLine(string.Format("<p><img src='{0}' /></p>", hrefAdress, hrefAdress));
                }
            }
            contentNamesSB.AppendLine(" </div>");
            contentNamesSB.AppendLine(" </div>");
        }

        /// <summary>
        /// If the target already exists, the first copy is kept; otherwise the stream is copied to
        /// the path using the 512 * 1024 size argument.
        /// </summary>
        private void SaveAttachFile(Stream sm, string attachFileName, string imagesFolder)
        {
            if (File.Exists(Path.Combine(imagesFolder, attachFileName)))
            {
                return;
            }
            sm.CopyTo(Path.Combine(imagesFolder, attachFileName), 512 * 1024);
        }

        private IContact GetSmsItemContactInfo(ISmsItem sms)
        {
            IContact result = null;
            if (!string.IsNullOrEmpty(sms.ContactId))
            {
                // ContactId is parsed with Convert.ToInt32; non-numeric text throws
                // FormatException, which the per-item catch in ExportToHtml logs before skipping
                // that item.
                result = sourceDevice.ContactManager.Contacts.Find(Convert.ToInt32(sms.ContactId));
            }
            return result;
        }

        /// <summary>
        /// Left empty: completion is observed through WaitDone in ExportNext rather than through
        /// this callback.
        /// </summary>
        void OnLoadSms(object sender, SyncCompletedEventArgs e)
        {
        }

        protected override void OnStateTextChanged(TaskEventArgs e)
        {
            // State text is not raised while the step is still Idle.
            if (taskStep != ExportSmsTaskStep.Idle)
                base.OnStateTextChanged(e);
        }

        public override void Cancel()
        {
            // The base call marks the task cancelled, which ExportNext checks before its next
            // thread; a load still running is then cancelled too.
            base.Cancel();
            if (currentlyTask != null && !currentlyTask.IsCompleted)
            {
                currentlyTask.Cancel();
            }
        }

        private void OnExportCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result != SyncResult.Succeeded)
            {
                saveStateText = string.Format(ML.GetText("INF_ExportFailed", "Export Media Failed. {0}"), e.ErrorText);
            }
        }

        private void OnExportProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Percent counts threads finished before the current one: with 4 threads, indexes 1 to
            // 4 give 0, 25, 50 and 75. A value equal to the last one, such as the first 0, raises
            // no event.
            int percent = (index - 1 ) * 100 / exportCount;
            percent = Math.Min(100, percent);

            bool tune = oldPercent > percent;
            if (tune)
            {
                percent = oldPercent;
            }

            if (oldPercent != percent)
            {
                oldPercent = percent;
                OnProgressChanged(new CancelableTaskProgressChangedEventArgs(oldPercent, null));

            }
        }

        /// <summary>
        /// Copies files with overwrite and recurses into subfolders. A nested call catches its own
        /// errors and its return value is not checked, so only errors at this level make the result
        /// false.
        /// </summary>
        public bool CopyFolder(string sPath, string dPath)
        {
            bool result = false;

            try
            {
                if (!Directory.Exists(dPath)) //Create the target directory if it does not exist
                {
                    Directory.CreateDirectory(dPath);
                }

                DirectoryInfo sdirectory = new DirectoryInfo(sPath);
                //Get information of the source file directory
                FileInfo[] fileArray = sdirectory.GetFiles();//Get all the files in the current directory, and group
                foreach (FileInfo file in fileArray)
                {
                    file.CopyTo(dPath + "\\" + file.Name, true);//Copy the file to the target directory
                }

                DirectoryInfo[] directoryArray = sdirectory.GetDirectories();//Get all the subdirectories in the source directory, and group

                foreach (DirectoryInfo directory in directoryArray)
                {
                    CopyFolder(directory.FullName, dPath + "//" + directory.Name); //cyclical child directory to copy files in the subdirectory
                }
                result = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
                result = false;
            }

            return result;
        }

        public IMobileDevice SourceDevice { get { return sourceDevice; } }
        /// <summary>
        /// Returns the overall export folder, not a per-thread folder; the dialog's Open Folder
        /// button opens this path.
        /// </summary>
        public string ExportFilePath { get { return exportFolder; } }
        public int FinishedCount { get { return index; } }
        /// <summary>
        /// Always 0; per-thread failures are only logged.
        /// </summary>
        public int FailedCount { get { return 0; } }

        #region IOperateMedia Members

        /// <summary>
        /// Any read of this property throws NotSupportedException.
        /// </summary>
        public MediaExportImportTaskStep TaskStep
        {
            get { throw new NotSupportedException(); }
        }

        #endregion
    }
}
