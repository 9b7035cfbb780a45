/*
 * Exports SMS threads from a mobile device to a PC file as plain text, CSV or an XML dataset,
 * running as a task that reports progress and state text. OnWork either loads the device's thread
 * list first (first constructor) or uses a caller-supplied list (second constructor), then
 * ExportNext walks an enumerator one thread at a time, loading its messages where needed and
 * exporting them. TXT and CSV append each thread to destPath as they go, while XML collects rows
 * in the shared smsData and writes the file once at the end. Cancel stops the walk and any pending
 * load.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.TaskManagement;
using WUL.Localization;
using static IxtaDor.TGConfig;
using System.Xml;
using IxtaDor.DeviceRes.Information.Sms.Data;
using System.Collections.Generic;
using System.Linq;

namespace IxtaDor.DeviceRes.Information.SMS
{
	public class ExportSmsToTxtOrXMLTask : MultiStepTaskItem<ExportSmsToTxtOrXMLTask, ExportSmsTaskStep>, IxtaDor.DeviceRes.MediaCommon.IExportToPC, IxtaDor.DeviceRes.MediaCommon.IOperateMedia, ISMSExport
	{
        /// <summary>
        /// Threads picked for export in the device-loading path; IsRegisterHelper appends to it and
        /// OnWork enumerates it.
        /// </summary>
        private ArrayList actualExportList = new ArrayList();
		/// <summary>
		/// Used when threads come from the device; destPath is not set here but by the save dialog
		/// in IsRegisterHelper.
		/// </summary>
		public ExportSmsToTxtOrXMLTask(IWin32Window owner, IMobileDevice sourDevice, ExportSMSType exportSMSType)
			: base("SmsExport", "ExportSmsToTxtOrXML")
		{
			this.owner = owner;
            this.curDevice = sourDevice;
			this.exportSMSType = exportSMSType;
			this.isDeviceLoadingSms = true;
		}

		/// <summary>
		/// Caller supplies both the threads and the target path; isDeviceLoadingSms stays false, so
		/// OnWork enumerates threads directly.
		/// </summary>
		public ExportSmsToTxtOrXMLTask(IMobileDevice sourDevice, IList threads, string destPath, ExportSMSType exportSMSType)
			: base("SmsExport", "ExportSmsToTxtOrXML")
		{
			this.threads = threads;
			this.curDevice = sourDevice;
			this.destPath = destPath;
			this.exportSMSType = exportSMSType;
		}
      
		protected override void OnWork(object args)
		{
			// XML needs a fresh dataset per run because rows from every thread accumulate in it
			// until ExportNext writes it out.
			if (exportSMSType == ExportSMSType.XML)
			{
				smsData = new SmsDataSet();
			}

			taskStep = ExportSmsTaskStep.Exporting;
			// TXT and CSV append, so the CSV header row is written only when the target file did
			// not exist before the run.
			csvNeedTitle = !File.Exists(destPath);

			//已经在设备上加载到短信信息
			if (isDeviceLoadingSms)
			{
				stateTextE = ML.GetText("INF_PrepareContacts", "Preparing data...");
				OnStateTextChanged(new TaskEventArgs(this));
				
				// WaitDone blocks until the load ends; its progress is forwarded through
				// curAsyncTask_ProgressChanged.
				curAsyncTask = curDevice.SmsManager.Threads.Load(null, null);
				curAsyncTask.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(curAsyncTask_ProgressChanged);
                if (curAsyncTask.WaitDone())
				{
					// An empty device thread list ends the task through Cancel with step NoThreads
					// rather than through Complete.
					if (curDevice.SmsManager.Threads.Count == 0)
					{
						taskStep = ExportSmsTaskStep.NoThreads;
						Cancel();
						return;
					}
					// This count is the divisor for the per-thread progress percentage in
					// ExportNext.
					exportThreadsCount = actualExportList.Count;
					threadsEnum = actualExportList.GetEnumerator();

					stateTextE = string.Empty;
					OnStateTextChanged(new TaskEventArgs(this));

					ExportNext();
				}
				else
				{
					// A failed load finishes the task through Complete, with step LoadSmsFail
					// telling it apart from success.
					taskStep = ExportSmsTaskStep.LoadSmsFail;
					Complete();
				}
			}
			else
			{
				exportThreadsCount = threads.Count;
				threadsEnum = threads.GetEnumerator();

				ExportNext();
			}
		}

		/// <summary>
		/// Shows a save dialog; on OK it remembers the chosen folder, sets destPath and appends
		/// categoryMedias to actualExportList in enumeration order, returning true. On cancel
		/// nothing changes and it returns false. Only TXT and XML get a filter and extension; CSV
		/// leaves both empty.
		/// </summary>
		private bool IsRegisterHelper(ICollection categoryMedias)
		{
			bool result = false;
			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				string filter = string.Empty;
				string ext = string.Empty;
				switch (exportSMSType)
				{
					case ExportSMSType.TXT:
						filter = string.Format("{0} (*.txt)|*.txt", ML.GetText("INF_TxtFiles", "Txt files"));
						ext = ".txt";
						break;
					case ExportSMSType.XML:
						filter = string.Format("{0} (*.xml)|*.xml", ML.GetText("INF_XmlFiles", "Xml files"));
						ext = ".xml";
						break;
				}
				saveFileDialog.Filter = filter;
				//显示的文件名格式为 deviceNameSMS_20151001131902.ext
				if (!string.IsNullOrEmpty(curDevice.DeviceInfo.CustomName))
				{
					// Name is the custom name (display name when empty), the localized "SMS" text,
					// then an "_yyyyMMddHHmmss" timestamp; the extension is added below.
					saveFileDialog.FileName = curDevice.DeviceInfo.CustomName + ML.GetText("INF_ExportSms", "SMS") + DateTime.Now.ToString("_yyyyMMddHHmmss");
				}
				else
	            {
					saveFileDialog.FileName = curDevice.DeviceInfo.DisplayName + ML.GetText("INF_ExportSms", "SMS") + DateTime.Now.ToString("_yyyyMMddHHmmss");
				}
	            saveFileDialog.FileName += ext;
				saveFileDialog.InitialDirectory = AppConfig.WorkingDirectory.SMSExportDirectory;
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					AppConfig.WorkingDirectory.SMSExportDirectory = Global.GetDirectoryName(saveFileDialog.FileName);
					destPath = saveFileDialog.FileName;
	                int exportCount = categoryMedias.Count;
	                int i = 1;
	                foreach (var item in categoryMedias)
	                {
	                    if (i > exportCount)
	                    {
	                        break;
	                    }
	                    else
	                    {
	                        actualExportList.Add(item);
	                        i++;
	                    }
	                }
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Exports one thread, then calls itself for the next, so recursion depth equals the thread
		/// count. When the enumerator is exhausted it posts the summary, writes XML and completes;
		/// if cancelled it returns without completing.
		/// </summary>
		private void ExportNext()
		{
			if (threadsEnum != null && !IsCancelled)
			{
				if (threadsEnum.MoveNext())
				{
					index++;
					var curThread = threadsEnum.Current as ISmsThread;

					bool operationResult = true;
					// On non-Android devices a thread's messages are loaded on demand unless
					// already syncing or synced. A failed load skips that thread's export but the
					// walk continues, and index was already incremented.
					if (curDevice.DeviceInfo.OSPlatform != MobilePlatformID.Android)
					{
						if (curThread.Items.SyncState != SyncState.Syncing && curThread.Items.SyncState != SyncState.Synced)
						{
							curAsyncTask = curThread.Items.Load(null, null);
							operationResult = curAsyncTask.WaitDone();
						}
					}

					if (operationResult)
					{
						// Commits one unit against RegisterHelper's current "Information" key for
						// each thread whose messages are available.
						ZALRELIN.UI.Main.RegisterHelper.Commit(ZALRELIN.UI.Main.RegisterHelper.GetCurrentKey("Information"),1);
						switch (exportSMSType)
						{
							case ExportSMSType.TXT:
								ExportToTxt(curThread);
								break;
							case ExportSMSType.XML:
								ExportToXml(curThread);
								break;
							case ExportSMSType.CSV:
								ExportToCsv(curThread);
								break;
							default:
								break;
						}

						// Integer percentage of threads done; for example the 3rd of 8 gives 300 /
						// 8 = 37.
						OnProgressChanged(new CancelableTaskProgressChangedEventArgs(index * 100 / exportThreadsCount, State));
					}

					ExportNext();
				}
				else
				{
					string exportTips = ML.GetText("INF_ExportTips", "Exported {0} messages successful!");
					// Singular wording only for exactly one message; zero uses the plural.
					string unitStr = smsCount == 1 ? ML.GetText("INF_SingleMessage", "Message") : ML.GetText("INF_Messages", "Messages");
					stateTextE = string.Format(exportTips, smsCount, unitStr);
					OnStateTextChanged(new TaskEventArgs(this));

					switch (exportSMSType)
					{
						case ExportSMSType.XML:
							// The XML file is written only here, after every thread, so a
							// cancelled run writes none.
							smsData.WriteXml(destPath);
							break;
						default:
							break;
					}

					taskStep = ExportSmsTaskStep.ExportCompleted;
					Complete();
				}
			}
		}

		/// <summary>
		/// Reports the async load's own percentage as task progress, between the per-thread
		/// updates.
		/// </summary>
		private void curAsyncTask_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			OnProgressChanged(new CancelableTaskProgressChangedEventArgs(e.ProgressPercentage, State));
		}

		/// <summary>
		/// Appends one block per message: a line with sender, two spaces and time, then the body,
		/// then a blank line. Items still loading are skipped and not counted in smsCount.
		/// </summary>
		private void ExportToTxt(ISmsThread curThread)
		{
			using (StreamWriter sw = new StreamWriter(destPath, true))
			{
				foreach (ISmsItem smsItem in curThread.Items)
				{
					if (smsItem.ItemState != DataItemState.Loading)
					{
						smsCount++;
						string name = string.Empty;
						// SendQuery marks a received message; the sender is built from the
						// thread's participants as "Name (number);" or "number;". With one
						// participant the semicolons are trimmed, e.g. "Ann (123)"; with two, "Ann
						// (123);456;" keeps them.
						if (smsItem.SendState == SmsSendState.SendQuery)
						{
							if (curThread.Names != null && curThread.Names.Length > 0)
							{
								foreach (var item in curThread.Names)
								{
									if (!string.IsNullOrEmpty(item.ContactName))
									{
										name += string.Format("{0} ({1});", item.ContactName.Replace('\n', ' '), item.Number);
									}
									else
									{
										name += item.Number.Replace('\n', ' ') + ";";
									}
								}
							}
							if (curThread.Names != null && curThread.Names.Length == 1)
							{
								name = name.Trim(';');
							}
						}
						else
						{
							name = ML.GetText("INF_UserName", "Me");
						}

						sw.WriteLine("{0} {1} {2}", name, "", smsItem.Time);

						string smsBody = string.Empty;
						if (smsItem.Body != null)
						{
							smsBody = smsItem.Body;
							if (smsBody.Contains("\n"))
							{
								smsBody = smsBody.Replace("\n", "\r\n");
							}
						}
						// U+FFFC, the object replacement character, marks an embedded object and
						// is shown as "[attachment]".
						smsBody = smsBody.Replace('\uFFFC'.ToString(), "[attachment]");
						sw.WriteLine("{0}", smsBody);
						sw.WriteLine();
						sw.Flush();
					}
				}
			}
		}

		/// <summary>
		/// Appends one nine-column UTF-8 row per non-loading message. Commas inside fields become
		/// ';' and body line breaks become spaces so each message stays on one row; number, name
		/// and time get a leading tab, as the inline comments explain.
		/// </summary>
		private void ExportToCsv(ISmsThread curThread)
		{
			using (StreamWriter sw = new StreamWriter(destPath, true, Encoding.UTF8))
			{
				if (csvNeedTitle)
				{
					// Cleared so the header appears once per run even though this method runs per
					// thread.
					csvNeedTitle = false;
					string title = "Number,Name,Time,Subject,Content,SmsState,SmsType,IsRead,ThreadId";
					sw.WriteLine(title);
				}
				foreach (ISmsItem smsItem in curThread.Items)
				{
					if (smsItem.ItemState != DataItemState.Loading)
					{
						smsCount++;
						string name = string.Empty;
						if (smsItem.SendState == SmsSendState.SendQuery) //接收到的短信
						{
							if (curThread.Names != null && curThread.Names.Length > 0)
							{
								foreach (var item in curThread.Names)
								{
									if (!string.IsNullOrEmpty(item.ContactName))
									{
										name += string.Format("{0} ({1});", item.ContactName.Replace('\n', ' '), item.Number);
									}
									else
									{
										name += item.Number.Replace('\n', ' ') + ";";
									}
								}
							}
							if (curThread.Names != null && curThread.Names.Length == 1)
							{
								name = name.Trim(';');
							}
						}
						else //发送的短信
						{
							name = ML.GetText("INF_UserName", "Me");
						}

						name = '\t' + name.Replace(",", ";"); //防止姓名中存在逗号；\t以解决excel打开逗号分割的单号长串数据自动转换科学计数法的bug 
						string smsBody = string.Empty;
						if (smsItem.Body != null)
						{
							smsBody = smsItem.Body;
							smsBody = smsBody.Replace("\r\n", " ");
							smsBody = smsBody.Replace("\r", " ");
							smsBody = smsBody.Replace("\n", " ");
							smsBody = smsBody.Replace('\uFFFC'.ToString(), "[attachment]");
							smsBody = smsBody.Replace(",", ";");
						}

						//sm.Number 解除科学计数法 原因参加name的赋值
						string numberValue = smsItem.Number == null ? string.Empty : smsItem.Number;
						numberValue = '\t' + numberValue;

						//\t 解决时间在github导入时向left移动问题
						string timeValue = '\t' + smsItem.Time.ToString();
						string subject = smsItem.Subject == null ? string.Empty : smsItem.Subject;
						sw.WriteLine("{0},{1},{2},{3},{4},{5},{6},{7},{8}", numberValue.Replace(",", ";"),
							name,
							timeValue,
							subject.Replace(",", ";"),
							smsBody,
							smsItem.SendState,
							smsItem.SmsType,
							smsItem.Read,
							smsItem.ThreadId);

						sw.Flush();
					}
				}
			}
		}

		/// <summary>
		/// Adds a dataset row for each non-loading message; only attachments reach the disk here.
		/// </summary>
		private void ExportToXml(ISmsThread curThread)
		{
			foreach (ISmsItem smsItem in curThread.Items)
			{
				if (smsItem.ItemState != DataItemState.Loading)
				{
					ToSmsRow(smsItem, smsData);
					smsCount++;
				}
			}
		}

		/// <summary>
		/// Copies one message into a new SmsRow, then saves each attachment into a folder next to
		/// destPath named after its file name without extension. For out.xml in C:\x the folder is
		/// C:\x\out and the stored path is "out\" plus the file name.
		/// </summary>
		private void ToSmsRow(ISmsItem smsItem, SmsDataSet smsData)
		{
			SmsDataSet.SmsRow smsRow = smsData.Sms.NewSmsRow();
			smsRow.ThreadId = smsItem.ThreadId;
			smsRow.Time = smsItem.Time;
			smsRow.Body = smsItem.Body;
			if (!string.IsNullOrEmpty(smsItem.ContactId))
			{
				smsRow.ContactId = int.Parse(smsItem.ContactId);
			}
			smsRow.Numbers = smsItem.Number;
			smsRow.Status = ToSmsStatus(smsItem);
			smsRow.SmsType = (int)smsItem.SmsType;
			smsData.Sms.AddSmsRow(smsRow);

			for (int i = 0; i < smsItem.Attachments.Count; i++)
			{
				// Any exception for one attachment is swallowed, so that attachment gets no row
				// while the rest continue.
				try
				{
					string firstPathName = Global.GetFileNameWithoutExtension(destPath);
					string imagesFolder = Path.Combine(Global.GetDirectoryName(destPath), firstPathName);
					if (!Directory.Exists(imagesFolder))
					{
						Directory.CreateDirectory(imagesFolder);
					}
					IAttachment attachment = smsItem.Attachments[i];
					Stream sm;
					try
					{
						// An attachment that fails to open still gets a row below, but no file is
						// saved.
						sm = attachment.Open(FileStreamAccess.Read, FileOptions.None);
					}
					catch (Exception)
					{
						sm = null;
					}
					string attachFileName = PathUtils.ReplaceFileNameInvalidChars(attachment.FileName, ' ');
					// A file of the same name already in the folder is kept, and the new row
					// points to it.
					if (sm != null && !File.Exists(Path.Combine(imagesFolder, attachFileName)))
					{
						SaveAttachFile(sm, attachFileName, imagesFolder);
					}
					SmsDataSet.SmsAttachmentRow attachmentRow = smsData.SmsAttachment.NewSmsAttachmentRow();
					attachmentRow.SmsId = smsRow.Id;
					attachmentRow.FilePath = firstPathName + "\\" + attachFileName;
					smsData.SmsAttachment.AddSmsAttachmentRow(attachmentRow);
				}
				catch { }
			}
		}

		/// <summary>
		/// Copies the stream into imagesFolder, passing a 512 KB buffer size.
		/// </summary>
		private static void SaveAttachFile(Stream sm, string attachFileName, string imagesFolder)
		{
			if (!File.Exists(attachFileName))
			{
				sm.CopyTo(Path.Combine(imagesFolder, attachFileName), 1024 * 512);
			}
		}

		/// <summary>
		/// Maps send state to a numeric status: received read 2, received unread 1, failed 3,
		/// sending 4, sent 5, send box 6; unknown and unlisted states 0.
		/// </summary>
		private int ToSmsStatus(ISmsItem smsItem)
		{
			switch (smsItem.SendState)
			{
				case SmsSendState.Unknown:
					return 0;
				case SmsSendState.Failed:
					return 3;
				case SmsSendState.Sending:
					return 4;
				case SmsSendState.Sended:
					return 5;
				case SmsSendState.Sendbox:
					return 6;
				case SmsSendState.SendQuery:
					return smsItem.Read ? 2 : 1;
				default:
					return 0;
			}
		}

		#region ISmsExport 成员

		public ZALRELIN.Device.IMobileDevice SourceDevice
		{
			get { return curDevice; }
		}

		public string ExportFilePath
		{
			get { return destPath; }
		}

		/// <summary>
		/// Counts threads processed, including ones whose message load failed.
		/// </summary>
		public int FinishedCount
		{
			get { return index; }
		}

		/// <summary>
		/// The base Cancel sets the flag ExportNext checks before each thread; a load still running
		/// is cancelled too.
		/// </summary>
		public override void Cancel()
		{
			base.Cancel();

			if (!(curAsyncTask == null || curAsyncTask.IsCompleted))
			{
				curAsyncTask.Cancel();
			}
		}

		#endregion

		#region ISmsExport 成员


		public IxtaDor.DeviceRes.MediaCommon.MediaExportImportTaskStep TaskStep
		{
			// Always returns the enum's default value, not taskStep.
			get { return default(IxtaDor.DeviceRes.MediaCommon.MediaExportImportTaskStep); }
		}

		public string StateTextE
		{
			get { return stateTextE; }
		}

		#endregion

		#region IExportToPC 成员


		string IxtaDor.DeviceRes.MediaCommon.IExportToPC.ExportFilePath
		{
			get { return destPath; }
		}

		int IxtaDor.DeviceRes.MediaCommon.IOperateMedia.FinishedCount
		{
			get { return index; }
		}

		int IxtaDor.DeviceRes.MediaCommon.IOperateMedia.FailedCount
		{
			// Always zero; failed thread loads are not counted anywhere.
			get { return 0; }
		}

		IMobileDevice IxtaDor.DeviceRes.MediaCommon.IOperateMedia.SourceDevice
		{
			get { return curDevice; }
		}

		#endregion

		/// <summary>
		/// Progress divisor; zero only when there is nothing to enumerate, so no division happens.
		/// </summary>
		int exportThreadsCount;

		IEnumerator threadsEnum;

        private IMobileDevice curDevice;

        SmsDataSet smsData;

		/// <summary>
		/// Threads taken from the enumerator so far; drives both progress and FinishedCount.
		/// </summary>
		int index;

		/// <summary>
		/// Messages exported across all threads, shown in the final summary.
		/// </summary>
		int smsCount;

		IList threads;

		string destPath;
		/// <summary>
		/// 是否为加载短信状态
		/// </summary>
		bool isDeviceLoadingSms;

		string stateTextE;

		ExportSMSType exportSMSType;

		IWin32Window owner;

		/// <summary>
		/// The latest load; replaced per thread, so Cancel reaches only the one in flight.
		/// </summary>
		IAsyncTask curAsyncTask;

		bool csvNeedTitle;
	}
}
