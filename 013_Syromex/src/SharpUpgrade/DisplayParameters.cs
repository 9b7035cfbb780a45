/*
 * Serializable set of public fields passed to an upgrade display: hwnd, paths for upgrade info,
 * launch and kill targets, language, launch arguments, a forced flag, a download timeout and debug
 * and error-query switches.
 */
using System;
using Newtonsoft.Json;
using System.ServiceProcess;
using Syromex.UpgradeWrap.Helpers;


namespace Syromex.SharpUpgrade {
	[Serializable]
	public class DisplayParameters {
		public int hwnd;
		public string upgradeInfoPath;
		public string language;
		public bool forced;
		public string portPath;
		public string appid;
		public string launchAppPath;
		public string launchArguments;
		public string launchModuleId;
		public string killAppPath;
		public bool bQueryUpgradeError;
		public int downloadTimeOutSec;
		public bool bDebug;
		public string failJmpUrl;
		public string googleTrackingID;
	}
}
