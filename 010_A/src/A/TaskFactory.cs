/*
 * Builds download tasks through the shared TaskManager and makes temporary file names from a URL.
 * The class derives from HttpHeadRequest only through a protected constructor that passes its
 * arguments to the base class.
 */
using System;
using System.IO;

namespace A
{
	/// <summary>
	/// ダウンロードタスクを作成し、タスクマネージャに登録するクラスです。
	/// </summary>
	public
	class TaskFactory
	  : HttpHeadRequest
	{
		protected
		TaskFactory(string folder, string filename, string url, string referer, ResponseMode mode, object userdata)
		    : base(folder, filename, url, referer, mode, userdata)
		{
		}

		/// <summary>
		///  ダウンロードタスクを作成し、タスクマネージャに追加します。
		/// </summary>
		/// <param name="folder">保存先フォルダです。</param>
		/// <param name="requestUri">URLです。</param>
		/// <param name="mode">保存時の動作です。</param>
		/// <param name="userdata">ユーザー定義のデータです。</param>
		/// <returns>タスクです。</returns>
		public static
		ITask Create(string folder, string requestUri, ResponseMode mode, object userdata)
		{
			// The generated name becomes the task's filename and the referer is empty;
			// TaskList.Add returns the existing task if one has the same folder, name and URL.
			return TaskManager.Instance.Tasks.Add(folder, Create(requestUri), requestUri, string.Empty, mode, userdata);
		}

		/// <summary>
		/// 一意のファイル名を返却します。
		/// </summary>
		/// <param name="requestUri">対象のURLです。</param>
		/// <returns>ファイル名です。</returns>
		public static
		string
		Create(string requestUri)
		{
			if (!string.IsNullOrEmpty(requestUri))
			{
				try
				{
					string name;

					System.Uri uri = new System.Uri(requestUri);

					if (uri.Segments.Length > 0)
					{
						name = System.Uri.UnescapeDataString(uri.Segments[uri.Segments.Length - 1]);
					}
					else
					{
						name = uri.GetComponents(UriComponents.Path, UriFormat.Unescaped);
					}


					string extension = Path.GetExtension(name).TrimStart(new char[]{ '.' });

					string filename = Path.GetFileNameWithoutExtension(name);

					uint hashcode = (uint) requestUri.GetHashCode();

					return string.Format("~tmp-{0}.{1}-{2}.wafdl", filename, hashcode.ToString(), extension);
				}
				catch(Exception)
				{
				}
			}

			// Returned for an empty URL or one that new Uri rejects.
			return string.Empty;
		}

		/// <summary>
		/// 指定したディレクトリにある一意のファイル名を返却します。
		/// </summary>
		/// <param name="requestUri">対象のURLです。</param>
		/// <param name="tmpdir">ディレクトリです。</param>
		/// <returns>ファイル名です。</returns>
		public static
		string
		Create(string requestUri, string tmpdir)
		{
			// If Create returns an empty name, the result is just the directory.
			return Path.Combine(tmpdir, Create(requestUri));
		}

	}
}
