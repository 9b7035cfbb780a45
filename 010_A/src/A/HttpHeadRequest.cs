/*
 * Downloads one URL into a file as a task. When the task runs, Push calls WorkerCallback, which
 * sends the request through DoRequest (timeout, headers, byte range for resuming, status
 * handling). VerifyCache then picks the target path, MakesDirectory makes sure its folder exists,
 * and CopyContent streams the body into a temporary file (the target path plus ".wafdl") and moves
 * it onto the target. The fields m_total and m_downloaded carry size and progress across runs, so
 * a later run can ask for a byte range and append to the temporary file. m_start and m_elapse add
 * up transfer time across runs, and every failure ends the task through Close, which completes it
 * as unsuccessful.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace A
{
	/// <summary>
	/// HTTPでファイルをダウンロードするタスクです。
	/// </summary>
	public
	class HttpHeadRequest
	  : Task, ITask, IDownloadInfo, IProgressInfo, IAsyncResult, ZALRELIN.Device.IAsyncTaskEvents, ICancelable, IDisposable
	{
		/// <summary>
		/// Response header searched by CopyFileInfo for a suggested file name.
		/// </summary>
		private const string ContentDisposition = "Content-Disposition";

		/// <summary>
		/// Parameter prefix matched case-insensitively inside Content-Disposition; a "filename*="
		/// parameter does not match it.
		/// </summary>
		private const string FileNameParameter = "filename=";

		/// <summary>
		/// Appended to FilePath to form m_tmppath, where the body is written before it is moved to
		/// the target.
		/// </summary>
		private const string TemporaryExtension = ".wafdl";

		private string m_url;

		private string m_referer;

		private string m_useragent;

		/// <summary>
		/// Name exactly as passed to the constructor; TaskList.Find matches on it, while
		/// m_contentFileName may later be replaced from the response.
		/// </summary>
		private string m_filename;

		/// <summary>
		/// Name taken from the URL or Content-Disposition; VerifyCache builds the target path from
		/// it.
		/// </summary>
		private string m_contentFileName;

		/// <summary>
		/// Extension without its leading dot.
		/// </summary>
		private string m_contentExtension;

		private string m_filepath;

		private string m_tmppath;

		private string m_folder;

		/// <summary>
		/// Total size in bytes; zero or less means unknown.
		/// </summary>
		private long m_total;

		/// <summary>
		/// Bytes written so far; it is also the start of the range asked for when resuming.
		/// </summary>
		private long m_downloaded;

		private ResponseMode m_mode;

		/// <summary>
		/// 要求を開始した日時です。
		/// </summary>
		private DateTime m_requested;

		/// <summary>
		/// Start of the current transfer, or DateTime.MinValue when none is running; Push and
		/// Remaining read it.
		/// </summary>
		private DateTime m_start;

		/// <summary>
		/// Transfer time added up over finished runs.
		/// </summary>
		private TimeSpan m_elapse;

		private int m_transferRate;

		/// <summary>
		/// Request in flight, kept so Close can abort it.
		/// </summary>
		private WebRequest m_request;

		private WebResponse m_response;

		private string m_cookie = string.Empty;

		/// <summary>
		/// Minimum milliseconds between progress events raised by CopyContent.
		/// </summary>
		private int m_reportInterval = 200;

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		/// <param name="filepath">保存するフルパスのファイル名です。</param>
		/// <param name="url">URLです。</param>
		/// <param name="referer">参照ページURLです。</param>
		/// <param name="mode">保存時の動作です。</param>
		/// <param name="userdata">ユーザー定義のデータを使用できます。</param>
		public
		HttpHeadRequest(string filepath, string url, string referer, ResponseMode mode, object userdata)
		    : this(Path.GetDirectoryName(filepath), Path.GetFileName(filepath), url, referer, mode, userdata)
		{
			return;
		}

		/// <summary>
		/// 初期化を行います。
		/// </summary>
		/// <param name="folder">保存先フォルダです。</param>
		/// <param name="filename">ファイル名です。</param>
		/// <param name="url">URLです。</param>
		/// <param name="referer">参照ページURLです。</param>
		/// <param name="mode">保存時の動作です。</param>
		/// <param name="userdata">ユーザー定義のデータを使用できます。</param>
		public
		HttpHeadRequest(string folder, string filename, string url, string referer, ResponseMode mode, object userdata)
		{
			m_folder = folder;
			m_filename = filename;
			m_url = url;
			m_referer = referer;
			m_mode = mode;
			m_userdata = userdata;
			m_requested = DateTime.Now;
			// Must run after m_folder is set, because it combines m_folder with the derived name
			// to set FilePath; an invalid or relative url makes new Uri throw UriFormatException.
			CopyContentInfo(new System.Uri(url), filename);
			m_useragent = "Mozilla/5.0 (compatible)";
			m_elapse = TimeSpan.Zero;
			return;
		}

		/// <summary>
		/// タスクを初期状態に戻して再度開始します。
		/// </summary>
		public
		void
		Restart()
		{
			Reset();
			Start();

			return;
		}

		#region Task

		protected override
		bool
		Push(object @object)
		{
			// Sets the request time again if it has been cleared to MinValue.
			if (m_requested == DateTime.MinValue)
			{
				m_requested = DateTime.Now;
			}

			// The whole download runs synchronously on the thread that calls Push.
			WorkerCallback(m_url);

			// Adds this run's time to m_elapse and clears m_start, so Remaining stops adding live
			// time; WorkerCallback sets m_start only once a response has arrived.
			if (m_start != DateTime.MinValue)
			{
				m_elapse += DateTime.Now - m_start;
				m_start = DateTime.MinValue;
			}

			return base.Push(@object);
		}

		protected override
		void Close(EventArgs args)
		{
			// Stops any request or response that is still open before the base class completes the
			// task.
			if (m_request != null)
			{
				m_request.Abort();
			}

			if (m_response != null)
			{
				m_response.Close();
			}

			base.Close(args);

			return;
		}

		#endregion

		/// <summary>
		/// このタスクを開始します。エラー状態の場合は初期状態に戻してから開始します。
		/// </summary>
		public
		new
		void
		Start()
		{
			// A failed task is reset first, so calling Start again retries it from its initial
			// state.
			if (State == TaskState.Error)
			{
				Reset();
			}
			base.Start();

			return;
		}

		/// <summary>
		/// タスクを失敗として終了します。
		/// </summary>
		public
		void
		Close()
		{
			((TaskBase)this).Complete(false);

			return;
		}

		/// <summary>
		/// 例外を指定してタスクを失敗として終了します。
		/// </summary>
		/// <param name="e">発生した例外です。</param>
		public
		void
		Close(Exception e)
		{
			((TaskBase)this).Complete(false, e);

			return;
		}

		#region タスク処理

		protected virtual
		void
		OnFileExists()
		{
			return;
		}

		/// <summary>
		/// ダウンロードを実行する処理です。
		/// </summary>
		/// <param name="url">ダウンロード先URLです。</param>
		private
		void
		WorkerCallback(string url)
		{
			// Only Default mode calls the OnFileExists hook when the target already exists; the
			// base hook does nothing.
			bool exists = m_mode == ResponseMode.Default && File.Exists(m_filepath);

			if (exists)
			{
				OnFileExists();
			}

			// An empty URL makes this do nothing; DoRequest clears m_url after a 403, 404, 410 or
			// 503 error.
			if (!string.IsNullOrEmpty(url))
			{
				WebRequest webreq = WebRequest.Create(url);

				if (webreq is HttpWebRequest)
				{
					// Null means DoRequest has already closed the task, or skipped the request
					// because the download was complete.
					HttpWebResponse webres = DoRequest((HttpWebRequest)webreq);
					
					if (webres != null)
					{
						m_response = webres;

						try
						{
							m_start = DateTime.Now;

							System.Uri responseUri = m_response.ResponseUri;

							if (responseUri != null)
							{
								if (!string.IsNullOrEmpty(responseUri.ToString()))
								{
									// After a redirect the name is derived again from the final
									// URI; an empty name is passed so CopyContentInfo falls back
									// to the URI path when PathUtility.GuessFilename leaves it
									// empty.
									if (String.Compare(responseUri.ToString(), url, true) != 0)
									{
										string filename = string.Empty;
										CopyContentInfo(responseUri, filename);
									}
								}
							}

							string dest = VerifyCache();

							// In Default and MultipleDownload modes the copy is skipped when the
							// existing file was not created before the server's Last-Modified and
							// its length equals Content-Length. CopyContent stamps finished files
							// with Last-Modified, so a file from an earlier complete download
							// matches.
							if (m_mode == ResponseMode.MultipleDownload || m_mode == ResponseMode.Default)
							{
								if (!string.IsNullOrEmpty(dest))
								{
									if (File.Exists(dest))
									{
										FileInfo fileinfo = new FileInfo(dest);

										DateTime create = fileinfo.CreationTime;

										if (create.ToFileTimeUtc() >= webres.LastModified.ToFileTimeUtc())
										{
											if (webres.ContentLength == fileinfo.Length)
											{
												return;
											}
										}
									}
								}
							}

							if (MakesDirectory(dest))
							{
								// 206 means the server sent only the requested range, so the
								// existing temporary file is appended to rather than truncated.
								bool resume = webres.StatusCode == HttpStatusCode.PartialContent;
								CopyContent((WebResponse) webres, dest, resume);
							}

						}
						finally
						{
							// Runs even on the early return from the cache check, so the response
							// is always closed and m_response cleared.
							webres.Close();
							m_response = null;
						}
					}
					else if (!File.Exists(m_filepath))
					{
						// No response and no file: the task is closed unless it is already
						// complete, that is, unless m_downloaded equals a positive m_total (the
						// case where DoRequest returned null without sending a request).
						if (m_downloaded < m_total || m_total <= 0)
						{
							Close();
						}
					}
				}
				else
				{
					// Non-HTTP requests, such as file: URLs, skip DoRequest, so they get no
					// headers, no range and no status handling, and always write from the start.
					WebResponse webres = GetResponse(webreq);

					try
					{
						string filename = VerifyCache();

						if (MakesDirectory(filename))
						{
							CopyContent(webres, filename, false);
						}
					}
					finally
					{
						m_response = null;

						if (webres != null)
						{
							webres.Close();
						}
					}
				}
			}

			return;
		}


		/// <summary>
		///  URLをもとに保存先フォルダのファイル名を設定します。
		/// </summary>
		/// <param name="index">URLです。</param>
		/// <param name="filename">ファイル名です。</param>
		/// <returns>ファイル名です。</returns>
		private
		string CopyContentInfo(System.Uri index, string filename)
		{
			filename = PathUtility.GuessFilename(filename, '_');
			if (string.IsNullOrEmpty(filename))
			{
				if (!string.IsNullOrEmpty(index.ToString()))
				{
					if (index.Segments.Length > 0)
					{
						filename = System.Uri.UnescapeDataString(index.Segments[index.Segments.Length - 1]);
					}
					else
					{
						filename = index.GetComponents(UriComponents.Path, UriFormat.Unescaped);
					}
				}
			}

			// If the name is still empty, the extension and FilePath keep their earlier values.
			m_contentFileName = filename;

			if (!string.IsNullOrEmpty(m_contentFileName))
			{
				m_contentExtension = Path.GetExtension(m_contentFileName).TrimStart(new char[]{ '.' });
				// Setting FilePath also recomputes the temporary path.
				FilePath = Path.Combine(m_folder, m_contentFileName);
			}

			return filename;
		}

		protected
		HttpWebResponse
		DoRequest(string url)
		{
			WebRequest webreq = WebRequest.Create(m_url);

			return DoRequest((HttpWebRequest) webreq);
		}

		/// <summary>
		///  該当URLに要求を行い、該当URLへのリクエスト情報を作成します。
		/// </summary>
		/// <param name="webreq">要求です。</param>
		/// <returns>応答です。失敗した場合はnullを返却します。</returns>
		protected
		HttpWebResponse
		DoRequest(HttpWebRequest webreq)
		{
			HttpWebResponse webres = null;
			
			// A positive m_total that equals m_downloaded means the file is complete, so null is
			// returned without a request; a fresh task has both at zero and carries on.
			if (m_downloaded == m_total)
			{
				if (m_total > 0)
				{
					return webres;
				}
			}
			
			// Progress past the total is stale, so the download starts again from zero.
			if (m_downloaded > m_total)
			{
				m_downloaded = 0;
			}

			try
			{
				webreq.Timeout = 10000;
				webreq.Method = "HEAD";
				webreq.KeepAlive = false; //using Statementでまとめてくれない

				if (!string.IsNullOrEmpty(m_useragent))
				{
					webreq.UserAgent = m_useragent;
				}

				if (!string.IsNullOrEmpty(m_referer))
				{
					webreq.Referer = System.Uri.EscapeUriString(m_referer);
				}
				else
				{
					webreq.Referer = webreq.RequestUri.GetLeftPart(UriPartial.Path);
				}

				if (!string.IsNullOrEmpty(m_cookie))
				{
					webreq.Headers.Add(HttpRequestHeader.Cookie, m_cookie);
				}

				// Resumes by asking for the range from m_downloaded to m_total, for example 500 of
				// 1000 asks for bytes 500-1000. AddRange here takes ints, so a total above
				// int.MaxValue resets progress and fetches the whole file.
				if (m_downloaded > 0 && m_total > 0)
				{
					if (m_total > int.MaxValue)
						m_downloaded = 0;
					else
						webreq.AddRange((int) m_downloaded, (int) m_total);
				}

				// Kept while GetResponse blocks, so Close can abort it.
				m_request = webreq;

				webres = (HttpWebResponse) GetResponse(webreq);

				// Forced tasks treat any "text/" content type, such as an HTML error page, as a
				// failure and close the task.
				if (((TaskBase)this).IsForced)
				{
					if (webres.ContentType != null)
					{
						if (webres.ContentType.Contains("text/"))
						{
							Close();
							webres.Close();
							webres = null;
							return null;
						}
					}
				}

				// May replace m_contentFileName and m_contentExtension from Content-Disposition
				// before VerifyCache builds the path.
				CopyFileInfo(webres);

				m_request = null;

				long contentLength = webres.ContentLength;

				// The total is taken from Content-Length only for a fresh download or an unknown
				// total, because a 206 response's length covers only the remaining bytes.
				if (contentLength > 0)
				{
					if (m_downloaded == 0 || m_total == 0)
					{
						TotalProgress = contentLength;
					}
				}

				HttpStatusCode statuscode = webres.StatusCode;

				switch (statuscode)
				{
				  // 200 means the whole body is coming even if a range was asked for, so progress
				  // restarts at zero.
				  case	HttpStatusCode.OK: // 200
					m_downloaded = 0;
					break;

				  case	HttpStatusCode.PartialContent: // 206
					break;

				  case	HttpStatusCode.Found: // 302
					string redirect = webres.GetResponseHeader("Location");
					webres.Close();
					return DoRequest(redirect);

				  // Any other status stores its description, closes the task and returns null.
				  default:
					((TaskBase)this).StatusDescription = webres.StatusDescription;
					Close();
					webres.Close();
					webres = null;
					break;
				}
			}
			catch (WebException we)
			{
				m_request = null;

				// The WebException may carry the server's error response. 403, 404, 410 and 503
				// also clear the progress and URL, so later WorkerCallback calls do nothing.
				webres = (HttpWebResponse) we.Response;

				if (webres != null)
				{
					base.StatusDescription = we.Message;
					
					switch (webres.StatusCode)
					{
					  case	HttpStatusCode.Forbidden: //403
					  case	HttpStatusCode.NotFound: //404	ファイルがない
					  case	HttpStatusCode.Gone: // 410		ファイルがないと言われた
					  case	HttpStatusCode.ServiceUnavailable: //503	同時接続拒否
						m_downloaded = 0;
						m_url = string.Empty;
						Close(we);
						break;

					  default:
						Close(we);
						break;
					}
				}

				// Always null after a WebException, so callers treat it as a failure.
				webres = null;
			}
			catch (Exception e)
			{
				m_request = null;
				Logger.Error("Task.DoRequest Exception: ", e);
				Close(e);
			}
			finally
			{
				m_request = null;
			}

			return webres;
		}

		/// <summary>
		/// Both WorkerCallback and DoRequest get their responses through this virtual method, so
		/// subclasses can change how a response is obtained.
		/// </summary>
		protected
		virtual
		WebResponse
		GetResponse(WebRequest webreq)
		{
			WebResponse webres = webreq.GetResponse();
			return webres;
		}

		/// <summary>
		///  取得した内容をストリームに書き込みます。
		/// </summary>
		/// <param name="webres">取得情報です。</param>
		/// <param name="output">書き込み先です。</param>
		/// <param name="resume">続きから取得する場合はtrueです。</param>
		private
		void
		CopyContent(WebResponse webres, Stream output, bool resume)
		{
			using (Stream input = webres.GetResponseStream())
			{
				long totalbytes = webres.ContentLength;

				// A fresh download with a known total uses Content-Length as the denominator. A
				// resume, or an unknown total, uses m_total; for example, resuming at 500 of 1000
				// uses 1000 while the count starts at 500.
				if (!resume && m_total > 0)
				{
					TotalProgress = totalbytes;
				}
				else
				{
					totalbytes = m_total;
				}

				// An unknown size gets a fixed denominator, so the percentage never divides by
				// zero.
				if (totalbytes == 0)
				{
					totalbytes = 20971520; //20MB
				}

				// Starting from m_downloaded makes the percentage include bytes from earlier runs.
				long readtotal = m_downloaded;
				long lastreadtotal = readtotal; // 1秒間に読み取ったバイトを算出するため

				int readtime = Environment.TickCount;

				byte[] buff = new byte[4096];
				int read;
				do
				{
					try
					{
						// An IOException, for example from the response being closed during a
						// read, ends the loop and closes the task; it is logged only when the task
						// was not canceled.
						read = input.Read(buff, 0, 4096);
					}
					catch (IOException e)
					{
						read = 0;
						Close();
						if (!IsCanceled)
						{
							Logger.Error("Task.Copycontent Exception: ", e);
						}
					}

					if (read > 0)
					{
						output.Write(buff, 0, read);
						readtotal += read;
						m_downloaded = readtotal;

						int now = Environment.TickCount;
						// For example, 300000 of 1200000 bytes gives 25.
						int percent = (int)(readtotal * 100 / totalbytes);

						if (totalbytes <= 0L && percent >= 50)
							totalbytes = totalbytes * 2;

						// Reports at 100% or once m_reportInterval ms have passed since the last
						// report. The rate is bytes since that report times 1000 divided by the
						// elapsed ms, so 51200 bytes in 200 ms gives 256000 bytes per second.
						if (percent == 100 || now - readtime >= m_reportInterval)
						{
							if (now - readtime > 0)
							{
								m_transferRate = (int)((readtotal - lastreadtotal) * 1000L / (now - readtime));
								lastreadtotal = readtotal;
							}

							TaskProgressChangedEventArgs progress = new TaskProgressChangedEventArgs(percent, this);
							
							// A progress handler can cancel the task, which stops reporting, or
							// set Suspended. While Suspended stays true the loop calls Suspend(3)
							// and raises the event again, so the download waits until a handler
							// clears the flag.
							do
							{
								RaiseAsyncProgressChanged(progress);

								if (progress.Cancel)
								{
									Cancel();
									break;
								}

								if (IsCanceled)
								{
									break;
								}

								if (progress.Suspended)
								{
									Suspend(3);
								}
							}
							while (progress.Suspended);

							// Updated only when a report is made, so the interval is measured from
							// the last report.
							readtime = now;
						}
					}

					// Checked after every chunk, so cancelling stops the transfer within one
					// 4096-byte read.
					if (IsCanceled)
					{
						break;
					}
				}
				while (read > 0);

				// 以下、100%含め、サーバー側のContentLengthが正確ではない場合の挙動

				if (((TaskBase)this).IsForced && m_total <= 0)
				{
					// When the size was unknown, a forced task takes the received byte count as
					// the total after the stream ends and raises a final 100% event.
					TotalProgress = m_downloaded;
					RaiseAsyncProgressChanged(new TaskProgressChangedEventArgs(100, this));
				}
			}

			return;
		}

		private
		void CopyContent(WebResponse webres, string dest, bool resume)
		{
			try
			{
				long contentLength = webres.ContentLength;
				
				// Resumes keep the full size set by DoRequest instead of the partial
				// Content-Length.
				if (!resume && contentLength > 0)
				{
					TotalProgress = contentLength;
				}
					
				// Free space is checked only when the size is known, and against the whole total,
				// not the remaining bytes.
				if (m_total > 0)
				{
					if (!CheckDiskSpace())
					{
						Close();
						return;
					}
				}

				FileMode mode;

				// A resume opens the temporary file without truncating it; a fresh download
				// truncates it.
				if (resume)
					mode = FileMode.OpenOrCreate;
				else
					mode = FileMode.Create;

				using (FileStream output = new FileStream(m_tmppath, mode))
				{
					if (resume)
					{
						// If the temporary file is shorter than the recorded progress, progress
						// falls back to the file's length; for example, a 400-byte file with
						// m_downloaded 500 continues at 400.
						if (output.Length < m_downloaded)
						{
							output.Position = output.Length;
							m_downloaded = output.Position;
						}
						output.Position = m_downloaded;
					}

					CopyContent(webres, (Stream) output, resume);

					HttpWebResponse httpwr = webres as HttpWebResponse;

					if (httpwr != null)
					{
						// Both file times are set to Last-Modified, which is what the cache check
						// in WorkerCallback compares against.
						FileTimeUtility.SetLastWriteTime(output, httpwr.LastModified);
						FileTimeUtility.SetCreationTime(output, httpwr.LastModified);
					}
				}
				
				// The move happens only when Writable; an existing target is deleted first, and if
				// FileUtility.Delete returns false the temporary file is left in place.
				if (Writable)
				{
					if (!File.Exists(dest) || FileUtility.Delete(dest))
					{
						File.Move(m_tmppath, dest);
					}
				}
			}
			catch (Exception e)
			{
				// Errors are logged unless the task was canceled, and the task is closed only when
				// the download is incomplete.
				if (IsCanceled == false)
				{
					if (m_downloaded != m_total)
					{
						Close();
					}

					Logger.Error("Task.Copycontent Exception: ", e);
				}
			}
		}

		#region ユーティリティ

		/// <summary>
		///  保存先のドライブに十分な空き容量があるかを確認します。
		/// </summary>
		/// <returns>空き容量が足りる場合はtrueです。</returns>
		private
		bool
		CheckDiskSpace()
		{
			try
			{
				// Any exception, such as a relative path that has no root, counts as not enough
				// space.
				DriveInfo drive = new DriveInfo(Path.GetPathRoot(m_filepath));

				if (m_total > 0)
				{
					if (drive.AvailableFreeSpace < m_total)
					{
						return false;
					}
				}
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		///  保存先のディレクトリを作成します。
		/// </summary>
		/// <param name="path">保存するフルパスのファイル名です。</param>
		/// <returns>ディレクトリが存在する場合はtrueです。</returns>
		private
		bool
		MakesDirectory(string path)
		{
			// A missing folder is created only when its drive root exists and the folder is not
			// the root itself; otherwise the task gets a DriveNotFoundException, is closed, and
			// false is returned.
			FileInfo fileinfo = new FileInfo(path);
			
			bool makes = fileinfo.Directory.Exists;

			if (!makes)
			{
				if (fileinfo.Directory.Root.Exists && !fileinfo.Directory.Equals(fileinfo.Directory.Root))
				{
					fileinfo.Directory.Create();
					makes = true;
				}
				else
				{
					((TaskBase)this).Exception = new DriveNotFoundException();
					Close();
				}
			}

			return makes;
		}

		/// <summary>
		///  保存するフルパスのファイル名を取得します。保存するフォルダに同名のファイルがあった場合は、未使用のファイル名を作成します
		/// </summary>
		/// <returns>保存するフルパスのファイル名です。</returns>
		private
		string VerifyCache()
		{
			string name = m_contentFileName;

			char[] invalid = Path.GetInvalidFileNameChars();

			// The name is cut to 250 characters, and each character listed by
			// Path.GetInvalidFileNameChars becomes a space, so "a/b.zip" becomes "a b.zip".
			int length = Math.Min(250, name.Length);

			StringBuilder buffer = new StringBuilder(length);

			for (int index = 0; index < length; ++index)
			{
				char c = name[index];

				if (Array.IndexOf<char>(invalid, c) >= 0)
				{
					buffer.Append(' ');
				}
				else
				{
					buffer.Append(c);
				}
			}

			name = buffer.ToString();

            // A stored extension gets its dot back; otherwise the extension is taken from the name
            // itself.
            string extension = m_contentExtension;

            if (! string.IsNullOrEmpty(extension))
            {
                extension = '.' + extension;
            }
            else
            {
                extension = Path.GetExtension(name);
            }

            // Removes a matching extension, ignoring case, so it is not doubled when added back;
            // "Photo.JPG" with extension "jpg" becomes "Photo" and then "Photo.jpg".
            if (name.EndsWith(extension, StringComparison.CurrentCultureIgnoreCase))
            {
                name = Path.GetFileNameWithoutExtension(name);
            }

            string folder = m_folder;

            // extension is Path.GetExtension() style; Dot required.

            string tmpFilePath = Path.Combine(folder, name + extension);

			// MSDN Path.Combine Method (String, String, String)
			//
			// http://msdn.microsoft.com/en-us/library/de3bdce2.aspx
			//
			// プラットフォームの制限: Windows XP では、パスに渡す文字列には最大 260 文字まで指定できます。
			// 
			// MSDN Paths (Windows)
			//
			// http://msdn.microsoft.com/en-us/library/aa365247.aspx
			//
			// プラットフォームの制限: Windows XP では、パスに渡す文字列には最大 260 文字まで指定できます。

			if (tmpFilePath.Length > 255)
			{
				//ファイル全体が255文字超えの場合
				int keep = 255 - extension.Length - 1 - folder.Length;
				// Shortens the name so the path fits in 255 characters; with a 200-character
				// folder and ".zip", keep is 255 - 4 - 1 - 200 = 50.
				name = name.Substring(0, keep);
				tmpFilePath = Path.Combine(folder, Path.ChangeExtension(name, extension));
			}

            // In Multiple mode a fresh download adds " (1)", " (2)" and so on until the name is
            // unused, so "a.zip" becomes "a (1).zip". A resumed download keeps its name so it
            // still matches its temporary file.
            if (m_mode == ResponseMode.Multiple)
			{
				int index = 1;

				if (m_downloaded == 0)
				{
					while (File.Exists(tmpFilePath))
					{
						tmpFilePath = Path.Combine(folder, string.Format("{0} ({1}){2}", name, index, extension));
						++index;
					}
				}
			}

			// The setter also moves m_tmppath to the new path plus ".wafdl".
			FilePath = tmpFilePath;

            return FilePath;
		}

		/// <summary>
		///  取得した情報から各種情報を設定します。
		/// </summary>
		/// <param name="response">取得情報です。</param>
		private
		void CopyFileInfo(HttpWebResponse response)
		{
			// A filename from Content-Disposition overrides the name taken from the URL.
			string value = response.GetResponseHeader(ContentDisposition);

			// HTTP/1.1
			// En: http://www.w3.org/Protocols/rfc2616/rfc2616-sec19.html#sec19.5.1
			//
			// 19.5.1  Content-Disposition
			// The Content-Disposition response-header field has been proposed as a
			// means for the origin server to suggest a default filename if the user
			// requests that the content is saved to a file. This usage is derived
			// from the definition of Content-Disposition in RFC 1806 [35].
			//
			// HTTP/1.1
			// 
			// 19.5.1 Content-Dispositionヘッダフィールド

			if (!string.IsNullOrEmpty(value))
			{
				//Get from "Content-Disposition:attachment; filename="BAD1A6.jpg""

				#region Encoding

				Trace.WriteLine("GetResponseHeader(\"Content-Disposition\"): "
				                + BitConverter.ToString(Encoding.Unicode.GetBytes(value), 0));

				// Despite its name, this flag is true when some character is above 255, meaning
				// the header is already decoded and is used as it is. Otherwise each character is
				// taken as one raw byte to be decoded again.
				bool isSingleByteChars = false;

				byte[] bytes = new byte[value.Length];
				int index = 0;
				
				while (index < value.Length)
				{
					char ch = value[index];

					if (ch < 256)
						bytes[index] = (byte) value[index];
					else
						isSingleByteChars = true;

					++index;
				}

				string server;

				if (isSingleByteChars)
				{
					server = value;
				}
				else
				{
					// Decodes with the response's CharacterSet when the runtime knows it, and with
					// UTF-8 otherwise.
					Encoding response_content = Encoding.UTF8;

					string response_text = string.Empty;

					if (string.IsNullOrEmpty(response_text)
					    && !string.IsNullOrEmpty(response.CharacterSet))
					{
						response_text = response.CharacterSet;
					}

					if (!string.IsNullOrEmpty(response_text))
					{
						try
						{
							response_content = Encoding.GetEncoding(response_text);
						}
						catch (Exception)
						{}
					}

					string stringWithResponseContentEncode = response_content.GetString(bytes);

					// Makes a second decoding with Encoding.Default, or with UTF-8 when the
					// response encoding already is Default.
					Encoding text = Encoding.Default;

					if (response_content.Equals(Encoding.Default))
					{
						text = Encoding.UTF8;
					}

					string stringWithClientContentEncode = text.GetString(bytes);

					// If the second decoding gives back the header unchanged, one more named
					// encoding is tried, and its result is used only if it contains no '?'.
					if (stringWithClientContentEncode.Equals(value))
					{
						try
						{
							Encoding another;
							another = Encoding.GetEncoding("x-docomo-unicode");

							if (!text.Equals(another))
							{
								string same = another.GetString(bytes);

								if (same.IndexOf('?') < 0)
								{
									stringWithClientContentEncode = same;
								}
							}
						}
						catch
						{
						}
					}

					Trace.WriteLine(string.Format("String stringWithResponseContentEncode ({0})", response_content.WebName) + stringWithResponseContentEncode);
					Trace.WriteLine(string.Format("String stringWithResponseContentEncode ({0})", text.WebName) + stringWithClientContentEncode);

					// The response decoding wins unless it contains U+FFFD or '?'; in that case
					// the second decoding is used if it has no '?'.
					if (stringWithResponseContentEncode.IndexOf('\uFFFD') >= 0
						 || stringWithResponseContentEncode.IndexOf('?')  >= 0)
					{
						if (stringWithClientContentEncode.IndexOf('?') < 0)
						{
							server = stringWithClientContentEncode;
						}
						else
						{
							server = stringWithResponseContentEncode;
						}
					}
					else
					{
						server = stringWithResponseContentEncode;
					}
				}

				#endregion

				// Content-Disposition headerのみ解析します。

				string[] parameters = server.Split(new char[]{ ';' });

				// Uses the first non-empty "filename=" parameter with its quotes removed;
				// `attachment; filename="a.jpg"` gives "a.jpg" with extension "jpg".
				foreach (string element in parameters)
				{
					if (element.Trim().StartsWith(FileNameParameter, StringComparison.InvariantCultureIgnoreCase))
					{
						string candidacy = element.Trim().Substring(FileNameParameter.Length).Trim(new char[] {'\"'} ).Trim();
						
						if (!string.IsNullOrEmpty(candidacy))
						{
							string extension = Path.GetExtension(candidacy).TrimStart(new char[]{ '.' });
							if (!string.IsNullOrEmpty(extension))
							{
								m_contentExtension = extension;
							}

							m_contentFileName = candidacy;
							break;
						}
					}
				}
			}

		}

		#endregion

		#endregion

		#region プロパティ

		/// <summary>
		/// 保存先フォルダです。
		/// </summary>
		public
		string
		Folder
		{
			get
			{
				return m_folder;
			}
		}

		/// <summary>
		/// ファイル名です。
		/// </summary>
		public
		string
		FileName
		{
			get
			{
				// The constructor's name, which may differ from the name actually saved; see
				// FilePath.
				return m_filename;
			}
		}

		/// <summary>
		/// 要求URLです。
		/// </summary>
		public
		string
		Url
		{
			get
			{
				return m_url;
			}
		}

		/// <summary>
		/// 保存するフルパスのファイル名です。設定時に一時ファイル名も設定します。
		/// </summary>
		public
		string
		FilePath
		{
			get
			{
				return m_filepath;
			}
			set
			{
				m_filepath = value;
				m_tmppath = m_filepath + TemporaryExtension;
			}
		}

		/// <summary>
		/// 全体のバイト数です。
		/// </summary>
		public
		long
		TotalProgress
		{
			get
			{
				return m_total;
			}
			// Only this class sets the total, from Content-Length or from the byte count.
			private set
			{
				if (value != m_total)
				{
					m_total = value;
				}
			}
		}

		/// <summary>
		/// 取得済みのバイト数です。
		/// </summary>
		public
		long
		DownloadProgress
		{
			get
			{
				return m_downloaded;
			}
		}

		/// <summary>
		/// 1秒あたりの転送バイト数です。
		/// </summary>
		public
		int
		TransferRate
		{
			get
			{
				return m_transferRate;
			}
		}

		public DateTime Requested { get { return m_requested; } }

		/// <summary>
		/// ダウンロードに要した時間です。
		/// </summary>
		public
		TimeSpan
		Elapsed
		{
			get
			{
				return m_elapse;
			}
		}

		/// <summary>
		/// 残り時間の見込みです。
		/// </summary>
		public
		TimeSpan
		Remaining
		{
			get
			{
				// Estimates the time left from the average rate over all runs, including the
				// current one; for example, 1000 of 4000 bytes after 10 s is 100 bytes per second,
				// so 30 s. A result too large for TimeSpan returns zero.
				if (m_downloaded > 0)
				{
					if (m_total > 0)
					{
						TimeSpan elapse = m_elapse;

						if (m_start != DateTime.MinValue)
						{
							elapse = elapse + DateTime.Now.Subtract(m_start);
						}

						double seconds = elapse.TotalSeconds;

						try
						{
							return TimeSpan.FromSeconds((m_total - m_downloaded) / (m_downloaded / seconds));
						}
						catch (OverflowException)
						{
							return TimeSpan.Zero;
						}
					}
				}

				return TimeSpan.Zero;
			}
		}

		/// <summary>
		/// 同名のファイルがある場合に別名で保存するかどうかです。
		/// </summary>
		public
		bool
		AllowsDuplicate
		{
			get
			{
				// Default and MultipleDownload return false and every other mode returns true.
				if (m_mode == ResponseMode.Default || m_mode == ResponseMode.MultipleDownload)
				{
					return false;
				}

				return true;
			}
		}

		#endregion
	}
}
