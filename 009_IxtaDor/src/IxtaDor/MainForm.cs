/*
 * Hosts the phone-manager window: it keeps one shared current device, one page per device inside
 * mainPages, and the top navigation bar and device header that reflect that device. USB arrival
 * and removal reach the form through its window handle and the DeviceManager events. Those events
 * are subscribed only after the user picks Android or iPhone on the start panel. From there
 * SwitchToDevice and SetCurrentDevice choose or create the page and start connecting, and the
 * connection events update the header and the feature buttons. Account and license changes start a
 * background authorization check that updates the login button and analytics user values. Keeping
 * the machine awake uses an IOKit power assertion that is taken when the form is shown and
 * released when it closes.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using IxtaDor.Controls;
using IxtaDor.DeviceInfo;
using IxtaDor.DeviceRes;
using IxtaDor.DeviceRes.Music;
using IxtaDor.DeviceRes.Video;
using IxtaDor.Util;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;
using ZALRELIN.UI.Main;
using Syromex.AppFramework.Foundation;
using Syromex.AppFramework.Services;
using Syromex.CBS;
using SyroMex.DrFoneBackpMac;
using WUL.Ctrls;
using WUL.Forms;
using WUL.Localization;
using WUL.Reg;

namespace IxtaDor
{
	/// <summary>
	/// Window with its own skinned chrome: title bar hit-testing is handled by hand, device pages
	/// are kept per device, and navigation goes through a single shared click handler.
	/// </summary>
	public class MainForm : GHostForm
	{
		/// <summary>
		/// Static, so CurrentDevice, CurrentIsIOS and the authorization check all see one value,
		/// however many forms exist.
		/// </summary>
		private static IMobileDevice currentDevice;
		private bool mouseClosingMainMenu;
		public bool isShowResources;
		/// <summary>
		/// Started when the form is first shown.
		/// </summary>
		private System.Diagnostics.Stopwatch stopWatch;
		/// <summary>
		/// Created in the constructor before InitializeComponent; ShowDeviceChagePanel uses it to
		/// hide the device chooser 5000 ms after it opens.
		/// </summary>
		private System.Windows.Forms.Timer runTimer;
		private IContainer components;
		private GPanel pnlGuide;
		private GPageControl mainPages;
		private GButton btnSettings;
		private GButton btnUserLogin;
		private GPanel pnlDeviceInfo;
		private GImage imgSplite;
		private GButton btnDevice;
		private GPanel pnlDeviceName;
		private GPanel gPanel1;
		private GImage imgDeviceIcn;
		private GLabel lbDeviceName;
		private GButton btnChangeDevice;
		private DeviceTootips dtDevices;
		private GButton btnBuyNow;
		private GLabel labDebiceModal;
		private GButton btnFeedback;
		private GButton btnSuportCenter;
		private GImage imgLogo;
		private GLabel lblIConTitle;
		private GButton btnCollaborat;
		private GButton btnPhoto;
		private GButton btnMusic;
		private GButton btnVideo;
		private GButton btnInfo;
		private GButton btnApps;
		private GButton btnFileSystem;
		private GPanel pnlStart;
		private GImage imgStartImage;
		private GLabel labStartTitle;
		private GLabel labSelectInfo;
		private GPanel pnlStartiPhone;
		private GPanel pnlStartAndroid;
		private GLabel labiPhone;
		private GLabel labAndroid;
		private GLabel labAndroidInfo;
		private GLabel labiPhoneInfo;
		private MenuStrip menuStripMain;
		private ToolStripMenuItem mainToolStripMenuItem;
		private ToolStripMenuItem mainPurchase;
		private ToolStripMenuItem mainRegister;
		private ToolStripSeparator mainStripSeparator1;
		private ToolStripMenuItem mainHide;
		private ToolStripSeparator mainStripSeparator2;
		private ToolStripMenuItem mainQuit;
		private ToolStripMenuItem windowToolStripMenuItem;
		private ToolStripMenuItem windowMinimize;
		private ToolStripSeparator windowStripSeparator1;
		private ToolStripMenuItem windowProgram;
		private ToolStripMenuItem helpToolStripMenuItem;
		private ToolStripMenuItem helpSupportCenter;

		/// <summary>
		/// The setter stores the device and then reloads through the form held by Program.MainForm.
		/// It does not rewire connection events or update the header the way SetCurrentDevice does.
		/// </summary>
		public static IMobileDevice CurrentDevice
		{
			get
			{
				return MainForm.currentDevice;
			}
			set
			{
				MainForm.currentDevice = value;
				Program.MainForm.LoadData();
			}
		}

		/// <summary>
		/// True for any platform other than Android, but only when both the device and its
		/// DeviceInfo are present; with no device it is false.
		/// </summary>
		public static bool CurrentIsIOS
		{
			get
			{
				return MainForm.currentDevice != null && MainForm.currentDevice.DeviceInfo != null && MainForm.currentDevice.DeviceInfo.OSPlatform != MobilePlatformID.Android;
			}
		}

		/// <summary>
		/// InitNavigateButtons runs last because btnDevice_Click reads each button's Tag as a
		/// PageType, so the tags must be in place before any click.
		/// </summary>
		public MainForm()
		{
			this.runTimer = new System.Windows.Forms.Timer();
			this.InitializeComponent();
			if (OSUtils.IsMacOSX)
			{
				base.HideTitleBar = true;
				base.HideTitleText = true;
			}
			// Clamps the designer size to the primary screen's working area. For example, a
			// 1024-pixel-wide working area limits the width to 1024 even though the layout was
			// drawn at 1130.
			Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
			base.Size = new Size(Math.Min(workingArea.Width, base.Width), Math.Min(workingArea.Height, base.Height));
			this.InitNavigateButtons();
		}

		/// <summary>
		/// USB notifications need a real window handle, so registration has to follow
		/// base.CreateHandle.
		/// </summary>
		protected override void CreateHandle()
		{
			base.CreateHandle();
			DeviceManager.RegisterUSBDevicesNotify(new HandleRef(this, base.Handle));
		}

		/// <summary>
		/// The base handler runs first, so m.Result already holds the default hit-test answer that
		/// WMNCHitTest then adjusts. Messages that arrive while the form is disposing are ignored.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			bool flag = !base.IsDisposed && !base.Disposing;
			if (flag)
			{
				switch (m.Msg)
				{
				// 132 is the non-client hit-test message.
				case 132:
					this.WMNCHitTest(ref m);
					break;
				// 537 is the device-change broadcast; its raw parameters are handed to
				// DeviceManager.
				case 537:
					DeviceManager.WmDeviceChange(m.Msg, m.WParam, m.LParam);
					break;
				}
			}
		}

		/// <summary>
		/// Only rewrites results of 1 (client) or 2 (caption). Over a pressable control it returns
		/// client so the control gets the click. Otherwise the top 25 pixels are treated as caption
		/// so the window can be dragged. For example, a point at (500, 10) over a non-pressable
		/// area gives caption, and (500, 40) gives client.
		/// </summary>
		private void WMNCHitTest(ref Message m)
		{
			bool flag = !base.DesignMode && ((int)m.Result == 1 || (int)m.Result == 2);
			if (flag)
			{
				// LParam carries screen coordinates, so they are converted to client coordinates
				// before looking up the control.
				Point point = new Point((int)m.LParam);
				point = base.PointToClient(point);
				GControl controlAtPoint = base.GetControlAtPoint(point);
				bool flag2 = controlAtPoint != null && controlAtPoint.Pressable;
				if (flag2)
				{
					m.Result = new IntPtr(1);
				}
				else
				{
					bool flag3 = point.X > 0;
					if (flag3)
					{
						bool flag4 = point.X < base.ClientSize.Width && point.Y < 25;
						if (flag4)
						{
							m.Result = new IntPtr(2);
							return;
						}
					}
					m.Result = new IntPtr(1);
				}
			}
		}

		/// <summary>
		/// If the active page belongs to another device, the current device is assigned to it; if
		/// it already holds that device, the page is only asked to reload.
		/// </summary>
		private void LoadData()
		{
			bool flag = this.mainPages.ActivePage is IMainPage;
			if (flag)
			{
				IMainPage mainPage = (IMainPage)this.mainPages.ActivePage;
				bool flag2 = mainPage.Device != MainForm.currentDevice;
				if (flag2)
				{
					mainPage.Device = MainForm.currentDevice;
				}
				else
				{
					mainPage.LoadData();
				}
			}
		}

		/// <summary>
		/// Forwards the refresh only to pages bound to the given device, so pages for other devices
		/// keep their data.
		/// </summary>
		public void RefreshData(IMobileDevice device, PageType pageType)
		{
			foreach (IMainPage mainPage in this.mainPages.Pages)
			{
				bool flag = mainPage.Device == device;
				if (flag)
				{
					mainPage.RefreshData(pageType);
				}
			}
		}

		/// <summary>
		/// Says whether an inserted device may replace the current one. With no current device the
		/// answer is yes. It is no while the current device is online, is the same device, is
		/// connecting, or while a device page reports a connection in progress. For example, a
		/// second phone plugged in while the first is online does not take over the view.
		/// </summary>
		private bool CanChangeCurrentDevice(IMobileDevice device)
		{
			bool result;
			bool flag = MainForm.currentDevice == null;
			if (flag)
			{
				result = true;
			}
			else
			{
				bool flag2 = MainForm.currentDevice.Connection.IsOnline || MainForm.currentDevice == device || MainForm.currentDevice.Connection.Status == DeviceConnectionStatus.Connecting || DeviceMainPage.IsConnecting;
				if (flag2)
				{
					result = false;
				}
				else
				{
					result = true;
				}
			}
			return result;
		}

		private void SetCurrentDevice(IMobileDevice device)
		{
			// Event wiring is touched only when the device really changes.
			bool flag = MainForm.currentDevice != device;
			if (flag)
			{
				MainForm.currentDevice = device;
				bool flag2 = MainForm.currentDevice != null;
				if (flag2)
				{
					// Removing the handlers before adding them keeps each handler attached once,
					// even if this device was current before.
					MainForm.currentDevice.Connection.BeginConnected -= new DeviceConnectingEventHandler(this.Connection_BeginConnected);
					MainForm.currentDevice.Connection.EndConnected -= new DeviceConnectingEventHandler(this.Connection_EndConnected);
					MainForm.currentDevice.Connection.BeginConnected += new DeviceConnectingEventHandler(this.Connection_BeginConnected);
					MainForm.currentDevice.Connection.EndConnected += new DeviceConnectingEventHandler(this.Connection_EndConnected);
				}
				// With no device, the four capability-gated buttons are shown again;
				// Connection_EndConnected hides them per device.
				bool flag3 = MainForm.currentDevice == null;
				if (flag3)
				{
					this.btnApps.Visible = true;
					this.btnPhoto.Visible = true;
					this.btnMusic.Visible = true;
					this.btnVideo.Visible = true;
				}
			}
			bool flag4 = MainForm.currentDevice != null;
			if (flag4)
			{
				this.lbDeviceName.Text = MainForm.currentDevice.Connection.DeviceInfo.DisplayName;
				this.imgDeviceIcn.Visible = true;
				this.labDebiceModal.Visible = true;
				// Failed and Error share one message; any other status that is not Online is shown
				// as connecting.
				switch (MainForm.currentDevice.Connection.Status)
				{
				case DeviceConnectionStatus.Failed:
				case DeviceConnectionStatus.Error:
					this.labDebiceModal.Text = ML.GetText("INF_ConnectFailed", "Connected fail");
					break;
				case DeviceConnectionStatus.Online:
					this.labDebiceModal.Text = ML.GetText("INF_Connected", "Connected");
					break;
				default:
					this.labDebiceModal.Text = ML.GetText("INF_PhoneTransfer_Connecting_Hint", "Connecting");
					break;
				}
			}
			else
			{
				this.imgDeviceIcn.Visible = false;
				this.lbDeviceName.Text = ML.GetText("INF_DeviceNotDetected", "Device not detected!");
				this.btnChangeDevice.Visible = false;
				this.imgDeviceIcn.Visible =false;
				this.labDebiceModal.Visible = false;
			}
			bool flag5 = device == null;
			if (flag5)
			{
				this.imgDeviceIcn.Visible = false;
				this.lbDeviceName.Text = ML.GetText("INF_DeviceNotDetected", "Device not detected!");
				this.btnChangeDevice.Visible = false;
				this.imgDeviceIcn.Visible =false;
				this.labDebiceModal.Visible = false;
			}
			else
			{
				bool flag6 = MainForm.currentDevice.Connection.DeviceInfo.OSPlatform != MobilePlatformID.iOS;
				if (flag6)
				{
					this.btnCollaborat.Visible = true;
				}
				else
				{
					this.btnCollaborat.Visible = false;
				}
			}
			// Page choice: first, the page already bound to this device is activated. Otherwise
			// the first page with no device adopts it. If neither exists, a new MainPage is
			// created with the Device button as its current button. Music and video pages are
			// refreshed on activation so their lists match the device. A null device matches an
			// unbound page in the first branch.
			foreach (GControl page in this.mainPages.Pages)
			{
				IMainPage mainPage = page as IMainPage;
				bool flag7 = mainPage.Device == device;
				if (flag7)
				{
					this.mainPages.ActivePage = page;
					bool flag8 = page is MusicMainPage;
					if (flag8)
					{
						mainPage.RefreshData(PageType.Music);
					}
					bool flag9 = page is VideoMainPage;
					if (flag9)
					{
						mainPage.RefreshData(PageType.Video);
					}
					return;
				}
				bool flag10 = mainPage.Device == null;
				if (flag10)
				{
					mainPage.Device = device;
					this.mainPages.ActivePage = page;
					bool flag11 = page is MusicMainPage;
					if (flag11)
					{
						mainPage.RefreshData(PageType.Music);
					}
					bool flag12 = page is VideoMainPage;
					if (flag12)
					{
						mainPage.RefreshData(PageType.Video);
					}
					return;
				}
			}
			MainPage mainPage2 = new MainPage(device);
			mainPage2.CurrentButton = this.btnDevice;
			this.mainPages.Pages.Add(mainPage2);
			this.mainPages.ActivePage = mainPage2;
		}

		/// <summary>
		/// Runs on the connection's thread, so the analytics event is sent directly and the UI
		/// changes go through SafeInvoke. The result text is Online, Cancel or Fail, and it is sent
		/// with the "4_End_Connected_" prefix.
		/// </summary>
		private void Connection_EndConnected(object sender, DeviceConnectingEventArgs e)
		{
			bool flag = MainForm.currentDevice == null;
			if (!flag)
			{
				string text = string.Empty;
				bool flag2 = e.Status == DeviceConnectionStatus.Online;
				if (flag2)
				{
					text = "Online";
				}
				else
				{
					bool cancelled = e.Cancelled;
					if (cancelled)
					{
						 text = "Cancel";
					}
					else
					{
						 text = "Fail";
					}
				}
				SensorsHelper.TrackerEvent("Device_Connect", new Dictionary<string, object>
				{
					{
						"Event_Type",
						e.Status.ToString()
					},
					{
						"Result",
						"4_End_Connected_" + text
					},
					{
						"PhoneOS",
						MainForm.currentDevice.DeviceInfo.OSPlatform.ToString()
					},
					{
						"Connect_Device_Brand",
						MainForm.currentDevice.DeviceInfo.Manufacturer
					},
					{
						"Connect_Device_Model",
						MainForm.currentDevice.DeviceInfo.Model
					},
					{
						"System_Version",
						MainForm.currentDevice.Connection.DeviceInfo.OSVersion.ToString()
					},
					{
						"Connect_Unique_DeviceID",
						MainForm.currentDevice.Connection.DeviceInfo.PSN
					}
				});
				base.SafeInvoke(delegate
				{
					// Checked again inside the delegate because the current device can be cleared
					// between queueing and running.
					bool flag3 = MainForm.currentDevice == null;
					if (!flag3)
					{
						this.lbDeviceName.Text = MainForm.currentDevice.DeviceInfo.DisplayName;
						bool isOnline = MainForm.currentDevice.Connection.IsOnline;
						if (isOnline)
						{
							// Each feature button is shown only when its capability bit is set on
							// the device. For example, capabilities of 4104 (8 + 4096) show Apps
							// and Photos and hide Music and Videos.
							this.btnApps.Visible = (MainForm.currentDevice == null || (MainForm.currentDevice.Capacitabilities & 8L) == 8L);
							this.btnPhoto.Visible = (MainForm.currentDevice == null || (MainForm.currentDevice.Capacitabilities & 4096L) == 4096L);
							this.btnMusic.Visible = (MainForm.currentDevice == null || (MainForm.currentDevice.Capacitabilities & 8192L) == 8192L);
							this.btnVideo.Visible = (MainForm.currentDevice == null || (MainForm.currentDevice.Capacitabilities & 16384L) == 16384L);
							this.labDebiceModal.Text = ML.GetText("INF_Connected", "Connected");
						}
						else
						{
							this.labDebiceModal.Text = ML.GetText("INF_ConnectFailed", "Connect Fail!");
						}
					}
				});
			}
		}

		/// <summary>
		/// Sends the "2_Begin_Connect" event only when a device is current, but the header label
		/// always switches to the connecting text through SafeInvoke.
		/// </summary>
		private void Connection_BeginConnected(object sender, DeviceConnectingEventArgs e)
		{
			bool flag = MainForm.currentDevice != null;
			if (flag)
			{
				SensorsHelper.TrackerEvent("Device_Connect", new Dictionary<string, object>
				{
					{
						"Result",
						"2_Begin_Connect"
					},
					{
						"PhoneOS",
						MainForm.currentDevice.DeviceInfo.OSPlatform.ToString()
					},
					{
						"Connect_Device_Brand",
						MainForm.currentDevice.DeviceInfo.Manufacturer
					},
					{
						"Connect_Device_Model",
						MainForm.currentDevice.DeviceInfo.Model
					},
					{
						"System_Version",
						MainForm.currentDevice.Connection.DeviceInfo.OSVersion.ToString()
					},
					{
						"Connect_Unique_DeviceID",
						MainForm.currentDevice.Connection.DeviceInfo.PSN
					}
				});
			}
			base.SafeInvoke(delegate
			{
				this.labDebiceModal.Text = ML.GetText("INF_PhoneTransfer_Connecting_Hint", "Connecting...");
			});
		}

		/// <summary>
		/// Defers to SafeDeviceInserted through SafeBeginInvoke, with the device as the single
		/// argument.
		/// </summary>
		private void DeviceManager_DeviceInserted(IMobileDevice device)
		{
			base.SafeBeginInvoke(new DeviceListChangedEventHandler(this.SafeDeviceInserted), new object[]
			{
				device
			});
		}

		/// <summary>
		/// A device whose connection Id appears in the configured non-phone list is rejected. Any
		/// exception while reading the config or device is logged, and the device is then treated
		/// as a phone.
		/// </summary>
		public bool CheckIsPhoneDevice(IMobileDevice device)
		{
			try
			{
				bool flag = TGConfig.AppConfig.System.NonPhoneDeviceID.Contains(device.Connection.DeviceInfo.Id);
				if (flag)
				{
					return false;
				}
			}
			catch (Exception exception)
			{
				Loger.Write(exception);
			}
			return true;
		}

		/// <summary>
		/// Hides the chooser, logs the "1_Device_Insert" event, and then drops non-phone devices
		/// from DeviceManager.Devices. For a phone it shows the change button and the chooser when
		/// more than one device is known, and switches to the new device only if
		/// CanChangeCurrentDevice allows it.
		/// </summary>
		private void SafeDeviceInserted(IMobileDevice device)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("...device: {0} insert...", device.DeviceInfo.DisplayName));
			this.dtDevices.Hide();
			SensorsHelper.TrackerEvent("Device_Connect", new Dictionary<string, object>
			{
				{
					"Result",
					"1_Device_Insert"
				},
				{
					"PhoneOS",
					device.DeviceInfo.OSPlatform.ToString()
				},
				{
					"Connect_Device_Brand",
					device.DeviceInfo.Manufacturer
				},
				{
					"Connect_Device_Model",
					device.DeviceInfo.Model
				},
				{
					"System_Version",
					device.Connection.DeviceInfo.OSVersion.ToString()
				},
				{
					"Connect_Unique_DeviceID",
					device.Connection.DeviceInfo.PSN
				}
			});
			bool flag = !this.CheckIsPhoneDevice(device);
			if (flag)
			{
				DeviceManager.Devices.Remove(device);
			}
			else
			{
				this.btnChangeDevice.Visible = (DeviceManager.Devices.Count > 1);
				bool flag2 = DeviceManager.Devices.Count > 1;
				if (flag2)
				{
					this.ShowDeviceChagePanel();
				}
				bool flag3 = !this.CanChangeCurrentDevice(device);
				if (!flag3)
				{
					this.SwitchToDevice(device);
				}
			}
		}

		/// <summary>
		/// SetCurrentDevice activates or creates the device's page first, so StartConnect is sent
		/// to that page. An online device is not reconnected.
		/// </summary>
		private void SwitchToDevice(IMobileDevice device)
		{
			this.SetCurrentDevice(device);
			bool flag = device != null && !device.Connection.IsOnline;
			if (flag)
			{
				IMainPage mainPage = this.mainPages.ActivePage as IMainPage;
				bool flag2 = mainPage != null;
				if (flag2)
				{
					mainPage.StartConnect(device);
				}
			}
		}

		/// <summary>
		/// Defers to SafeDeviceRemoved through SafeBeginInvoke, in the same way as insertion.
		/// </summary>
		private void DeviceManager_DeviceRemoved(IMobileDevice device)
		{
			base.SafeBeginInvoke(new DeviceListChangedEventHandler(this.SafeDeviceRemoved), new object[]
			{
				device
			});
		}

		/// <summary>
		/// Removes the device from the manager list first, so the device count seen by
		/// SafeDeviceRemoved already excludes it.
		/// </summary>
		public void NoPhoneDeviceRemove(IMobileDevice device)
		{
			DeviceManager.Devices.Remove(device);
			this.SafeDeviceRemoved(device);
		}

		/// <summary>
		/// Drops the removed device's page and updates the change button. When no device remains it
		/// falls back to the no-device view. When the removed device was current, each listed
		/// device that differs from the current one at that moment is switched to in turn.
		/// Exceptions during the switch are only traced.
		/// </summary>
		private void SafeDeviceRemoved(IMobileDevice device)
		{
			bool flag = device != null;
			if (flag)
			{
				SensorsHelper.TrackerEvent("Device_Connect", new Dictionary<string, object>
				{
					{
						"Result",
						"5_Device_Remove"
					},
					{
						"PhoneOS",
						device.DeviceInfo.OSPlatform.ToString()
					},
					{
						"Connect_Device_Brand",
						device.DeviceInfo.Manufacturer
					},
					{
						"Connect_Device_Model",
						device.DeviceInfo.Model
					},
					{
						"System_Version",
						device.Connection.DeviceInfo.OSVersion.ToString()
					},
					{
						"Connect_Unique_DeviceID",
						device.Connection.DeviceInfo.PSN
					}
				});
			}
			System.Diagnostics.Trace.WriteLine(string.Format("2. device: {0} removed!", device.DeviceInfo.DisplayName));
			this.dtDevices.Hide();
			this.ReleaseDevicePage(device);
			this.btnChangeDevice.Visible = (DeviceManager.Devices.Count > 1);
			bool flag2 = DeviceManager.Devices.Count == 0;
			if (flag2)
			{
				this.ShowNoDeviceInfo();
			}
			else
			{
				try
				{
					System.Diagnostics.Trace.WriteLine("[MainForm] - SafeDeviceRemoved: Change Device");
					bool flag3 = MainForm.currentDevice == device && DeviceManager.Devices.Count > 0;
					if (flag3)
					{
						for (int i = 0; i < DeviceManager.Devices.Count; i++)
						{
							IMobileDevice mobileDevice = DeviceManager.Devices[i];
							bool flag4 = MainForm.currentDevice != mobileDevice;
							if (flag4)
							{
								this.SwitchToDevice(mobileDevice);
							}
						}
					}
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLine("DoDeviceRemoved Exception: " + ex.Message);
				}
			}
		}

		/// <summary>
		/// The loop stops after the first match because removing from Pages while enumerating it
		/// would invalidate the enumerator. The page is disposed as well as removed.
		/// </summary>
		private void ReleaseDevicePage(IMobileDevice device)
		{
			foreach (GControl gcontrol in this.mainPages.Pages)
			{
				IMainPage mainPage = gcontrol as IMainPage;
				bool flag = mainPage != null && mainPage.Device == device;
				if (flag)
				{
					System.Diagnostics.Trace.WriteLine(string.Format("[MainForm] dispose device {0} main page.", (device != null) ? device.DeviceInfo.DisplayName : "null"));
					this.mainPages.Pages.Remove(gcontrol);
					gcontrol.Dispose();
					break;
				}
			}
		}

		/// <summary>
		/// Clears the device, checks the Device button and runs its click handler with null event
		/// args, so no click analytics are sent.
		/// </summary>
		private void ShowNoDeviceInfo()
		{
			this.SetCurrentDevice(null);
			this.btnDevice.Checked = true;
			this.btnDevice.Focus();
			this.btnDevice_Click(this.btnDevice, null);
		}

		/// <summary>
		/// The tags map each navigation button to the PageType that btnDevice_Click passes to the
		/// page.
		/// </summary>
		private void InitNavigateButtons()
		{
			this.btnDevice.Tag = PageType.Device;
			this.btnMusic.Tag = PageType.Music;
			this.btnVideo.Tag = PageType.Video;
			this.btnPhoto.Tag = PageType.Photo;
			this.btnInfo.Tag = PageType.Information;
			this.btnApps.Tag = PageType.App;
			this.btnFileSystem.Tag = PageType.Explorer;
			this.btnCollaborat.Tag = PageType.Collaborat;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			base.ShowInTaskbar = false;
		}

		/// <summary>
		/// Sleep prevention starts here and is released in MainForm_FormClosing, so the assertion
		/// lasts for the life of the window.
		/// </summary>
		private void MainForm_Shown(object sender, EventArgs e)
		{
			this.SetSystemSleep(true);
			this.InitData();
			this.stopWatch = new System.Diagnostics.Stopwatch();
			this.stopWatch.Start();
		}

		private void InitData()
		{
			this.InitWAF();
		}

		public void CheckRegisterState()
		{
			bool registered = WSProductReg.Registered;
		}

		/// <summary>
		/// Pages other than Device and Collaborate need this to be true.
		/// </summary>
		private bool CheckDeviceConnect()
		{
			return MainForm.currentDevice != null && MainForm.currentDevice.Connection.IsOnline;
		}

		/// <summary>
		/// An offline current device goes back through SwitchToDevice, which starts a new
		/// connection on its page.
		/// </summary>
		public void CheckCurrDeviceIsOnline()
		{
			bool flag = MainForm.currentDevice == null;
			if (!flag)
			{
				bool flag2 = !MainForm.currentDevice.Connection.IsOnline;
				if (flag2)
				{
					this.SwitchToDevice(MainForm.currentDevice);
				}
			}
		}

		/// <summary>
		/// Shared click handler for every navigation button. Pages other than Device and
		/// Collaborate need a connected device. Without one, the selection falls back to the Device
		/// button, and the recursive call passes btnDevice, whose Device tag stops any further
		/// recursion. A null e marks a programmatic call, so the Collaborate analytics event is
		/// sent only for real clicks.
		/// </summary>
		private void btnDevice_Click(object sender, EventArgs e)
		{
			this.CheckCurrDeviceIsOnline();
			PageType pageType = (PageType)((GControl)sender).Tag;
			IMainPage mainPage = this.mainPages.ActivePage as IMainPage;
			bool flag = sender is GButton;
			if (flag)
			{
				(sender as GButton).Checked = true;
			}
			bool flag2 = pageType != PageType.Device && pageType != PageType.Collaborat && !this.CheckDeviceConnect();
			if (flag2)
			{
				this.btnDevice.Checked = true;
				bool flag3 = mainPage.CurrentButton != this.btnDevice;
				if (flag3)
				{
					this.btnDevice_Click(this.btnDevice, null);
				}
			}
			else
			{
				bool flag4 = pageType == PageType.Collaborat;
				if (flag4)
				{
					// Collaborate is not tied to one device, so the device name and change button
					// are hidden.
					this.btnChangeDevice.Visible = false;
					this.pnlDeviceName.Visible = false;
					bool flag5 = e != null;
					if (flag5)
					{
						SensorsHelper.TrackerEvent("FoneM_Click_Collaborat_Menu", null);
						CollaboratMainForm.sourceTag = "FoneM_Click_Collaborat_Menu";
					}
				}
				else
				{
					bool flag6 = DeviceManager.Devices.Count > 0;
					if (flag6)
					{
						this.btnChangeDevice.Visible = true;
					}
					this.pnlDeviceName.Visible = true;
				}
				// Storing the button on the page lets mainPages_PageChanged restore this selection
				// when the page becomes active again.
				mainPage.CurrentButton = (sender as GButton);
				mainPage.ShowPage(pageType);
			}
		}

		/// <summary>
		/// Replays the newly active page's stored button through btnDevice_Click. EventArgs.Empty
		/// is not null, so this counts as a click for analytics.
		/// </summary>
		private void mainPages_PageChanged(object sender, EventArgs e)
		{
			IMainPage mainPage = this.mainPages.ActivePage as IMainPage;
			bool flag = mainPage == null;
			if (!flag)
			{
				this.btnDevice_Click(mainPage.CurrentButton, EventArgs.Empty);
			}
		}

		private void btnChangeDevice_Click(object sender, EventArgs e)
		{
			this.ShowDeviceChagePanel();
		}

		/// <summary>
		/// Fills the chooser with a snapshot of DeviceManager.Devices and shows it. ItemClicked is
		/// removed before it is added so it fires once per click. The timer is stopped and started
		/// so the 5-second auto-hide counts from the latest opening.
		/// </summary>
		private void ShowDeviceChagePanel()
		{
			List<IMobileDevice> list = new List<IMobileDevice>();
			foreach (IMobileDevice mobileDevice in DeviceManager.Devices)
			{
				list.Add(mobileDevice);
			}
			this.dtDevices.ClearDevcieItems();
			this.dtDevices.AddDevices(list);
			this.dtDevices.ShowModal();
			this.dtDevices.BringToFront();
			this.dtDevices.ItemClicked -= new EventHandler(this.dtDevices_ItemClicked);
			this.dtDevices.ItemClicked += new EventHandler(this.dtDevices_ItemClicked);
			// Height is the device rows plus their gaps plus a fixed margin. If Adjust returns its
			// argument unchanged, 3 devices give 3*26 + 21 + 3*2 = 105.
			this.dtDevices.Height = list.Count * Global.Adjust(26) + Global.Adjust(21) + list.Count * Global.Adjust(2);
			this.runTimer.Interval = 5000;
			this.runTimer.Tick += new EventHandler(this.runTimer_Elapsed);
			this.runTimer.Stop();
			this.runTimer.Start();
		}

		private void runTimer_Elapsed(object sender, EventArgs e)
		{
			bool visible = this.dtDevices.Visible;
			if (visible)
			{
				this.dtDevices.Hide();
			}
			this.runTimer.Stop();
		}

		/// <summary>
		/// The chooser passes the chosen device as sender; any other sender is ignored.
		/// </summary>
		private void dtDevices_ItemClicked(object sender, EventArgs e)
		{
			IMobileDevice mobileDevice = sender as IMobileDevice;
			bool flag = mobileDevice == null;
			if (!flag)
			{
				this.SwitchToDevice(mobileDevice);
			}
		}

		/// <summary>
		/// Records whether the menu closed because of a click on the settings button itself, using
		/// the mouse position at close time.
		/// </summary>
		private void OnMainContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			this.mouseClosingMainMenu = (e.CloseReason == ToolStripDropDownCloseReason.AppClicked && this.btnSettings.ClientRectangle.Contains(this.btnSettings.PointToClient(Control.MousePosition)));
		}

		private void tsPreferences_Click(object sender, EventArgs e)
		{
			using (PreferencesForm preferencesForm = new PreferencesForm(PreferencesForm.PreferenceTypes.General))
			{
				preferencesForm.ShowDialog(this);
			}
		}

		private void tsHelp_Click(object sender, EventArgs e)
		{
		}

		private void tsFAQ_Click(object sender, EventArgs e)
		{
		}

		private void tsReview_Click(object sender, EventArgs e)
		{
		}

		private void btnFaceBook_Click(object sender, EventArgs e)
		{
		}

		private void btnTwitter_Click(object sender, EventArgs e)
		{
		}

		private void tsCheckUpdate_Click(object sender, EventArgs e)
		{
			WAF.ShowUpdateForm(base.Handle);
		}

		private void mainContextMenu_Opening(object sender, CancelEventArgs e)
		{
		}

		/// <summary>
		/// Logged-in users get the member form and an activation event; others get the login form.
		/// SourceTag is set first so later purchase flows see "Menu_Click".
		/// </summary>
		private void btnRegister_Click(object sender, EventArgs e)
		{
			RegisterHelper.SourceTag = "Menu_Click";
			bool hasLogon = WAF.HasLogon;
			if (hasLogon)
			{
				SensorsHelper.TrackerEvent("FoneM_Activate_PopUp", new Dictionary<string, object>
				{
					{
						"Source_Func",
						RegisterHelper.SourceTag
					},
					{
						"Trigger_Func",
						"Common_UserCenter"
					}
				});
				WAF.ShowMemberForm(base.Handle);
			}
			else
			{
				WAF.ShowLoginForm(base.Handle);
			}
		}

		/// <summary>
		/// Counts connected devices by platform; platforms other than iOS and Android are not
		/// counted. With one device the platform comes from DeviceInfo; with several it comes from
		/// Connection.DeviceInfo. The counts are passed to CollectBuyClick with Android first.
		/// </summary>
		private void btnBuy_Click(object sender, EventArgs e)
		{
			int num = 0;
			int num2 = 0;
			bool flag = DeviceManager.Devices.Count > 0;
			if (flag)
			{
				bool flag2 = DeviceManager.Devices.Count == 1;
				if (flag2)
				{
					MobilePlatformID osplatform = DeviceManager.Devices[0].DeviceInfo.OSPlatform;
					switch (osplatform)
					{
					case MobilePlatformID.iOS:
						num++;
						break;
					case MobilePlatformID.Android:
						num2++;
						break;
					}
				}
				else
				{
					foreach (var device in DeviceManager.Devices)
					{
						MobilePlatformID osplatform2 =((IMobileDevice) device).Connection.DeviceInfo.OSPlatform;
						switch (osplatform2)
						{
						case MobilePlatformID.iOS:
							num++;
							break;
						case MobilePlatformID.Android:
							num2++;
							break;
						}
					}
				}
			}
			this.CollectBuyClick(RegisterHelper.GetCurrentPurchaseId(), num2, num);
			DrFoneConKit.BuyClickedFuctionID(RegisterHelper.GetCurrentPurchaseId(), 0);
		}

		/// <summary>
		/// Sorts the counts into one connection label. Zero of both gives No_Connect, any mix gives
		/// Multi_Android_iOS, and one platform gives Solo_ or Multi_ by its count. For example,
		/// (android 0, ios 2) gives Multi_iOS and (android 1, ios 0) gives Solo_Android.
		/// </summary>
		private void CollectBuyClick(string buyUrl, int andridConnectedCount, int iosConnectedCount)
		{
			string text = string.Empty;
			bool flag = andridConnectedCount == 0 && iosConnectedCount == 0;
			if (flag)
			{
				text = "No_Connect";
			}
			else
			{
				bool flag2 = andridConnectedCount > 0 && iosConnectedCount > 0;
				if (flag2)
				{
					text = "Multi_Android_iOS";
				}
				else
				{
					bool flag3 = andridConnectedCount == 0 && iosConnectedCount > 0;
					if (flag3)
					{
						bool flag4 = iosConnectedCount == 1;
						if (flag4)
						{
							text = "Solo_iOS";
						}
						else
						{
							text = "Multi_iOS";
						}
					}
					else
					{
						bool flag5 = andridConnectedCount > 0 && iosConnectedCount == 0;
						if (flag5)
						{
							bool flag6 = andridConnectedCount == 1;
							if (flag6)
							{
								text = "Solo_Android";
							}
							else
							{
								text = "Multi_Android";
							}
						}
					}
				}
			}
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("Url_Link", buyUrl);
			dictionary.Add("Connect_Status", text);
			dictionary.Add("Source_Func", "Common_PhoneManager");
			SensorsHelper.TrackerEvent("FoneM_Common_Click_Buy", dictionary);
		}

		/// <summary>
		/// Called once from MainForm_Shown. The license, login and license-loaded events all end in
		/// AddSensorsExtraData, which is also run once here so user values exist before any change.
		/// </summary>
		private void InitWAF()
		{
			WAF.MemberLicenseChanged += new EventHandler(this.OnWAFLicenseChanged);
			WAF.MemberStatusChanged += new EventHandler(this.OnWAFLoginChanged);
			WAF.LicenseLoaded += new EventHandler(this.OnWAFLicenseLoaded);
			WAF.FeatureShow += new FeatureShowingEventHandler(MainForm.OnFeatureShow);
			this.AddSensorsExtraData();
		}

		/// <summary>
		/// Static handler: records the requested function and purchase type, then logs the
		/// buy-click event for that function.
		/// </summary>
		private static void OnFeatureShow(object sender, FeatureShowingEventArgs e)
		{
			DrFoneConKit.BuyClickedFuctionID(e.FunctionId, (int)e.BuyType);
			SensorsHelper.TrackerEvent("FoneM_Activate_Click_Buy", new Dictionary<string, object>
			{
				{
					"Trigger_Func",
					e.FunctionId
				}
			});
			Console.WriteLine(e.FunctionId);
		}

		private void OnWAFLoginChanged(object sender, EventArgs e)
		{
			this.OnWAFLicenseChanged(sender, e);
		}

		private void OnWAFLicenseChanged(object sender, EventArgs e)
		{
			this.AddSensorsExtraData();
		}

		private void OnWAFLicenseLoaded(object sender, EventArgs e)
		{
			this.OnWAFLicenseChanged(sender, e);
		}

		/// <summary>
		/// Picks a purchase page by function id. The Android id uses the "AndroidOrderPage" client
		/// string, or a formatted fallback address when that string is empty. Other ids use the
		/// order page. When RegisterHelper.IsClickBuySkipToWebPage is set, the page is opened in
		/// the browser. Otherwise the purchase form is shown for the function id, and the page
		/// address serves only as a non-empty check.
		/// </summary>
		private void WAF_FeatureShowing(IntPtr hwnd, string functionId)
		{
			string text = CustomizeClient.OrderPage;
			bool flag = functionId == RegisterHelper.AndroidPurchaseId;
			if (flag)
			{
				text = CustomizeClient.StringInfo("AndroidOrderPage");
				bool flag2 = string.IsNullOrEmpty(text);
				if (flag2)
				{
					text = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=14", Application.CompanyName, CustomizeClient.PID);
				}
			}
			else
			{
				bool flag3 = functionId == RegisterHelper.PurchaseId;
				if (flag3)
				{
					text = CustomizeClient.OrderPage;
				}
			}
			bool flag4 = !string.IsNullOrEmpty(text);
			if (flag4)
			{
				bool isClickBuySkipToWebPage = RegisterHelper.IsClickBuySkipToWebPage;
				if (isClickBuySkipToWebPage)
				{
					Global.OpenUrl(text, false);
				}
				else
				{
					this.SafeBeginInvoke(delegate
					{
						WAF.ShowPurchaseForm(this.Handle, functionId, false, false, null);
					});
				}
			}
		}

		private void WAF_MemberInfoChanged(object sender, EventArgs e)
		{
			this.CheckWAFAuthorizationStatus();
		}

		private void WAF_MemberStatusChanged(object sender, EventArgs e)
		{
			this.CheckWAFAuthorizationStatus();
			RegisterHelper.ResetAuth();
		}

		private void WAF_MemberLicenseChanged(object sender, EventArgs e)
		{
			this.CheckWAFAuthorizationStatus();
		}

		private void CheckWAFAuthorizationStatus()
		{
			this.SetLoginAndAuthState();
		}

		/// <summary>
		/// Starts WAFCheckAuth on an AsyncTask so the two license checks do not run on the UI
		/// thread.
		/// </summary>
		private void SetLoginAndAuthState()
		{
			AsyncTask asyncTask = new AsyncTask(new AsyncTaskWorkCallback(this.WAFCheckAuth), null);
			asyncTask.Start();
		}

		/// <summary>
		/// Both purchase ids are always queried. With no device, either one being available counts
		/// as authorized. An Android device needs the Android id available plus a license object,
		/// and any other device needs the main id the same way. UI and config updates are
		/// marshalled with SafeInvoke. UserAuth becomes 1 when authorized, 0 when logged in without
		/// a license, and -1 when logged out.
		/// </summary>
		private bool WAFCheckAuth(AsyncTask sender, object userState)
		{
			AuthorizationStatus authorizationStatus2;
			AuthorizationStatus authorizationStatus = WAF.CheckAuth(RegisterHelper.PurchaseId, "");
			AuthorizationStatus authorizationStatus3 = WAF.CheckAuth(RegisterHelper.AndroidPurchaseId, "");
			bool flag = MainForm.CurrentDevice == null;
			if (flag)
			{
				bool flag2 = AuthorizationStatus.available == authorizationStatus || AuthorizationStatus.available == authorizationStatus3;
				if (flag2)
				{
					authorizationStatus2 = AuthorizationStatus.available;
				}
				else
				{
					authorizationStatus2 = AuthorizationStatus.none;
				}
			}
			else
			{
				bool flag3 = MainForm.CurrentDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android;
				if (flag3)
				{
					WAFLicenseInfo license = WAF.GetLicense(RegisterHelper.AndroidPurchaseId);
					bool flag4 = authorizationStatus3 == AuthorizationStatus.available && license != null;
					if (flag4)
					{
						authorizationStatus2 = AuthorizationStatus.available;
					}
					else
					{
						authorizationStatus2 = AuthorizationStatus.none;
					}
				}
				else
				{
					WAFLicenseInfo license2 = WAF.GetLicense(RegisterHelper.PurchaseId);
					bool flag5 = authorizationStatus == AuthorizationStatus.available && license2 != null;
					if (flag5)
					{
						authorizationStatus2 = AuthorizationStatus.available;
					}
					else
					{
						authorizationStatus2 = AuthorizationStatus.none;
					}
				}
			}
			bool flag6 = authorizationStatus2 == AuthorizationStatus.available;
			if (flag6)
			{
				this.SafeInvoke(delegate
				{
					TGConfig.AppConfig.System.UserAuth = 1;
					RegisterHelper.WAFCheckRegisterMail();
					this.btnUserLogin.GlyphSkin = "BtnRegister";
				});
			}
			else
			{
				this.SafeInvoke(delegate
				{
					TGConfig.AppConfig.System.UserAuth = (WAF.HasLogon ? 0 : -1);
					this.btnUserLogin.GlyphSkin =(WAF.HasLogon ? "BtnRegister" :"BtnRegister(2)");
					System.Diagnostics.Trace.WriteLine("CheckAuth:  AuthorizationStatus.none ");
				});
			}
			this.AddSensorsExtraData();
			return true;
		}

		/// <summary>
		/// Only Photo, App and Collaborate are handled; any other type is ignored. The null event
		/// args mark these as programmatic, so no click analytics are sent.
		/// </summary>
		public void PageSwitch(PageType type)
		{
			switch (type)
			{
			case PageType.Photo:
				this.btnDevice_Click(this.btnPhoto, null);
				break;
			case PageType.App:
				this.btnDevice_Click(this.btnApps, null);
				break;
			default:
				if (type == PageType.Collaborat)
				{
					this.btnDevice_Click(this.btnCollaborat, null);
				}
				break;
			}
		}

		/// <summary>
		/// user_type is Unregister when logged out. When logged in it is Paid_User_Valid if either
		/// purchase id is available, and WSID_Free otherwise. The uid stays empty for logged-out
		/// users.
		/// </summary>
		private void AddSensorsExtraData()
		{
			string text = string.Empty;
			bool hasLogon = WAF.HasLogon;
			string text2 = "";
			if (hasLogon)
			{
				AuthorizationStatus authorizationStatus = WAF.CheckAuth(RegisterHelper.PurchaseId, "");
				AuthorizationStatus authorizationStatus2 = WAF.CheckAuth(RegisterHelper.AndroidPurchaseId, "");
				bool flag = AuthorizationStatus.available == authorizationStatus || AuthorizationStatus.available == authorizationStatus2;
				if (flag)
				{
					text = "Paid_User_Valid";
				}
				else
				{
					text = "WSID_Free";
				}
				text2 = WAF.LogonMember.UserName;
			}
			else
			{
				text = "Unregister";
			}
			SensorsHelper.UpdateUserValues(new Dictionary<string, object>
			{
				{
					"uid",
					text2
				},
				{
					"is_login",
					hasLogon
				},
				{
					"user_type",
					text
				}
			});
		}

		/// <summary>
		/// Releases the sleep assertion taken in MainForm_Shown before committing the connection
		/// analytics.
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			this.SetSystemSleep(false);
			GACollectHelper.CommitConnectingInfo();
			GACollectHelper.CollectData("StartTG", "Close", "");
		}

		private void MainForm_SizeChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Reloads the localized title text and re-shows the menu strip on every language change.
		/// </summary>
		protected override void OnLanguageChanged(EventArgs args)
		{
			base.OnLanguageChanged(args);
			this.lblIConTitle.Text = ML.GetText("INF_IConTitle", "-Transfer");
			this.menuStripMain.Visible = true;
		}

		private void btnSettings_Click(object sender, EventArgs e)
		{
			using (PreferencesForm preferencesForm = new PreferencesForm(PreferencesForm.PreferenceTypes.General))
			{
				preferencesForm.ShowDialog(this);
			}
		}

		private void btnFeedback_Click(object sender, EventArgs e)
		{
			using (FeedBackForm feedBackForm = new FeedBackForm())
			{
				feedBackForm.ShowDialog(this);
			}
		}

		private void btnSuportCenter_Click(object sender, EventArgs e)
		{
			FileUtils.OpenUrl((string)(Foundation.NSString)DrFoneConKit.ObjectForKey("SupportURL"), true);
		}

		/// <summary>
		/// true requests the combined flags and takes the power assertion; false passes Continus
		/// alone and releases it. Any exception is swallowed, so closing the form is not blocked by
		/// this step.
		/// </summary>
		private void SetSystemSleep(bool prevent)
		{
			try
			{
				System.Diagnostics.Trace.WriteLine("SetSystemSleep start");
				bool flag = prevent;
				if (flag)
				{
					MainForm.SetThreadExecutionState(MainForm.ExecutionFlag.Continus | MainForm.ExecutionFlag.System | MainForm.ExecutionFlag.Display);
				}
				else
				{
					MainForm.SetThreadExecutionState(MainForm.ExecutionFlag.Continus);
				}
				System.Diagnostics.Trace.WriteLine("SetSystemSleep end");
			}
			catch
			{
			}
		}

		public bool IsDevicesPage()
		{
			return this.btnDevice.Checked;
		}

		/// <summary>
		/// Swaps the start panels to their hover skins; the matching leave handler restores the
		/// Normal skins.
		/// </summary>
		private void pnlStartBtn_MouseEnter(object sender, EventArgs e)
		{
			bool flag = sender == this.pnlStartAndroid;
			if (flag)
			{
				this.pnlStartAndroid.BackgroundSkin = "imgStartAndroid(Hot)";
			}
			else
			{
				bool flag2 = sender == this.pnlStartiPhone;
				if (flag2)
				{
					this.pnlStartiPhone.BackgroundSkin = "imgStartiPhone(Hot)";
				}
			}
		}

		private void pnlStartBtn_MouseLeave(object sender, EventArgs e)
		{
			bool flag = sender == this.pnlStartAndroid;
			if (flag)
			{
				this.pnlStartAndroid.BackgroundSkin = "imgStartAndroid(Normal)";
			}
			else
			{
				bool flag2 = sender == this.pnlStartiPhone;
				if (flag2)
				{
					this.pnlStartiPhone.BackgroundSkin = "imgStartiPhone(Normal)";
				}
			}
		}

		/// <summary>
		/// Choosing Android subscribes to device events and scans for devices, then hides the start
		/// panel. It switches to the first Android device, or to the first device of any kind when
		/// none is Android. Finally it logs the selection with the resulting connection state and
		/// device count.
		/// </summary>
		private void pnlStartAndroid_Click(object sender, EventArgs e)
		{
			DeviceManager.DeviceInserted += new DeviceListChangedEventHandler(this.DeviceManager_DeviceInserted);
			DeviceManager.DeviceRemoved += new DeviceListChangedEventHandler(this.DeviceManager_DeviceRemoved);
			DeviceManager.ScanDevices(true, null, null);
			DeviceMainPage.IsShowInfoPage = true;
			// Unlike the iPhone path, this also activates the Device page through its click
			// handler.
			this.ShowNoDeviceInfo();
			this.btnCollaborat.Visible = true;
			this.pnlStart.Visible = false;
			bool flag = DeviceManager.Devices != null && DeviceManager.Devices.Count > 0;
			if (flag)
			{
				foreach (IMobileDevice mobileDevice in DeviceManager.Devices)
				{
					bool flag2 = mobileDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android;
					if (flag2)
					{
						this.SwitchToDevice(mobileDevice);
						break;
					}
				}
				bool flag3 = MainForm.currentDevice == null;
				if (flag3)
				{
					this.SwitchToDevice(DeviceManager.Devices[0]);
				}
			}
			string value = "Not_Connected";
			string value2 = "NULL";
			bool flag4 = MainForm.currentDevice != null;
			if (flag4)
			{
				bool isOnline = MainForm.currentDevice.Connection.IsOnline;
				if (isOnline)
				{
					value = "Connected";
				}
				value2 = MainForm.currentDevice.DeviceInfo.OSPlatform.ToString();
			}
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("Device_Brand_Type", "Android");
			dictionary.Add("Device_Connect_Status", value);
			dictionary.Add("Connected_Device_Type", value2);
			dictionary.Add("Num_Connected_Device", DeviceManager.Devices.Count);
			SensorsHelper.TrackerEvent("FoneM_Start_Page_Select_Device", dictionary);
		}

		/// <summary>
		/// iPhone counterpart of pnlStartAndroid_Click: it prefers the first iOS device and hides
		/// the Collaborate button.
		/// </summary>
		private void pnlStartiPhone_Click(object sender, EventArgs e)
		{
			DeviceManager.DeviceInserted += new DeviceListChangedEventHandler(this.DeviceManager_DeviceInserted);
			DeviceManager.DeviceRemoved += new DeviceListChangedEventHandler(this.DeviceManager_DeviceRemoved);
			DeviceManager.ScanDevices(true, null, null);
			this.SetCurrentDevice(null);
			this.btnCollaborat.Visible = false;
			this.pnlStart.Visible = false;
			bool flag = DeviceManager.Devices != null && DeviceManager.Devices.Count > 0;
			if (flag)
			{
				foreach (IMobileDevice mobileDevice in DeviceManager.Devices)
				{
					bool flag2 = mobileDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS;
					if (flag2)
					{
						this.SwitchToDevice(mobileDevice);
						break;
					}
				}
				bool flag3 = MainForm.currentDevice == null;
				if (flag3)
				{
					this.SwitchToDevice(DeviceManager.Devices[0]);
				}
			}
			string value = "Not_Connected";
			string value2 = "NULL";
			bool flag4 = MainForm.currentDevice != null;
			if (flag4)
			{
				bool isOnline = MainForm.currentDevice.Connection.IsOnline;
				if (isOnline)
				{
					value = "Connected";
				}
				value2 = MainForm.currentDevice.DeviceInfo.OSPlatform.ToString();
			}
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("Device_Brand_Type", "iOS");
			dictionary.Add("Device_Connect_Status", value);
			dictionary.Add("Connected_Device_Type", value2);
			dictionary.Add("Num_Connected_Device", DeviceManager.Devices.Count);
			SensorsHelper.TrackerEvent("FoneM_Start_Page_Select_Device", dictionary);
		}

		/// <summary>
		/// Only the exact value Continus releases. It frees any assertion held in
		/// IOKitNativeMethods.AssertionID and resets the id to 0. Any other combination creates a
		/// new named IOKit assertion and stores its id there. The return value is always 0.
		/// </summary>
		public static uint SetThreadExecutionState(MainForm.ExecutionFlag flags)
		{
			bool flag = flags == MainForm.ExecutionFlag.Continus;
			if (flag)
			{
				bool flag2 = IOKitNativeMethods.AssertionID > 0u;
				if (flag2)
				{
					IOKitNativeMethods.IOPMAssertionRelease(IOKitNativeMethods.AssertionID);
					IOKitNativeMethods.AssertionID = 0u;
				}
			}
			else
			{
				string assertionType = "NoDisplaySleepAssertion";
				IntPtr assertionTypeRef = IOKitNativeMethods.CFStringCreateWithCharacters(IntPtr.Zero, assertionType, assertionType.Length);
				string assertionName = "Describe Activity Type";
				IntPtr assertionNameRef = IOKitNativeMethods.CFStringCreateWithCharacters(IntPtr.Zero, assertionName, assertionName.Length);
				// Zeroed before creation so a failed call does not leave a stale id that a later
				// release would use.
				IOKitNativeMethods.AssertionID = 0u;
				IOKitNativeMethods.IOPMAssertionCreateWithName(assertionTypeRef, 255u, assertionNameRef, out IOKitNativeMethods.AssertionID);
			}
			return 0u;
		}

		protected override void Dispose(bool disposing)
		{
			bool flag = disposing && this.components != null;
			if (flag)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the skinned layout. All navigation buttons share GroupIndex 1 and the
		/// btnDevice_Click handler, and each relies on its Tag from InitNavigateButtons. The start
		/// panel's labels route clicks to the same handlers as their panels, so clicking the text
		/// also works. The menu strip is built after layout resumes and is added to Controls rather
		/// than GControls. Its hide, quit, minimize and zoom items carry only Tags.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlGuide = new GPanel();
			this.pnlDeviceInfo = new GPanel();
			this.imgSplite = new GImage();
			this.pnlDeviceName = new GPanel();
			this.gPanel1 = new GPanel();
			this.imgDeviceIcn = new GImage();
			this.lbDeviceName = new GLabel();
			this.btnChangeDevice = new GButton();
			this.labDebiceModal = new GLabel();
			this.btnDevice = new GButton();
			this.btnCollaborat = new GButton();
			this.btnMusic = new GButton();
			this.btnVideo = new GButton();
			this.btnPhoto = new GButton();
			this.btnInfo = new GButton();
			this.btnApps = new GButton();
			this.btnFileSystem = new GButton();
			this.mainPages = new GPageControl();
			this.btnSettings = new GButton();
			this.btnUserLogin = new GButton();
			this.btnBuyNow = new GButton();
			this.btnFeedback = new GButton();
			this.imgLogo = new GImage();
			this.lblIConTitle = new GLabel();
			this.pnlStart = new GPanel();
			this.pnlStartiPhone = new GPanel();
			this.labiPhone = new GLabel();
			this.labiPhoneInfo = new GLabel();
			this.imgStartImage = new GImage();
			this.labStartTitle = new GLabel();
			this.labSelectInfo = new GLabel();
			this.pnlStartAndroid = new GPanel();
			this.labAndroid = new GLabel();
			this.labAndroidInfo = new GLabel();
			this.dtDevices = new DeviceTootips();
			this.pnlGuide.SuspendLayout();
			this.pnlDeviceInfo.SuspendLayout();
			((ISupportInitialize)this.imgSplite).BeginInit();
			this.pnlDeviceName.SuspendLayout();
			this.gPanel1.SuspendLayout();
			((ISupportInitialize)this.imgDeviceIcn).BeginInit();
			((ISupportInitialize)this.mainPages).BeginInit();
			((ISupportInitialize)this.imgLogo).BeginInit();
			base.SuspendLayout();
			this.pnlGuide.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.pnlGuide.Dock = DockStyle.Top;
			this.pnlGuide.GControls.Add(this.pnlDeviceInfo);
			this.pnlGuide.GControls.Add(this.btnDevice);
			this.pnlGuide.GControls.Add(this.btnCollaborat);
			this.pnlGuide.GControls.Add(this.btnPhoto);
			this.pnlGuide.GControls.Add(this.btnMusic);
			this.pnlGuide.GControls.Add(this.btnVideo);
			this.pnlGuide.GControls.Add(this.btnInfo);
			this.pnlGuide.GControls.Add(this.btnApps);
			this.pnlGuide.GControls.Add(this.btnFileSystem);
			this.pnlGuide.Location = new Point(0, 37);
			this.pnlGuide.Name = "pnlGuide";
			this.pnlGuide.Size = new Size(1130, 83);
			this.pnlDeviceInfo.Dock = DockStyle.Left;
			this.pnlDeviceInfo.GControls.Add(this.imgSplite);
			this.pnlDeviceInfo.GControls.Add(this.pnlDeviceName);
			this.pnlDeviceInfo.Location = new Point(0, 0);
			this.pnlDeviceInfo.Name = "pnlDeviceInfo";
			this.pnlDeviceInfo.Size = new Size(224, 83);
			this.imgSplite.Location = new Point(212, 8);
			this.imgSplite.Name = "imgSplite";
			this.imgSplite.Size = new Size(1, 69);
			this.imgSplite.SkinName = "imgSplite";
			this.pnlDeviceName.GControls.Add(this.gPanel1);
			this.pnlDeviceName.GControls.Add(this.lbDeviceName);
			this.pnlDeviceName.GControls.Add(this.btnChangeDevice);
			this.pnlDeviceName.GControls.Add(this.labDebiceModal);
			this.pnlDeviceName.Location = new Point(16, 22);
			this.pnlDeviceName.Name = "pnlDeviceName";
			this.pnlDeviceName.Size = new Size(171, 39);
			this.gPanel1.Dock = DockStyle.Left;
			this.gPanel1.GControls.Add(this.imgDeviceIcn);
			this.gPanel1.Location = new Point(0, 0);
			this.gPanel1.Name = "gPanel1";
			this.gPanel1.Size = new Size(33, 39);
			this.imgDeviceIcn.Location = new Point(4, 7);
			this.imgDeviceIcn.Name = "imgDeviceIcn";
			this.imgDeviceIcn.Size = new Size(24, 24);
			this.imgDeviceIcn.SizeMode = PictureBoxSizeMode.AutoSize;
			this.imgDeviceIcn.SkinName = "imgDeviceIcon";
			this.imgDeviceIcn.Visible = false;
			this.lbDeviceName.AutoEllipsis = true;
			this.lbDeviceName.Font = new Font("Tahoma", 9f, FontStyle.Bold);
			this.lbDeviceName.ForeColor = Color.White;
			this.lbDeviceName.Location = new Point(33, 0);
			this.lbDeviceName.Name = "lbDeviceName";
			this.lbDeviceName.Size = new Size(115, 23);
			this.lbDeviceName.Text = "Device not detected!";
			this.lbDeviceName.TextAlign = ContentAlignment.MiddleLeft;
			this.lbDeviceName.WordWrap = false;
			this.btnChangeDevice.BackgroundSkin = "btnChangeDevice";
			this.btnChangeDevice.Location = new Point(0, 0);
			this.btnChangeDevice.Name = "btnChangeDevice";
			this.btnChangeDevice.Size = new Size(171, 39);
			this.btnChangeDevice.UseSysBackground = false;
			this.btnChangeDevice.Visible = false;
			this.btnChangeDevice.Click += new EventHandler(this.btnChangeDevice_Click);
			this.labDebiceModal.AutoEllipsis = true;
			this.labDebiceModal.AutoSize = true;
			this.labDebiceModal.Font = new Font("Tahoma", 8f);
			this.labDebiceModal.ForeColor = Color.White;
			this.labDebiceModal.Location = new Point(33, 23);
			this.labDebiceModal.Name = "labDebiceModal";
			this.labDebiceModal.Padding = new Padding(0, 0, 0, 3);
			this.labDebiceModal.Size = new Size(53, 16);
			this.labDebiceModal.TabIndex = 1;
			this.labDebiceModal.Text = "iPhone 6s";
			this.labDebiceModal.TextAlign = ContentAlignment.MiddleLeft;
			this.labDebiceModal.Visible = false;
			this.labDebiceModal.WordWrap = false;
			this.btnDevice.AutoCheck = true;
			this.btnDevice.BackgroundSkin = "BtnMainFrame";
			this.btnDevice.Checked = true;
			this.btnDevice.Dock = DockStyle.Left;
			this.btnDevice.Font = new Font("Tahoma", 9f);
			this.btnDevice.GlyphSkin = "ImgHome";
			this.btnDevice.GroupIndex = 1;
			this.btnDevice.Location = new Point(224, 0);
			this.btnDevice.Name = "btnDevice";
			this.btnDevice.Size = new Size(88, 83);
			this.btnDevice.TabIndex = 8;
			this.btnDevice.TabStop = false;
			this.btnDevice.Text = "My Device";
			this.btnDevice.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnDevice.Click += new EventHandler(this.btnDevice_Click);
			this.btnCollaborat.AutoCheck = true;
			this.btnCollaborat.BackgroundSkin = "BtnMainFrame";
			this.btnCollaborat.Dock = DockStyle.Left;
			this.btnCollaborat.Font = new Font("Tahoma", 9f);
			this.btnCollaborat.GlyphSkin = "ImgTransferHome";
			this.btnCollaborat.GroupIndex = 1;
			this.btnCollaborat.Location = new Point(312, 0);
			this.btnCollaborat.Name = "btnCollaborat";
			this.btnCollaborat.Size = new Size(88, 83);
			this.btnCollaborat.TabIndex = 33;
			this.btnCollaborat.TabStop = false;
			this.btnCollaborat.Text = "Collaborate";
			this.btnCollaborat.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnCollaborat.Click += new EventHandler(this.btnDevice_Click);
			this.btnMusic.AutoCheck = true;
			this.btnMusic.BackgroundSkin = "BtnMainFrame";
			this.btnMusic.Dock = DockStyle.Left;
			this.btnMusic.Font = new Font("Tahoma", 9f);
			this.btnMusic.GlyphSkin = "ImgMusic";
			this.btnMusic.GroupIndex = 1;
			this.btnMusic.Location = new Point(488, 0);
			this.btnMusic.Name = "btnMusic";
			this.btnMusic.Size = new Size(88, 83);
			this.btnMusic.TabIndex = 35;
			this.btnMusic.TabStop = false;
			this.btnMusic.Text = "Music";
			this.btnMusic.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnMusic.Click += new EventHandler(this.btnDevice_Click);
			this.btnVideo.AutoCheck = true;
			this.btnVideo.BackgroundSkin = "BtnMainFrame";
			this.btnVideo.Dock = DockStyle.Left;
			this.btnVideo.Font = new Font("Tahoma", 9f);
			this.btnVideo.GlyphSkin = "img_Video";
			this.btnVideo.GroupIndex = 1;
			this.btnVideo.Location = new Point(576, 0);
			this.btnVideo.Name = "btnVideo";
			this.btnVideo.Size = new Size(88, 83);
			this.btnVideo.TabIndex = 36;
			this.btnVideo.TabStop = false;
			this.btnVideo.Text = "Videos";
			this.btnVideo.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnVideo.Click += new EventHandler(this.btnDevice_Click);
			this.btnPhoto.AutoCheck = true;
			this.btnPhoto.BackgroundSkin = "BtnMainFrame";
			this.btnPhoto.Dock = DockStyle.Left;
			this.btnPhoto.Font = new Font("Tahoma", 9f);
			this.btnPhoto.GlyphSkin = "imgPhoto";
			this.btnPhoto.GroupIndex = 1;
			this.btnPhoto.Location = new Point(400, 0);
			this.btnPhoto.Name = "btnPhoto";
			this.btnPhoto.Size = new Size(88, 83);
			this.btnPhoto.TabIndex = 34;
			this.btnPhoto.TabStop = false;
			this.btnPhoto.Text = "Photos";
			this.btnPhoto.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnPhoto.Click += new EventHandler(this.btnDevice_Click);
			this.btnInfo.AutoCheck = true;
			this.btnInfo.BackgroundSkin = "BtnMainFrame";
			this.btnInfo.Dock = DockStyle.Left;
			this.btnInfo.Font = new Font("Tahoma", 9f);
			this.btnInfo.GlyphSkin = "imgInfo";
			this.btnInfo.GroupIndex = 1;
			this.btnInfo.Location = new Point(840, 0);
			this.btnInfo.Name = "btnInfo";
			this.btnInfo.Size = new Size(88, 83);
			this.btnInfo.TabIndex = 37;
			this.btnInfo.TabStop = false;
			this.btnInfo.Text = "Information";
			this.btnInfo.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnInfo.Click += new EventHandler(this.btnDevice_Click);
			this.btnApps.AutoCheck = true;
			this.btnApps.BackgroundSkin = "BtnMainFrame";
			this.btnApps.Dock = DockStyle.Left;
			this.btnApps.Font = new Font("Tahoma", 9f);
			this.btnApps.GlyphSkin = "imgApp";
			this.btnApps.GroupIndex = 1;
			this.btnApps.Location = new Point(664, 0);
			this.btnApps.Name = "btnApps";
			this.btnApps.Size = new Size(88, 83);
			this.btnApps.TabIndex = 38;
			this.btnApps.TabStop = false;
			this.btnApps.Text = "Apps";
			this.btnApps.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnApps.Click += new EventHandler(this.btnDevice_Click);
			this.btnFileSystem.AutoCheck = true;
			this.btnFileSystem.BackgroundSkin = "BtnMainFrame";
			this.btnFileSystem.Dock = DockStyle.Left;
			this.btnFileSystem.Font = new Font("Tahoma", 9f);
			this.btnFileSystem.GlyphSkin = "ImgSystem";
			this.btnFileSystem.GroupIndex = 1;
			this.btnFileSystem.Location = new Point(752, 0);
			this.btnFileSystem.Name = "btnFileSystem";
			this.btnFileSystem.Size = new Size(88, 83);
			this.btnFileSystem.TabIndex = 39;
			this.btnFileSystem.TabStop = false;
			this.btnFileSystem.Text = "Explorer";
			this.btnFileSystem.TextGlyphRelation = TextGlyphRelation.GlyphAboveText;
			this.btnFileSystem.Click += new EventHandler(this.btnDevice_Click);
			this.mainPages.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.mainPages.BackColor = Color.Transparent;
			this.mainPages.Location = new Point(0, 123);
			this.mainPages.Margin = new Padding(0);
			this.mainPages.Name = "mainPages";
			this.mainPages.Size = new Size(1130, 543);
			this.mainPages.TabStop = false;
			this.mainPages.PageChanged += new EventHandler(this.mainPages_PageChanged);
			this.btnSettings.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnSettings.BackgroundSkin = "";
			this.btnSettings.GlyphSkin = "BtnMenu";
			this.btnSettings.Location = new Point(1000, 5);
			this.btnSettings.Name = "btnSettings";
			this.btnSettings.Size = new Size(30, 30);
			this.btnSettings.TabIndex = 1;
			this.btnSettings.UseSysBackground = false;
			this.btnSettings.Click += new EventHandler(this.btnSettings_Click);
			this.btnUserLogin.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnUserLogin.BackgroundSkin = "";
			this.btnUserLogin.GlyphSkin = "BtnRegister";
			this.btnUserLogin.Location = new Point(1080, 5);
			this.btnUserLogin.Name = "btnUserLogin";
			this.btnUserLogin.Size = new Size(30, 30);
			this.btnUserLogin.TabIndex = 2;
			this.btnUserLogin.UseSysBackground = false;
			this.btnUserLogin.Click += new EventHandler(this.btnRegister_Click);
			this.btnBuyNow.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnBuyNow.BackgroundSkin = "";
			this.btnBuyNow.GlyphSkin = "btnBuyicon";
			this.btnBuyNow.Location = new Point(1040, 5);
			this.btnBuyNow.Name = "btnBuyNow";
			this.btnBuyNow.Size = new Size(30, 30);
			this.btnBuyNow.TabIndex = 5;
			this.btnBuyNow.UseSysBackground = false;
			this.btnBuyNow.Click += new EventHandler(this.btnBuy_Click);
			this.btnFeedback.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.btnFeedback.BackgroundSkin = "";
			this.btnFeedback.GlyphSkin = "BtnFeedBack";
			this.btnFeedback.Location = new Point(920, 5);
			this.btnFeedback.Name = "btnFeedback";
			this.btnFeedback.Size = new Size(30, 30);
			this.btnFeedback.TabIndex = 5;
			this.btnFeedback.UseSysBackground = false;
			this.btnFeedback.Visible = false;
			this.btnFeedback.Click += new EventHandler(this.btnFeedback_Click);
			this.imgLogo.Location = new Point(460, 5);
			this.imgLogo.Name = "imgLogo";
			this.imgLogo.Size = new Size(96, 28);
			this.imgLogo.SkinName = "imgMainLogo";
			this.lblIConTitle.Font = new Font("Tahoma", 10.5f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lblIConTitle.ForeColor = Color.FromArgb(224, 0, 0, 0);
			this.lblIConTitle.Location = new Point(369, 8);
			this.lblIConTitle.TextAlign = ContentAlignment.MiddleCenter;
			this.lblIConTitle.Name = "lblIConTitle";
			this.lblIConTitle.Size = new Size(392, 23);
			this.lblIConTitle.Text = "- Transfer";
			this.pnlStart.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.pnlStart.BackgroundSkin = "imgStartBackground";
			this.pnlStart.GControls.Add(this.pnlStartiPhone);
			this.pnlStart.GControls.Add(this.imgStartImage);
			this.pnlStart.GControls.Add(this.labStartTitle);
			this.pnlStart.GControls.Add(this.labSelectInfo);
			this.pnlStart.GControls.Add(this.pnlStartAndroid);
			this.pnlStart.Location = new Point(0, 37);
			this.pnlStart.Name = "pnlStart";
			this.pnlStart.Size = new Size(1130, 630);
			this.pnlStartiPhone.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.pnlStartiPhone.BackgroundSkin = "imgStartiPhone(Normal)";
			this.pnlStartiPhone.GControls.Add(this.labiPhone);
			this.pnlStartiPhone.GControls.Add(this.labiPhoneInfo);
			this.pnlStartiPhone.Location = new Point(268, 241);
			this.pnlStartiPhone.MaximumSize = new Size(232, 264);
			this.pnlStartiPhone.MinimumSize = new Size(232, 264);
			this.pnlStartiPhone.Name = "pnlStartiPhone";
			this.pnlStartiPhone.Size = new Size(232, 264);
			this.pnlStartiPhone.TabIndex = 1;
			this.pnlStartiPhone.Click += new EventHandler(this.pnlStartiPhone_Click);
			this.pnlStartiPhone.MouseEnter += new EventHandler(this.pnlStartBtn_MouseEnter);
			this.pnlStartiPhone.MouseLeave += new EventHandler(this.pnlStartBtn_MouseLeave);
			this.labiPhone.AutoSize = true;
			this.labiPhone.Font = new Font("Tahoma", 24f);
			this.labiPhone.ForeColor = Color.White;
			this.labiPhone.Location = new Point(32, 28);
			this.labiPhone.Name = "labiPhone";
			this.labiPhone.Size = new Size(112, 39);
			this.labiPhone.TabIndex = 2;
			this.labiPhone.Text = "iPhone";
			this.labiPhone.Click += new EventHandler(this.pnlStartiPhone_Click);
			this.labiPhoneInfo.AutoHeight = true;
			this.labiPhoneInfo.AutoSize = true;
			this.labiPhoneInfo.ForeColor = Color.White;
			this.labiPhoneInfo.Location = new Point(36, 71);
			this.labiPhoneInfo.MaximumSize = new Size(160, 0);
			this.labiPhoneInfo.MinimumSize = new Size(160, 0);
			this.labiPhoneInfo.Name = "labiPhoneInfo";
			this.labiPhoneInfo.Size = new Size(160, 28);
			this.labiPhoneInfo.TabIndex = 2;
			this.labiPhoneInfo.Text = "Manage your multimedia files";
			this.labiPhoneInfo.Click += new EventHandler(this.pnlStartiPhone_Click);
			this.imgStartImage.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.imgStartImage.Location = new Point(500, 116);
			this.imgStartImage.MaximumSize = new Size(611, 368);
			this.imgStartImage.MinimumSize = new Size(611, 368);
			this.imgStartImage.Name = "imgStartImage";
			this.imgStartImage.Size = new Size(611, 368);
			this.imgStartImage.SkinName = "imgStartImage";
			this.labStartTitle.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.labStartTitle.AutoSize = true;
			this.labStartTitle.Font = new Font("Tahoma", 20.5f, FontStyle.Bold);
			this.labStartTitle.Location = new Point(60, 128);
			this.labStartTitle.Name = "labStartTitle";
			this.labStartTitle.Size = new Size(492, 34);
			this.labStartTitle.Text = "Manager your phont from your PC";
			this.labStartTitle.WordWrap = false;
			this.labSelectInfo.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.labSelectInfo.AutoSize = true;
			this.labSelectInfo.Font = new Font("Tahoma", 10.5f);
			this.labSelectInfo.Location = new Point(64, 205);
			this.labSelectInfo.Name = "labSelectInfo";
			this.labSelectInfo.Size = new Size(251, 17);
			this.labSelectInfo.Text = "Select the type of device you are using:";
			this.labSelectInfo.WordWrap = false;
			this.pnlStartAndroid.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.pnlStartAndroid.BackgroundSkin = "imgStartAndroid(Normal)";
			this.pnlStartAndroid.GControls.Add(this.labAndroid);
			this.pnlStartAndroid.GControls.Add(this.labAndroidInfo);
			this.pnlStartAndroid.Location = new Point(52, 241);
			this.pnlStartAndroid.MaximumSize = new Size(232, 264);
			this.pnlStartAndroid.MinimumSize = new Size(232, 264);
			this.pnlStartAndroid.Name = "pnlStartAndroid";
			this.pnlStartAndroid.Size = new Size(232, 264);
			this.pnlStartAndroid.Click += new EventHandler(this.pnlStartAndroid_Click);
			this.pnlStartAndroid.MouseEnter += new EventHandler(this.pnlStartBtn_MouseEnter);
			this.pnlStartAndroid.MouseLeave += new EventHandler(this.pnlStartBtn_MouseLeave);
			this.labAndroid.AutoSize = true;
			this.labAndroid.Font = new Font("Tahoma", 24f);
			this.labAndroid.ForeColor = Color.White;
			this.labAndroid.Location = new Point(32, 28);
			this.labAndroid.Name = "labAndroid";
			this.labAndroid.Size = new Size(126, 39);
			this.labAndroid.Text = "Android";
			this.labAndroid.Click += new EventHandler(this.pnlStartAndroid_Click);
			this.labAndroidInfo.AutoHeight = true;
			this.labAndroidInfo.AutoSize = true;
			this.labAndroidInfo.ForeColor = Color.White;
			this.labAndroidInfo.Location = new Point(36, 71);
			this.labAndroidInfo.MaximumSize = new Size(160, 0);
			this.labAndroidInfo.MinimumSize = new Size(160, 0);
			this.labAndroidInfo.Name = "labAndroidInfo";
			this.labAndroidInfo.Size = new Size(160, 28);
			this.labAndroidInfo.TabIndex = 1;
			this.labAndroidInfo.Text = "Seamlessly transfer files between PC and phone";
			this.labAndroidInfo.Click += new EventHandler(this.pnlStartAndroid_Click);
			this.dtDevices.BackgroundSkin = "TBToDeviceTootpis";
			this.dtDevices.Location = new Point(2, 101);
			this.dtDevices.Name = "dtDevices";
			this.dtDevices.OpType = OperateType.DeviceToDevice;
			this.dtDevices.Padding = new Padding(8);
			this.dtDevices.Size = new Size(210, 102);
			this.dtDevices.TabIndex = 4;
			this.dtDevices.TabStop = true;
			this.dtDevices.Visible = false;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.ClientSize = new Size(1130, 666);
			this.Font = new Font("Tahoma", 9f);
			this.ForeColor = Color.FromArgb(69, 69, 69);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.FullSkin = true;
			base.GControls.Add(this.pnlGuide);
			base.GControls.Add(this.mainPages);
			base.GControls.Add(this.btnUserLogin);
			base.GControls.Add(this.btnSettings);
			base.GControls.Add(this.btnFeedback);
			base.GControls.Add(this.dtDevices);
			base.GControls.Add(this.btnBuyNow);
			base.GControls.Add(this.lblIConTitle);
			base.GControls.Add(this.pnlStart);
			base.MaximizeBox = false;
			this.MinimumSize = new Size(1130, 666);
			base.Name = "MainForm";
			base.Padding = new Padding(0, 37, 0, 0);
			base.SizeGripStyle = SizeGripStyle.Hide;
			base.SkinName = "MainForm";
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = " ";
			base.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
			base.Shown += new EventHandler(this.MainForm_Shown);
			base.SizeChanged += new EventHandler(this.MainForm_SizeChanged);
			this.pnlGuide.ResumeLayout(false);
			this.pnlDeviceInfo.ResumeLayout(false);
			((ISupportInitialize)this.imgSplite).EndInit();
			this.pnlDeviceName.ResumeLayout(false);
			this.pnlDeviceName.PerformLayout();
			this.gPanel1.ResumeLayout(false);
			this.gPanel1.PerformLayout();
			((ISupportInitialize)this.imgDeviceIcn).EndInit();
			((ISupportInitialize)this.mainPages).EndInit();
			((ISupportInitialize)this.imgLogo).EndInit();
			this.pnlStart.ResumeLayout(false);
			this.pnlStart.PerformLayout();
			this.pnlStartiPhone.ResumeLayout(false);
			this.pnlStartiPhone.PerformLayout();
			((ISupportInitialize)this.imgStartImage).EndInit();
			this.pnlStartAndroid.ResumeLayout(false);
			this.pnlStartAndroid.PerformLayout();
			base.ResumeLayout(false);
			this.menuStripMain = new MenuStrip();
			this.mainToolStripMenuItem = new ToolStripMenuItem();
			this.mainPurchase = new ToolStripMenuItem();
			this.mainRegister = new ToolStripMenuItem();
			this.mainStripSeparator1 = new ToolStripSeparator();
			this.mainHide = new ToolStripMenuItem();
			this.mainStripSeparator2 = new ToolStripSeparator();
			this.mainQuit = new ToolStripMenuItem();
			this.windowToolStripMenuItem = new ToolStripMenuItem();
			this.windowMinimize = new ToolStripMenuItem();
			this.windowStripSeparator1 = new ToolStripSeparator();
			this.windowProgram = new ToolStripMenuItem();
			this.helpToolStripMenuItem = new ToolStripMenuItem();
			this.helpSupportCenter = new ToolStripMenuItem();
			this.menuStripMain.Items.AddRange(new ToolStripItem[]
			{
				this.mainToolStripMenuItem,
				this.windowToolStripMenuItem,
				this.helpToolStripMenuItem
			});
			this.menuStripMain.Location = new Point(0, 30);
			this.menuStripMain.Name = "menuStripMain";
			this.menuStripMain.Size = new Size(916, 25);
			this.menuStripMain.TabIndex = 0;
			this.menuStripMain.Text = "menuStripMain";
			this.mainToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.mainPurchase,
				this.mainRegister,
				this.mainStripSeparator1,
				this.mainHide,
				this.mainStripSeparator2,
				this.mainQuit
			});
			this.mainToolStripMenuItem.Name = "mainToolStripMenuItem";
			this.mainToolStripMenuItem.Size = new Size(108, 21);
			this.mainToolStripMenuItem.Text = "MainMenuItem";
			this.mainPurchase.Name = "mainPurchase";
			this.mainPurchase.Size = new Size(263, 22);
			this.mainPurchase.Text = "Purchase";
			this.mainPurchase.Click += new EventHandler(this.btnBuy_Click);
			this.mainStripSeparator1.Name = "mainStripSeparator1";
			this.mainStripSeparator1.Size = new Size(260, 6);
			this.mainRegister.Name = "mainRegister";
			this.mainRegister.Size = new Size(263, 22);
			this.mainRegister.Text = "Register";
			this.mainRegister.Click += new EventHandler(this.btnRegister_Click);
			this.mainStripSeparator2.Name = "mainStripSeparator2";
			this.mainStripSeparator2.Size = new Size(260, 6);
			this.mainHide.Name = "mainHide";
			this.mainHide.Size = new Size(263, 22);
			this.mainHide.Tag = "MacSystemMenu_Hide";
			this.mainHide.Text = "Hide dr.fone-Switch";
			this.mainQuit.Name = "mainQuit";
			this.mainQuit.Size = new Size(263, 22);
			this.mainQuit.Tag = "MacSystemMenu_Quit";
			this.mainQuit.Text = "Quit dr.fone-Switch";
			this.windowToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.windowMinimize,
				this.windowStripSeparator1,
				this.windowProgram
			});
			this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
			this.windowToolStripMenuItem.Size = new Size(67, 21);
			this.windowToolStripMenuItem.Text = "Window";
			this.windowMinimize.Name = "windowMinimize";
			this.windowMinimize.Size = new Size(232, 22);
			this.windowMinimize.Tag = "MacSystemMenu_Minimize";
			this.windowMinimize.Text = "Minimize";
			this.windowStripSeparator1.Name = "windowStripSeparator1";
			this.windowStripSeparator1.Size = new Size(229, 6);
			this.windowProgram.Name = "windowProgram";
			this.windowProgram.Size = new Size(232, 22);
			this.windowProgram.Tag = "MacSystemMenu_Zoom";
			this.windowProgram.Text = "Bring All to Front";
			this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this.helpSupportCenter
			});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new Size(47, 21);
			this.helpToolStripMenuItem.Text = "Help";
			this.helpSupportCenter.Name = "helpSupportCenter";
			this.helpSupportCenter.Size = new Size(238, 22);
			this.helpSupportCenter.Text = "Support Center";
			this.helpSupportCenter.Click += new EventHandler(this.btnSuportCenter_Click);
			base.Controls.Add(this.menuStripMain);
		}

		/// <summary>
		/// Flag values passed to SetThreadExecutionState; Continus on its own means release, and
		/// any combination with System or Display means acquire.
		/// </summary>
		[Flags]
		public enum ExecutionFlag : uint
		{
			System = 1u,
			Display = 2u,
			Continus = 2147483648u
		}
	}
}
