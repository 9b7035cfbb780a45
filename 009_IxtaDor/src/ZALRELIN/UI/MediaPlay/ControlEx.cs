/*
 * Adds to a Windows Forms Control the ability to adopt or release a native window handle, by
 * calling the non-public WindowAssignHandle and WindowReleaseHandle methods of Control through
 * reflection.
 */
namespace ZALRELIN.UI.MediaPlay
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Reflection;

	[ToolboxItem(false)]
	[DesignerCategory("Code")]
	public class ControlEx : Control
	{
		public ControlEx()
		{
		}

		#region Utility Methods

		/// <summary>
		/// Looks up the non-public instance method by name on every call and invokes it with the
		/// handle and unique-id flag; throws when the method is not found.
		/// </summary>
		protected void WindowAssignHandle(System.IntPtr hwnd, bool assignUniqueID)
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			MethodInfo pMethod = typeof(System.Windows.Forms.Control).GetMethod("WindowAssignHandle", flags);

			if (pMethod != null)
			{
				pMethod.Invoke(this, new object[] { hwnd, assignUniqueID });
			}
			else
				throw new Exception("The WindowAssignHandle method not Found.");
		}
		#endregion

		#region Utility Methods

		/// <summary>
		/// Same reflective lookup with no arguments; throws when the method is not found.
		/// </summary>
		protected void WindowReleaseHandle()
		{
			BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			MethodInfo pMethod = typeof(System.Windows.Forms.Control).GetMethod("WindowReleaseHandle", flags);

			if (pMethod != null)
			{
				pMethod.Invoke(this, new object[] { });
			}
			else
				throw new Exception("The WindowReleaseHandle method not Found.");
		}
		#endregion
	}
}
