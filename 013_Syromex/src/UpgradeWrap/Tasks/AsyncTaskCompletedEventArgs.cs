/*
 * Dual COM interface with a fixed GUID that describes a finished task: the task, its status, a
 * settable result, error details and user state. Also declares the completion handler delegate,
 * which is hidden from COM.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;


namespace Syromex.UpgradeWrap.Tasks{
	[GuidAttribute("8C976AA4-BCDA-47E0-9795-ADB1CEC4DA90")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface AsyncTaskCompletedEventArgs{

		IAsyncTask Task{ get; }

		TaskCompletedStatus Status{ get; }

		object Result{ get; set; }

		Exception Error{ get; }

		int ErrorCode{ get; }

		string ErrorText{ get; }

		object UserState{ get; }

	}

	[ComVisible(false)]
	public delegate void AsyncTaskCompletedEventHandler(object sender, AsyncTaskCompletedEventArgs e);

}
