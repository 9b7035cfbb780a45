/*
 * Entry point: it first makes a native helper library available, then enters a named app mutex,
 * registers the addin client, runs the application and leaves the mutex.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Addins;
using ZALRELIN.Common;
using ObjCRuntime;

namespace IxtaDor
{
	class TransferMain : AddinProgram
	{
		[STAThread]
		static void Main()
		{
			//先检查mono库，然后才可以访问Application.ExecutablePath
			//切记不能有先访问Application.ExecutablePath，再检查mono库，会导致访问Application.ExecutablePath时程序自动crash
			loadLibMonoPosixHelper();

			if (AppMutex.Enter("Syromex_DrFone_Transfer"))
				return;

			AddinClient.InitClient(new TransferMain());
			Program.RunApp();

			AppMutex.Exit();
		}


		private static void loadLibMonoPosixHelper()
		{
			string appExePath = Path.GetDirectoryName(Application.ExecutablePath);
			string from = Path.Combine(appExePath, "libMonoPosixHelper.png");
			string to = Path.Combine(appExePath, "libMonoPosixHelper.dylib");
			// The .png copy becomes the .dylib only if the .dylib is absent, and the .dylib is
			// then loaded with dlopen.
			if (File.Exists(from))
			{
				if (!File.Exists(to))
				{
					File.Copy(from, to, true);
				}
			}

			if (File.Exists(to))
			{
				Dlfcn.dlopen(to, 0x00000);
			}
		}

	}
}
