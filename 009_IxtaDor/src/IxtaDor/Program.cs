/*
 * Starts and shuts down the desktop application. RunApp runs a fixed sequence: configuration
 * first, because TGConfig.AppConfig is read by most later steps. It then sets up logging, trial
 * registration, customization, language selection, app and language resources and analytics, and
 * finally the main form's message loop. The language lives in the static currentLan field;
 * InitCustomize and updateLanWithSystem set it and InitApp and InitSensors read it, so their order
 * decides which source wins. On exit, Application_ApplicationExit closes devices, clears cache
 * folders and sends exit events, while TimeTextWriterTraceListener timestamps log lines written
 * through Trace.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

using ZALRELIN.Addins;
using ZALRELIN.Common;
using ZALRELIN.Configuration;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.UI.DataCollectUtil;
using ZALRELIN.UI.Main;
using IxtaDor.Util;
using WUL.Control.TextBox;
using WUL.Engine;
using WUL.Localization;
using WUL.Resources;
using WUL.Util;
using WUL.Reg;

using WUL.Configuration;

using Syromex.AppFramework.Foundation;
using Microsoft.Win32;
using WUL.Forms;
using Syromex.CBS;
using Syromex.Common.Register;
using SyroMex.DrFoneBackpMac;
using Syromex.DataCollect;
using Syromex.DraveBex.USBDebugGuide;

namespace IxtaDor
{
	class Program
	{
		//申明全局变量appConfig用于访问config并初始化configuration 
		static TGConfig appConfig;
		//初始化mainForm
		private static MainForm mainForm = null;
		/// <summary>
		/// Starts as ENG; InitCustomize may replace it from the toolkit ini, and
		/// updateLanWithSystem then overrides that with a mapped system language.
		/// </summary>
		private static string currentLan = "ENG";

		// 与WAF交互的标识:当前应用都需要使用这个id
		// id由WAF统一分配
		internal const string APPID = "com.syromex.drfonemac";

		// 在Google Analytics上标识某个App的ID
		private const string googleTrackingID = "UA-XXXXXXXXX-X";

		//神策上传暂时使用UAdeprecated，预留后续使用后台新接口功能
		private const string SensorsTrackingID = "UA-XXXXXXXXX-X";

		public static MainForm MainForm
		{
			get
			{
				return mainForm;
			}
		}


		internal static void RunApp()
		{
			// Must run first: it creates TGConfig.AppConfig, which InitCustomize, InitApp, InitGA
			// and InitSensors read.
			InitConfigFile();						// 初始化读取config文件
			InitLog();								// 初始化log记录
			InitTryUse();							// 初始化试用
			InitDeviceConnectDataCollect();			//useless
			InitCustomize();
			// Runs after InitCustomize, so a mapped system language overrides the ini's
			// DefaultLanguage before InitApp loads the language resources.
			updateLanWithSystem();

			InitApp();								// 初始化app
			InitGA();
			InitSensors();
			StartDataCollection();

            //在线反馈
            DraveBex.OnlineRating.RatingConfig.RatingIniFileKey = "TransferTG";
            // The rating config is given the TransferTG ini key and an operation status before the
            // switch helper is started.
            DraveBex.OnlineRating.RatingConfig.GetInstance().OperationStatus = 0;
            DraveBex.OnlineRating.OnlineRatingSwitchHelper.Instance.Start();
            
			mainForm = new MainForm();

            // USB Debug Guide
            USBDebugResUpdateHelper.Check();

            // Reading Handle makes the window handle exist before Application.Run starts the
            // message loop.
            IntPtr hWnd = mainForm.Handle; // To initialize the MainForm.
			// Blocks until the main form's message loop ends; the lines below run only after that.
			Application.Run(mainForm);

            // Bass audio is released only when something has set Global.IsInitBass.
            if (Global.IsInitBass)
            {
                IxtaDor.ToolBox.RingtoneMaker.WaveformControl.WaveformHelper.DisposeBass();
            }

            Loger.WriteLine("Program.Exit.", LogLevel.Error);

		}

		private static void InitSensors()
		{
			// The analytics data folder is created under the app data path before it is handed to
			// SensorsHelper.
			string currentPath = BaseConfig.MyAppDataPath;
			string sensorsPath = PathUtils.Combine(currentPath, "Sensors", "PhoneManager", "data");
			if (!Directory.Exists(sensorsPath))
				Directory.CreateDirectory(sensorsPath);

			// A PID of 0, whether from an empty or unparsable CustomizeClient.PID or a literal
			// zero, falls back to 3367.
			int pid = 0;
			Int32.TryParse(CustomizeClient.PID, out pid);
			if (pid == 0)
				pid = 3367;

			string uploadUrl;

			//根据App.Config中的sensorsdebug决定上传正式Url给测试库还是正式库
			if (TGConfig.AppConfig.System.SensorDebug)
			{
				uploadUrl = "https://analytics.example:8106/sa?project=Drfone_Mac_test";
			}
			else
			{
				uploadUrl = "https://analytics.example:8106/sa?project=YOUR_PROJECT_ID";
			}

			// Starts as the current time and is then replaced by the UTC creation time of the
			// executable's folder, which is passed to the analytics init.
			DateTime dirInfoTime = DateTime.Now;
			DirectoryInfo dirinfo = new DirectoryInfo(Path.GetDirectoryName(Application.ExecutablePath));
			if (dirinfo != null)
				dirInfoTime = dirinfo.CreationTimeUtc;

			string sourceCat = "Download_Module";

			// Any command-line argument equal to the preload marker, compared without regard to
			// case, switches the source category from Download_Module to Preload_Module.
			foreach (string arg in System.Environment.GetCommandLineArgs())
				if (arg.Equals("com.syromex.drfonewin.transfer", StringComparison.InvariantCultureIgnoreCase))
					sourceCat = "Preload_Module";

			string clientId = "";

			clientId = DrFoneConKit.getClientID();
			SensorsHelper.InitSensors("dr.fone phone manager", sensorsPath, clientId, sourceCat, uploadUrl,
				SensorsTrackingID, "", pid.ToString(), Application.ProductVersion.ToString(),
				"Syromex",  currentLan, false,
				dirInfoTime, TGConfig.AppConfig.System.IsFirstStart, string.Empty);

			// Recorded right after initialization; ExitAppDataCollect records the matching
			// APP_Exit event.
			SensorsHelper.TrackerEvent("APP_Start", "Source_Func", "PhoneManager");
		}

		private static void InitGA()
		{
			try
			{
				//这一行初始化至关重要，虽然代码在下面，但位置必须保持一致
				//不然会看到更新DrFone版本后生成一个新的文件夹，而原来的文件夹不会被更新
				string cachePath = Path.Combine(TGConfig.AppConfig.WorkingDirectory.applicationSupportDir(), "dr.fone/Transfer/WSData");
				if (!Directory.Exists(cachePath))
				{
					Directory.CreateDirectory(cachePath);
				}

				//PC端使用接口获得的正式发布版本号，不能用程序集的，后面如果要发布改程序集的话就可以不用加validDate
				var j = DrFoneConKit.getAppVersion();
				int sensorPid = 3361;

                Int32.TryParse(DrFoneConKit.getAppPid(), out sensorPid);

				GATracker.Init(googleTrackingID, sensorPid.ToString(), "transfer", Application.ProductVersion);
			}
			catch (Exception ex)
			{
				// Any failure here, including creating the cache folder, is only traced and
				// start-up continues without this tracker.
				System.Diagnostics.Trace.WriteLine(ex.Message);

			}
		}

		private static void updateLanWithSystem()
		{
			// Maps system language codes to product codes, for example zh-Hans to CHS; lookup is
			// case-sensitive, so FR would not match fr.
			Dictionary<string, string> systemLangugae2ProductLanguage = new Dictionary<string, string>()
			{
				{"en","ENG" }, {"fr","FRA" }, {"de","DEU" },
				{"it","ITA" }, {"nl","NLD" }, {"pt","PTG" },
				{"ar","ARA"}, { "es","ESP"},
				{ "zh-Hans","CHS"},{ "zh-Hant","CHT"},{ "ja","JPN"},
				{ "ko","KOR"}
			};

			string systemLanguage = DrFoneConKit.getSystemLan();
			// Null, empty or unmapped codes such as ru leave currentLan as it was.
			if (!string.IsNullOrEmpty(systemLanguage))
			{
				if (systemLangugae2ProductLanguage.ContainsKey(systemLanguage))
				{
					currentLan = systemLangugae2ProductLanguage[systemLanguage];
				}
			}

		}

		private static void ExitAppDataCollect()
		{
			// Pending analytics events are flushed before the exit calls, which are wrapped on
			// their own so that a failure there is only logged.
			SensorsHelper.TrackerEvent("APP_Exit", "Source_Func", "PhoneManager");
			SensorsHelper.FlushSensorn();
			Loger.WriteLine("Program.ExitAppDataCollect", LogLevel.Debug);
			// To collect info about application exit.
			try
			{
				WAF.OnExit();
				GACollectHelper.CollectData("StartTG", "Exit", "");

			}
			catch (Exception ex)
			{
				Loger.WriteLine("program WAF.OnExit Except:", ex);
			}

		}

		private static void StartDataCollection()
		{
			try
			{
				string Ver = new Version(Application.ProductVersion).ToString(3);

				PCInfo pcInfo = new PCInfo("Start");
				SimpleDataCollectHelper.CollectExpData("Start", new KeyValuePair<string, string>[]
				{
					SimpleDataCollectHelper.GetKeyValuePair("PCSystem", pcInfo.SysOS),
					SimpleDataCollectHelper.GetKeyValuePair("PCLanguage",pcInfo.SysLanguage),
					SimpleDataCollectHelper.GetKeyValuePair("PCCountry",pcInfo.SysCountry),
					SimpleDataCollectHelper.GetKeyValuePair("ScreenResolution",pcInfo.SysScreenSize),
					SimpleDataCollectHelper.GetKeyValuePair("PCDPI", Global.SystemDPI),
					SimpleDataCollectHelper.GetKeyValuePair("HasiTunes", (Global.CheckitunesInstall()? "1" : "0")),
					SimpleDataCollectHelper.GetKeyValuePair("iTunesVersion", Global.ItunesVersion())
				});

				// The same PC details are sent a second time through GACollectHelper, as a Start
				// record and a PC record, followed by a StartTG event.
				Dictionary<string, string> sdic = new Dictionary<string, string>();
				sdic.Add("Start", null);
				GACollectHelper.CollectDataByThread("Start", sdic);

				Dictionary<string, string> pcdic = new Dictionary<string, string>();
				pcdic.Add("SysScreenSize", pcInfo.SysScreenSize);
				pcdic.Add("SysCountry", pcInfo.SysCountry);
				pcdic.Add("SysOS", pcInfo.SysOS);
				pcdic.Add("SysLanguage", pcInfo.SysLanguage);
				pcdic.Add("IfinstalliTunes", (Global.CheckitunesInstall() ? "1" : "0"));
				pcdic.Add("iTunesVersion", Global.ItunesVersion());
				pcdic.Add("PCDPI", Global.SystemDPI);
				GACollectHelper.CollectDataByThread("PC", pcdic);
				GACollectHelper.CollectData("StartTG", "Start", "");
			}
			catch (Exception ex)
			{

				System.Diagnostics.Trace.WriteLine(string.Format("App start data collection ex:{0}", ex));
			}
		}

        private static void InitDeviceConnectDataCollect()
{
}

		private static void StartWAF()
		{
			// Runs InitAppAndWAF through an AsyncTask and reports the outcome to
			// WAFInitCompletedHandler.
			AsyncTask task = new AsyncTask(InitAppAndWAF, null, WAFInitCompletedHandler, null);
			task.Start();
		}

		public static void WAFInitCompletedHandler(object sender, SyncCompletedEventArgs e)
		{
			// On any result other than success, both helper processes are killed.
			if (e.Result != SyncResult.Success)
			{
				Loger.WriteLine("WAFInitCompletedHandler except", LogLevel.Debug);

				Global.KillProcess("WsAppClient");
				Global.KillProcess("WsAppService");
			}
		}

		static bool InitAppAndWAF(AsyncTask sender, object userState)
		{
			try
			{
				Loger.WriteLine("Program InitAppAndWAF begin", LogLevel.Debug);
				bool result = false;
				// Makes at most three attempts; both helper processes are killed after each failed
				// start, so fail, fail, succeed means two rounds of kills.
				for (int i = 0; i < 3 && result == false; i++)
				{
					Loger.WriteLine("WAF.OnStart", LogLevel.Debug);
					result = WAF.OnStart(APPID, ML.ActiveLanguageId);
					Loger.WriteLine("WAF.OnStart finished", LogLevel.Debug);
					if (result == false)
					{
						Global.KillProcess("WsAppClient");
						Global.KillProcess("WsAppService");
					}

				}
				if (result == true)
				{
					Loger.WriteLine("Check WAF.HasLogon", LogLevel.Debug);
					if (WSProductReg.Registered)
					{
						bool hasLogon = WAF.HasLogon;
					}
					WAF.Color = Color.FromArgb(0x04, 0x9f, 0xf5);
				}
				Loger.WriteLine("Program InitAppAndWAF end", LogLevel.Debug);
			}
			catch (Exception ex)
			{
				Loger.WriteLine("Program InitAppAndWAF except", ex);
				return false;
			}
			// Returns true even when all three attempts fail; it returns false only when an
			// exception reaches the catch.
			return true;
		}

		public static void InitRegisterModule()
		{
			Loger.WriteLine("Program.InitRegisterModule", LogLevel.Debug);
			try
			{
				// Registration is initialized from the parameters and trial days held in TGConfig.
				WSProductReg.Init(TGConfig.keyn, TGConfig.keyd, TGConfig.defaultGuid, TGConfig.tryDays);

				ZALRELIN.UI.Main.RegisterHelper.CheckRegisterMail();
			}
			catch (UnauthorizedAccessException ex)
			{
				Loger.WriteLine("Init Register Error:" + ex.ToString(), LogLevel.Debug);
				// Access errors are logged and rethrown to the caller.
				throw ex;
			}
			catch (Exception ex)
			{
				Loger.WriteLine("Init Register Error:" + ex.ToString(), LogLevel.Debug);
				// Any other error switches to the compatible registration store and initializes
				// once more; a second failure propagates.
				WSProductReg.CompatibleRegStore = true;
				WSProductReg.Init(TGConfig.keyn, TGConfig.keyd, TGConfig.defaultGuid, TGConfig.tryDays);
			}
		}

		static void InitCustomize()
		{
			// When the toolkit ini exists, currentLan is read from System/DefaultLanguage, with
			// ENG passed as the default value.
			string iniFile = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.CompanyName + "/Dr.Fone/DrFoneToolKit.ini");
			if (File.Exists(iniFile))
			{
				WUL.Configuration.IniConfig iniConfig = new WUL.Configuration.IniConfig(iniFile);
				currentLan = iniConfig.ReadValue("System", "DefaultLanguage", "ENG");
			}

			string customizationPath = "Customization.xml";
			//load save to mydata
			string customizedFilePath = Path.Combine(TGConfig.MyAppDataPath, customizationPath);
			string defFilePath = Path.Combine(TGConfig.AppConfig.WorkingDirectory.ResourcesPath, customizationPath);

			if (File.Exists(defFilePath))//只要有Customization.xml，优先使用之（Extras文件夹内）
			{
				// The user copy is overwritten on every start, so changes to the copy in app data
				// do not last while the resource file exists.
				File.Copy(defFilePath, customizedFilePath, true);
			}

			// CustomizeClient is pointed at the app-data copy, which is absent if no resource file
			// was ever copied.
			CustomizeClient.Init(customizedFilePath, currentLan);
			OrderPageHelper.CheckOrderPageFile();
		}

		static void InitApp()
		{
			// Runs outside the try below, so file errors while copying the driver propagate out of
			// InitApp and RunApp.
			prepareApp();

			try
			{
				// Init log file.
				Loger.WriteLine("Program.InitApp", LogLevel.Debug);

				ConnectionFilter.PlatformFilter = (MobilePlatformID)131;// Transfer tracks Apple devices

				SkinForm.DefaultTextRenderingHint = TextRenderingHint.ClearTypeGridFit;

				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);

				// The cleanup handler is hooked here, before the main form exists.
				Application.ApplicationExit += Application_ApplicationExit;

				MGMenuColorTable mgmenuColortable = new MGMenuColorTable();
				// Stores the language chosen by InitCustomize and updateLanWithSystem in the
				// config before the resources for it are loaded.
				appConfig.System.DefaultLanguage = currentLan;
				// Language files are loaded with TGConfig.encryptKey, and then the resource for
				// currentLan is activated.
				ML.LoadDefaultLanguages("*.dat", TGConfig.encryptKey);
				ML.LoadLangResById(currentLan);
				SkinEngine.ChangeSkin("Default");
			}
			catch (Exception ex)
			{
				// Failures are only traced, so start-up continues with whichever steps completed.
				Trace.WriteLine("InitApp Exception:" + ex.ToString());
			}

		}

		static void prepareApp()
		{
			// Copies the bundled MGDaemon.apk into the app-data Drivers folder, overwriting an
			// earlier copy; nothing happens when the resource is missing.
			string file = Path.Combine(TGConfig.AppConfig.WorkingDirectory.ResourcesPath, "Driver/MGDaemon.apk");
			if (File.Exists(file))
			{
				string destDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Syromex/dr.fone/Drivers/");
				if (Directory.Exists(destDir) == false)
				{
					Directory.CreateDirectory(destDir);
				}
				File.Copy(file, Path.Combine(destDir, "MGDaemon.apk"), true);
			}
		}

		static void InitBugSplat()
		{
			try
			{
				// On macOS the crash reporter gets the app version, or the assembly version when
				// none is returned, plus two log files when they exist.
				if (OSUtils.IsMacOSX)
				{
					String appName = "Syromex_DrFoneForMac_Transfer";
					String appVersion = DrFoneConKit.getAppVersion();
					String appBundleHoender = "DrFoneTransfer";
					if (appVersion == null) appVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
					DrFoneBugSplat.InitBugSplat(appName, appBundleHoender, appVersion);

					string app_data_log = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dfdrawsprite.log");
					if (File.Exists(app_data_log))
						DrFoneBugSplat.addAdditionalFile(app_data_log);

					var logPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Syromex/dr.fone"), "log");
					string app_log = string.Format("{0}/{1}.log", logPath, Path.GetFileNameWithoutExtension(Application.ExecutablePath));
					if (File.Exists(app_log))
						DrFoneBugSplat.addAdditionalFile(app_log);
				}
				else
				{
					// On other systems CrashReporter is given log and dump paths under
					// MyAppDataPath and a sender executable from the install folder.
					string loggingFile = Path.Combine(TGConfig.MyAppDataPath, "Log\\\\" + Application.ProductName + ".log");
					string dumpFile = Path.Combine(TGConfig.MyAppDataPath, "Log\\\\" + Application.ProductName + ".dmp");
					string appname = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
					string appversion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
					string sendCrashReportPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Library\\CrashService\\BsSndRpt.exe");
					CrashReporter.Init("Syromex_DrFoneForWin", appname, appversion, sendCrashReportPath);
					CrashReporter.AdditionalFiles.Add(loggingFile);
					CrashReporter.AdditionalFiles.Add(dumpFile);

					// In quiet mode.
					CrashReporter.QuietMode = true; // By default, not in quiet mode.

					// Legacy mode need external app process to deliver dump file.
					CrashReporter.LegacyMode = true;
				}
			}
			catch (Exception ex)
			{
				// Setup errors are only logged.
				Loger.Write(ex);
			}
		}

		public static void OnBugSplatEvent(Exception e)
		{
		}

		static void Application_ApplicationExit(object sender, EventArgs e)
		{
			try
			{
				// Devices are closed before the cache folders are deleted; if any step throws, the
				// remaining deletions and the exit data collection are skipped and only the
				// message is traced.
				DeviceManager.CloseAllDevice(false);

				if (Directory.Exists(TGConfig.AppConfig.Converter.OutputDir))
				{
					Directory.Delete(TGConfig.AppConfig.Converter.OutputDir, true);
				}
				if (Directory.Exists(TGConfig.AppConfig.WorkingDirectory.MovieCachePath))
				{
					Directory.Delete(TGConfig.AppConfig.WorkingDirectory.MovieCachePath, true);
				}
				if (Directory.Exists(TGConfig.AppConfig.WorkingDirectory.MusicCachePath))
				{
					Directory.Delete(TGConfig.AppConfig.WorkingDirectory.MusicCachePath, true);
				}
				if (Directory.Exists(TGConfig.AppConfig.WorkingDirectory.ImageCachePath))
				{
					Directory.Delete(TGConfig.AppConfig.WorkingDirectory.ImageCachePath, true);
				}

				if (Directory.Exists(TGConfig.AppConfig.WorkingDirectory.FileOpenTempPath))
				{
					Directory.Delete(TGConfig.AppConfig.WorkingDirectory.FileOpenTempPath, true);
				}
				if (Directory.Exists(TGConfig.AppConfig.WorkingDirectory.iOSCachePath))
				{
					Directory.Delete(TGConfig.AppConfig.WorkingDirectory.iOSCachePath, true);
				}
				if (Directory.Exists(TGConfig.AppConfig.WorkingDirectory.LastIOSBackupCacheFolder))
				{
					Directory.Delete(TGConfig.AppConfig.WorkingDirectory.LastIOSBackupCacheFolder, true);
				}

				string folder = Path.Combine(TGConfig.MyAppDataPath, "Ringtone Maker");
				if (Directory.Exists(folder))
				{
					Directory.Delete(folder, true);
				}
				ExitAppDataCollect();

			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
			}

		}

		/// <summary>
		/// 初始化试用模式
		/// </summary>
		static private void InitTryUse()
		{
			ZALRELIN.UI.Main.RegisterHelper.Init();
		}

		/// <summary>
		/// 初始化配置文件
		/// </summary>
		static private void InitConfigFile()
		{
			//读取
			string appdebugpath = BaseConfig.AppPath;
			string currentPath = TGConfig.MyAppDataPath;
			// The resources path is set to the Resources folder beside the running assembly.
			ZALRELIN.Configuration.BaseConfig.AppResourcesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
			
			if(Directory.Exists(currentPath) == false)
			{
				Directory.CreateDirectory(currentPath);
			}
			// The ini is named after the executable, so App.exe gives App.ini, and it is kept in
			// MyAppDataPath.
			string currentIni_name = Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".ini";
			string currentIni = Path.Combine(currentPath, currentIni_name);
			//初次copy 读取配置文件App.config 进入myapp程序目录中

			if (!File.Exists(currentIni))
			{
				// On first run only, the ini shipped beside the app is copied without overwrite
				// and its attributes are reset to Normal, which clears read-only.
				string configFile = Path.Combine(appdebugpath, currentIni_name);
				if (File.Exists(configFile))
				{
					File.Copy(configFile, currentIni, false);
					File.SetAttributes(currentIni, FileAttributes.Normal);
				}
			}

			try
			{
				ZALRELIN.Configuration.IniConfig inifileconfig = new ZALRELIN.Configuration.IniConfig(currentIni);
				// The MGC section is removed on every start; errors while editing the ini are only
				// traced.
				inifileconfig.DeleteSection("MGC");
				inifileconfig.Dispose();
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
			}

			String rootPath = Path.GetFullPath(Path.Combine(appdebugpath, "root"));
			
			// TGConfig.AppConfig has to be set here, before any later init step reads it.
			appConfig = new TGConfig(currentIni);
			TGConfig.AppConfig = appConfig;//全局静态变量，可以由此访问config

		}

		static private void InitLog()
		{
			string logPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Syromex/dr.fone"), "log");
			if (!Directory.Exists(logPath))
			{
				Directory.CreateDirectory(logPath);
			}
			string logFile = Path.Combine(logPath, Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".log");
			// A log larger than 3 * 1024 * 1024 = 3,145,728 bytes is deleted so a fresh file
			// starts.
			DeleteLogFile(logFile, 3 * 1024 * 1024);
			// Checked after the size cleanup, so a log just deleted for size counts as new and
			// gets the OS version header.
			bool isNewLogFile = !File.Exists(logFile);
			TextWriterTraceListener listener = new TimeTextWriterTraceListener(logFile);
			listener.TraceOutputOptions |= TraceOptions.DateTime;
			// AutoFlush writes each trace line to disk at once.
			Trace.AutoFlush = true;
			Trace.Listeners.Add(listener);
			if (isNewLogFile)
			{
				Trace.WriteLine(string.Format("OS Version: {0}", Global.macOSVersion));
			}
			// The separator contains a run of eight '=' characters, so the listener writes it
			// without a timestamp.
			Trace.WriteLine("\r\n=======================================");
			Trace.WriteLine(string.Format("Program.Start Product={0}, Version={1}", Application.ProductName, Application.ProductVersion));
			Trace.WriteLine("Program.InitLog...");
		}
		/// <summary>
		/// 获得WAF中的clientsign
		/// </summary>
		/// <returns></returns>
		public static string GetWAFClentSign()
		{
			try
			{
				// If the key or the value is missing, the resulting exception is logged and null
				// is returned.
				RegistryKey rk = Registry.LocalMachine;
				RegistryKey rkkey = rk.OpenSubKey(@"SOFTWARE\Syromex\WAF");
				return rkkey.GetValue("ClientSign").ToString();
			}
			catch (Exception e)
			{
				Loger.Write(e);
				return null;
			}
		}

		private static void DeleteLogFile(string fileName, long fileSize)
		{
			// A missing file, and any error while reading or deleting, is ignored.
			if (!File.Exists(fileName))
			{
				return;
			}
			try
			{
				FileInfo info = new FileInfo(fileName);
				if (info.Length > fileSize)
				{
					File.Delete(fileName);
				}
			}
			catch
			{
			}
		}

		public static long GetTimesStamp()
		{


			// Seconds since the Unix epoch; Convert.ToInt64 rounds to the nearest whole number
			// with halves going to even, so 100.5 gives 100 and 101.5 gives 102.
			TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
			return Convert.ToInt64(ts.TotalSeconds);
		}
	}

	/// <summary>
	/// Trace listener that puts the local time in front of each line when DateTime output is
	/// enabled.
	/// </summary>
	internal class TimeTextWriterTraceListener : TextWriterTraceListener
	{
		public TimeTextWriterTraceListener(string fileName) : base(fileName)
		{

		}

		public override void WriteLine(string message)
		{
			// Null or empty messages are dropped entirely, so not even a newline is written.
			if (string.IsNullOrEmpty(message))
				return;
			// A timestamp is added only when the DateTime option is set and the line has no run of
			// eight '=', which keeps InitLog's separator bare.
			if ((TraceOutputOptions & TraceOptions.DateTime) == TraceOptions.DateTime && message.IndexOf("========") == -1)
			{
				Write(DateTime.Now.ToString());
				Write(" ");
			}
			base.WriteLine(message);
		}
	}
}
