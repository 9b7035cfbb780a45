/*
 * Checks an iPod's media databases and music folder and reports the outcome as an integer error
 * code instead of a thrown failure. OnWork picks one of two check paths from the normalized
 * product type. Each path stops early with 128 when the iTunes control folder is missing.
 * Otherwise it runs ordered existence, readability and file-count checks, logs each result,
 * reports weighted progress, and ORs the per-database results into ErrorCode. The bBelowNano5
 * field set by each path decides which database file IsCDBFileExistCheck keeps and which it
 * deletes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.IOS.COM;

namespace ZALRELIN.Device.IOS.MediaCheck
{
	internal class iPodMediaDBCheckTask : AsyncTask
	{
		private PodDevice device;
		/// <summary>
		/// Read by IsCDBFileExistCheck. Each Check method sets it before that call, so the
		/// constructor value only matters if that method is reached some other way.
		/// </summary>
		private bool bBelowNano5;
		
		public iPodMediaDBCheckTask(PodDevice device, SyncCompletedHandler completed, object userState)
			: base(completed, userState)
		{
			this.device = device;
			this.bBelowNano5 = true;
		}

		/// <summary>
		/// Always returns true; the check outcome is carried only in ErrorCode.
		/// </summary>
		protected override bool OnWork(object userState)
		{
			// Normalizes the product type so matching ignores case and spaces, e.g. "iPod Nano 5"
			// becomes "ipodnano5" and matches "nano5".
			string productType = device.BaseDevice.ProductType.Trim().ToLower().Replace(" ", "");
			if (productType.Contains("nano5") || productType.Contains("nao6") || productType.Contains("nano7"))
			{
				ErrorCode = CheckNano567();
			}
			else
			{
				bool bShuffle = false;
				if (productType.Contains("shuffle")) 
				{
					bShuffle = true;
				}
				ErrorCode = CheckBelowNano5(bShuffle);
			}

			return true;
		}
		
		private int CheckNano567()
		{
			int ret = 0;
			bBelowNano5 = false;

			if (!IsNeedInit())
			{
				MediaDBCheckResult cdbResult = MediaDBCheckResult.OK;

				MediaDBCheckResult sqldbResult = MediaDBCheckResult.OK;

				// Sql DB checks form an else-if chain, so only the first failing condition is
				// recorded. File existence is tested before opening, and opening before any file
				// counting.
				OnStepChanging("Check Sql DB", TaskStep.Step1);

				if (!IsSqlDBFileExistCheck()) 
				{
					sqldbResult = MediaDBCheckResult.NoDBFile;
				}
				else if (!IsSqlDBOpenCheck()) 
				{
					sqldbResult = MediaDBCheckResult.DBProgram;
				}
				else if (IsHaveMoreMusicFiles())
				{
					sqldbResult = MediaDBCheckResult.MoreMusicFile;
				}
				else if (!IsMusicFileExistCheck())
				{
					sqldbResult = MediaDBCheckResult.NoMusicFile;
				}
				
				Common.Loger.WriteLine("Media DB Check Result: " + sqldbResult.ToString());			
				
				// The 0.6 here and 0.4 after the CDB check split Step1's progress between the two
				// databases.
				OnStepChanged("Check Sql DB", TaskStep.Step1, 0.6);

				OnStepChanging("Check CDB", TaskStep.Step1);
				if (!IsCDBFileExistCheck())
				{
					cdbResult = MediaDBCheckResult.NoCDBFile;
				}
				else
				{
					if (!IsCDBFileNoProgram())
					{
						cdbResult = MediaDBCheckResult.CDBProgram;
					}
				}
				
				Common.Loger.WriteLine("CDB Check Result: " + cdbResult.ToString());

				OnStepChanged("Check CDB", TaskStep.Step1, 0.4);
				if (cdbResult == MediaDBCheckResult.OK && sqldbResult == MediaDBCheckResult.OK)
				{
					ret = 0;
				}
				else 
				{
					// Non-OK results are merged bitwise, so a SQL failure and a CDB failure can
					// both be reported in one code.
					ret = (int)((MediaDBCheckResult)cdbResult | (MediaDBCheckResult)sqldbResult);
				}
			}
			else 
			{
				// 128 means the iTunes folder is absent and no database checks were run.
				ret = 128;
			}
			
			return ret;
		}

		private int CheckBelowNano5(bool bShuffle)
		{
			int ret = 0;
			bBelowNano5 = true;

			if (!IsNeedInit())
			{

				// Here the extra-files check runs after the missing-files check, the reverse of
				// CheckNano567.
				OnStepChanging("Check CDB", TaskStep.Step1);
				MediaDBCheckResult cdbResult = MediaDBCheckResult.OK;
				if (!IsCDBFileExistCheck())
				{
					cdbResult = MediaDBCheckResult.NoCDBFile;				
				}
				else if (!IsCDBFileNoProgram()) 
				{
					cdbResult = MediaDBCheckResult.CDBProgram;
				}
				else if (!IsMusicFileExistCheck())
				{
					cdbResult = MediaDBCheckResult.NoMusicFile;
				}
				else if (IsHaveMoreMusicFiles())
				{
					cdbResult = MediaDBCheckResult.MoreMusicFile;
				}

				// The 0.8 here and 0.2 for the SD step complete Step1; the SD step still reports
				// progress when it is skipped for non-shuffle devices.
				OnStepChanged("Check CDB", TaskStep.Step1, 0.8);


				Common.Loger.WriteLine("CDB Check Result: " + cdbResult.ToString());

				OnStepChanging("Check SD", TaskStep.Step1);
				MediaDBCheckResult sdResult = MediaDBCheckResult.OK;
				// Only shuffle models are checked for the SD file; other models leave sdResult as
				// OK.
				if (bShuffle) 
				{
					if (!IsSDFileExistCheck()) 
					{
						sdResult = MediaDBCheckResult.NoSDFile;
					}
					else if (!IsSDProgram()) 
					{
						sdResult = MediaDBCheckResult.SDProgram;
					}
				}
				OnStepChanged("Check SD", TaskStep.Step1, 0.2);


				if (cdbResult == MediaDBCheckResult.OK && sdResult == MediaDBCheckResult.OK)
				{
					ret = 0;
				}
				else
				{
					ret = (int)((MediaDBCheckResult)cdbResult | (MediaDBCheckResult)sdResult);
				}
			}
			else
			{
				ret = 128;
			}

			return ret;
		}

		/// <summary>
		/// Returns true when the iTunes control directory does not exist, i.e. the device has no
		/// database layout to check.
		/// </summary>
		private bool IsNeedInit()
		{
			bool ret = Directory.Exists(Path.Combine(device.BaseDevice.DevicePath, "iPod_Control/iTunes"));
			if (!ret)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true when the device holds more media files than the loaded media list has
		/// entries. Files under the Music folder are sorted by RepairHelper into audio and video.
		/// Videos count only for non-shuffle models, e.g. 10 audio plus 2 video against 11 medias
		/// gives true.
		/// </summary>
		private bool IsHaveMoreMusicFiles()
		{
			string[] files = Directory.GetFiles(Path.Combine(device.BaseDevice.DevicePath, "iPod_Control/Music"), "*.*", SearchOption.AllDirectories);
			if (files == null || files.Length == 0)
				return false;

			List<string> audioFiles = new List<string>();
			List<string> videoFiles = new List<string>();
			
			foreach (string path in files)
			{
				if (RepairHelper.IsMusic(path)) {
					audioFiles.Add(path);
				} else if (RepairHelper.IsVideo(path)) {
                    videoFiles.Add(path);
				}
			}

			bool bRet = true;
			// Loads the media list through a nested task only when it is absent or not in the Ok
			// sync state. A failed load makes the method return false.
			if (device.MediaManager.Medias == null || device.MediaManager.SyncState != SyncState.Ok)
			{
				IAsyncTask t = device.MediaManager.Load(null, null);
				bRet = base.ExecuteTask(t);
			}
			
			if (bRet)
			{
				int count = audioFiles.Count;
				if (!device.BaseDevice.ProductType.ToLower().Contains("shuffle"))
				{
					count += videoFiles.Count;
				}
				if (count > device.MediaManager.Medias.Count)
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// Check whether the device holds at least as many music files as the loaded medias.
		/// </summary>
		/// <returns>False when music files are missing or the medias could not be loaded</returns>
		private bool IsMusicFileExistCheck()
		{
			bool bRet = true;

			if (device.MediaManager.Medias == null || device.MediaManager.SyncState != SyncState.Ok)
			{
				IAsyncTask t = device.MediaManager.Load(null, null);
				bRet = ExecuteTask(t);
			}

			string[] files = Directory.GetFiles(Path.Combine(device.BaseDevice.DevicePath, "iPod_Control/Music"), "*.*", SearchOption.AllDirectories);

			// Compares against every file under Music regardless of extension. An empty media list
			// skips the comparison and returns the load result.
			if (bRet && device.MediaManager.Medias.Count > 0)
			{
				if (files == null || files.Length == 0 || device.MediaManager.Medias.Count > files.Length)
				{
					return false;
				}
			}

			return bRet;
		}

		/// <summary>
		/// Returns false when neither the CDB file nor the plain DB file exists.
		/// </summary>
		private bool IsCDBFileNoProgram()
		{
			var cachePath = Path.Combine(ZALRELIN.Configuration.BaseConfig.Instance.WorkingDirectory.iOSCachePath,
										 Path.Combine(device.BaseDevice.UDID, "Media"));
			if (!Directory.Exists(cachePath))
				Directory.CreateDirectory(cachePath);

			// Prefers the CDB file (itype 1) and falls back to the plain DB file with itype 0.
			// Both values are passed on to iTunesCDBHelper.CheckCDB.
			int itype = 1;
			string dbpath = Path.Combine(device.BaseDevice.DevicePath, iPodRepairManager.IPOD_CDBPATH);
			if (!File.Exists(dbpath))
			{
				dbpath = Path.Combine(device.BaseDevice.DevicePath, iPodRepairManager.IPOD_DBPATH);
				itype = 0;
			}

			if (File.Exists(dbpath))
			{
				string tmpPath = dbpath + "_tmp";
				File.Copy(dbpath, tmpPath, true);

				bool bret = iTunesCDBHelper.CheckCDB(dbpath, 1, itype);
				return bret;
			}
			
			return false;        
		}
		
		private bool IsSqlDBFileExistCheck()
		{
			bool bRet = true;
			string dbPath = string.Empty;
			// Requires every name in DBNameArray to exist. It stops and logs at the first missing
			// one.
			foreach (string dbName in iPodRepairManager.DBNameArray)
			{
				dbPath = PathUtils.Combine(device.BaseDevice.DevicePath, iPodRepairManager.IPOD_DBDIR, dbName);
				if (!File.Exists(dbPath))
				{
					bRet = false;
					Common.Loger.WriteLine("IsSqlDBFileExistCheck failed: " + dbPath, LogLevel.ERROR);
					break;
				}
			}

			return bRet;
		}

		private bool IsSqlDBOpenCheck()
		{
			bool bRet = true;

			// Copies Library.itdb into a per-UDID cache folder, overwriting any earlier copy, so
			// SQLite opens the copy and not the file on the device.
			var cachePath = Path.Combine(ZALRELIN.Configuration.BaseConfig.Instance.WorkingDirectory.iOSCachePath,
				Path.Combine(device.BaseDevice.UDID, "Media"));

			if (!Directory.Exists(cachePath))
			{
				Directory.CreateDirectory(cachePath);
			}

			string dbPath = Path.Combine(cachePath,"Library.itdb");
			File.Copy(Path.Combine(device.BaseDevice.DevicePath, iPodRepairManager.IPOD_DBDIR + @"/Library.itdb"), dbPath, true);
			using (SqliteHelper dbHelper = new SqliteHelper(dbPath))
			{
				// The database fails the check if the helper has no connection or reports that the
				// database does not exist.
				if (null == dbHelper || null == dbHelper.Connection || !dbHelper.DataBaseExists)
				{
					bRet = false;
				}

				dbHelper.Close();
			}

			return bRet;
		}

		private bool IsCDBFileExistCheck()
		{
			bool bRet = true;
			string cdbPath = Path.Combine(device.BaseDevice.DevicePath, iPodRepairManager.IPOD_CDBPATH);
			string dbPath = Path.Combine(device.BaseDevice.DevicePath, iPodRepairManager.IPOD_DBPATH);
			// Besides testing existence, this deletes the database file that the device class does
			// not use. Nano 5 and later keep the CDB file and lose the DB file; older models do
			// the reverse. Deletion errors are ignored, and only the kept file's existence decides
			// the result.
			if (!bBelowNano5)
			{

				if (File.Exists(dbPath))
				{
					try
					{
						File.Delete(dbPath);
					}
					catch { }
				}

				if (!File.Exists(cdbPath))
				{
					bRet = false;
				}
			}
			else 
			{
				if (File.Exists(cdbPath))
				{
					try
					{
						File.Delete(cdbPath);
					}
					catch
					{ }
				}

				if (!File.Exists(dbPath))
				{
					bRet = false;
				}
			}
			return bRet;
		}

		private bool IsSDFileExistCheck()
		{
			bool bRet = true;
			string sdPath = Path.Combine(device.BaseDevice.DevicePath, iPodRepairManager.IPOD_SDPATH);
			if (!File.Exists(sdPath))
			{
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Parses a _tmp copy written next to the SD file, not the file itself. A missing file or
		/// any exception gives false, and exceptions are logged.
		/// </summary>
		private bool IsSDProgram()
		{
			bool bRet = false;
			string sdPath = Path.Combine(device.BaseDevice.DevicePath, iPodRepairManager.IPOD_SDPATH);
			string tmpPath = Path.Combine(device.BaseDevice.DevicePath, iPodRepairManager.IPOD_SDPATH + "_tmp");
			iTunesSD sdData = null;
			try
			{
				if (File.Exists(sdPath))
				{
					File.Copy(sdPath, tmpPath, true);
					bRet = iTunesSDHelper.ParseSD(tmpPath, out sdData);
					sdData = null;
				}
			}
			catch (Exception ex)
			{
				ZALRELIN.Common.Loger.WriteLine("IsSDProgram failed: " + ex, LogLevel.ERROR);
				bRet = false;
			}

			return bRet;
		}
	}
}
