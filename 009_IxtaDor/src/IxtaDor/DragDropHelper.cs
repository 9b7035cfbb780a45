/*
 * Lets the app be a drag source or clipboard source for files it has not written yet. It gives the
 * shell a hidden, empty placeholder file in the temp folder and watches every ready drive except
 * CD drives for a file of that name to appear. The folder where the copy lands is taken as the
 * drop or paste target. DoDragDrop, StartCopy and StartCut each make a fresh placeholder through
 * StartWatchDrive. fsw_Created removes the copy that lands and refreshes the folder view, then
 * queues DropWorker, which calls the drag or paste callback and decides whether watching goes on.
 * All three modes share the singleton's fields, so a drag and a pending paste can overlap.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.IO;
using System.Threading;

namespace IxtaDor
{
    public class DragDropHelper
    {
        /// <summary>
        /// Kept for DropWorker, which calls its DropCallBack with the target folder when a drag
        /// ends.
        /// </summary>
        private DragData dragData;
        /// <summary>
        /// Set by StartCopy and StartCut, and cleared after the first paste of a cut.
        /// </summary>
        private PasteCallBack pasteCallBack;
        private WorkingMode workingMode;
        /// <summary>
        /// Keeps the last clipboard mode, Copy or Cut. A later drag overwrites workingMode with
        /// DragDrop and then None, but DropWorker still has to tell the paste callback whether the
        /// paste was a cut.
        /// </summary>
        private WorkingMode preWorkingMode;

        /// <summary>
        /// The private constructor and this eagerly built instance give one helper per process, so
        /// every caller shares the same watchers and placeholder names.
        /// </summary>
        private static DragDropHelper instance = new DragDropHelper();
        public static DragDropHelper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Keyed by drive root, or by the home folder under Mono. Entries outlive each operation
        /// and are only retargeted or disabled, except that a drive found unready is disposed and
        /// removed.
        /// </summary>
        Dictionary<string, FileSystemWatcher> watcherList = new Dictionary<string, FileSystemWatcher>();

        /// <summary>
        /// Full temp path of the newest placeholder, whichever mode created it.
        /// </summary>
        private string baitFileFullName = string.Empty;
        /// <summary>
        /// Path of the placeholder now offered on the clipboard, or empty. DropWorker uses its
        /// emptiness to decide whether to stop watching.
        /// </summary>
        private string clipboardBaitFileFullName = string.Empty;
        private string dropLocation = string.Empty;

        #region Drag

        private DragDropHelper()
        {

        }

        /// <summary>
        /// Blocks the calling thread until the drag is dropped or cancelled. A null dragData
        /// returns None without creating a placeholder or watchers.
        /// </summary>
        public DragDropEffects DoDragDrop(DragData dragData)
        {
            this.dragData = dragData;

            // Set before StartWatchDrive so that this placeholder is not recorded as the clipboard
            // one.
            workingMode = WorkingMode.DragDrop;
            if (dragData != null)
            {
                StartWatchDrive();                
                // Shell targets see only the placeholder path as a file drop and move that empty
                // file into their folder. The DragData is also stored under its full type name so
                // targets inside the app can read it.
                DataObject dataobject = new DataObject(DataFormats.FileDrop, new string[] { baitFileFullName });

                dataobject.SetData(typeof(DragData).FullName, dragData);

                return DoDragDrop(dataobject, DragDropEffects.Move);
            }
            return DragDropEffects.None;
        }
        #endregion

        #region Copy & Paste

        /// <summary>
        /// Mode is set before StartWatchDrive so the new placeholder is recorded as the clipboard
        /// one. The clipboard is changed only when a callback is given; otherwise watchers run but
        /// nothing is offered.
        /// </summary>
        public void StartCopy(PasteCallBack pasteCallBack)
        {
            this.pasteCallBack = pasteCallBack;
            this.workingMode = this.preWorkingMode = WorkingMode.Copy;
            StartWatchDrive();

            
            if (pasteCallBack != null && !string.IsNullOrEmpty(baitFileFullName))
            {
                
                Clipboard.SetFileDropList(new System.Collections.Specialized.StringCollection()
                {
                    baitFileFullName
                });
            }
        }

        /// <summary>
        /// Reuses StartCopy's setup and then relabels the mode. DropWorker reads Cut to forget the
        /// clipboard placeholder and callback after the first paste.
        /// </summary>
        public void StartCut(PasteCallBack pasteCallBack)
        {
            StartCopy(pasteCallBack);
            this.workingMode = this.preWorkingMode = WorkingMode.Cut;
        }

        /// <summary>
        /// Returns a copy of the clipboard file list. It returns null when there is no file drop
        /// list, when the list is empty, or when its first entry matches this helper's own
        /// placeholder (case-sensitive), so callers only see files put there by others.
        /// </summary>
        public string[] GetClipboardFiles()
        {
            string[] list = null;
            System.Collections.Specialized.StringCollection files = null;

            if (Clipboard.ContainsFileDropList())
            {
                files = Clipboard.GetFileDropList();
                if (files.Count > 0 && string.Compare(files[0], clipboardBaitFileFullName) != 0)
                {
                    list = new string[files.Count];
                    files.CopyTo(list, 0);
                }
            }
            return list;
        }

        #endregion

        private void StartWatchDrive()
        {
            // The name is month, day, hour, minute and second, e.g. 14:05:09 on 3 March gives
            // "Drag0303140509.mobilego". Two calls in the same second reuse a name, which is why
            // any old file is deleted before creating it.
            string watchFileName = "Drag" + DateTime.Now.ToString("MMddHHmmss") + ".mobilego";
            try
            {
                baitFileFullName = Path.Combine(Path.GetTempPath(), watchFileName);
                // Only copy and cut placeholders are remembered as the clipboard one; a drag's
                // placeholder replaces baitFileFullName alone.
                if (workingMode != WorkingMode.DragDrop)
                {
                    clipboardBaitFileFullName = baitFileFullName;
                }

                // Any failure while making the file is swallowed, and the watchers are still aimed
                // at the new name.
                File.Delete(baitFileFullName);
                FileInfo info = new FileInfo(baitFileFullName);
                using (FileStream stream = info.Create())
                {
                    info.Attributes = FileAttributes.Hidden;
                    stream.Close();
                }
            }
            catch
            {
            }


            string[] drives = System.Environment.GetLogicalDrives();
            // Without drive letters (Mono: "/" alone, which cannot be watched whole) the user's home folder is watched.
            if (Path.VolumeSeparatorChar == '/')
                drives = new string[] { Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) };
            foreach (string driveName in drives)
            {
                try
                {
                    DriveInfo info = new DriveInfo(driveName);
                    // Skips CD drives and drives whose DriveType is 0, which is Unknown.
                    if (info.DriveType != DriveType.CDRom && (int)info.DriveType != 0)
                    {
                        if (info.IsReady)
                        {
                            // One watcher per root, created once and reused. IncludeSubdirectories
                            // lets a drop into any folder on the drive raise Created.
                            if (!watcherList.ContainsKey(driveName))
                            {
                                FileSystemWatcher fsw = new FileSystemWatcher(driveName);
                                fsw.Created += fsw_Created;
                                fsw.IncludeSubdirectories = true;
                                watcherList.Add(driveName, fsw);
                            }
                        }
                        else if (watcherList.ContainsKey(driveName))
                        {//Remove unready drive.
                            watcherList[driveName].Created -= fsw_Created;
                            watcherList[driveName].Dispose();
                            watcherList.Remove(driveName);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure on one drive is logged and the loop moves on to the next drive.
                    ZALRELIN.Common.Loger.WriteLine(e.ToString(), ZALRELIN.Common.LogLevel.Error);
                }
            }

            foreach (KeyValuePair<string, FileSystemWatcher> pair in watcherList)
            {
                try
                {
                    // Every watcher, old or new, is retargeted to the current placeholder name so
                    // only this operation's file triggers Created. Mono keeps the filter a watcher was started
                    // with, so it is stopped first and started again with the new one.
                    pair.Value.EnableRaisingEvents = false;
                    pair.Value.Filter = watchFileName;
                    if (!pair.Value.EnableRaisingEvents)
                    {
                        pair.Value.EnableRaisingEvents = true;
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine("<DragDrop> StartWatchDrive Error: " + e.Message);
                    System.Diagnostics.Trace.WriteLine(e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Disables all watchers without disposing them. If a clipboard placeholder was offered, a
        /// single-space text replaces it on the clipboard; clipboardBaitFileFullName itself is
        /// kept.
        /// </summary>
        public void Clear()
        {
            StopWatchDrive();
            if (!string.IsNullOrEmpty(clipboardBaitFileFullName))
            {
                Global.ClipboardSetText(" ");
            }
        }

        /// <summary>
        /// Watchers stay in watcherList, so the next StartWatchDrive only has to re-enable them.
        /// </summary>
        private void StopWatchDrive()
        {
            foreach (KeyValuePair<string, FileSystemWatcher> pair in watcherList)
            {
                pair.Value.EnableRaisingEvents = false;
            }
        }

        /// <summary>
        /// Called after a drag completes. It points every watcher back at the clipboard placeholder
        /// so a pending paste is still detected; with no clipboard placeholder the filters are left
        /// as they are.
        /// </summary>
        private void ResetWatchFile()
        {
            if (!string.IsNullOrEmpty(clipboardBaitFileFullName))
            {
                string fileName = Global.GetFileName(clipboardBaitFileFullName);
                foreach (KeyValuePair<string, FileSystemWatcher> pair in watcherList)
                {
                    pair.Value.Filter = fileName;
                }
            }
        }

        /// <summary>
        /// Runs on a watcher thread for any file matching the current filter under a watched root.
        /// That file is a copy of the placeholder, so it is deleted straight away.
        /// </summary>
        private void fsw_Created(object sender, FileSystemEventArgs e)
        {
            try
            {
                dropLocation = e.FullPath;
                try
                {
                    File.Delete(dropLocation);
                }
                catch (IOException)
                {
                    // An IOException, such as the copy still being held open by the process
                    // writing it, gets one retry after 200 ms. A second failure is ignored and the
                    // drop is still reported.
                    try
                    {
                        Thread.Sleep(200);
                        File.Delete(dropLocation);
                    }
                    catch
                    {
                    }
                }

                // An event for the placeholder's own temp path stops here without any callback.
                if (dropLocation == baitFileFullName)
                {
                    return;
                }

                string targetFolder = Global.GetDirectoryName(dropLocation);
                if (ZALRELIN.Common.OSUtils.IsVistaOrUp)
                {
                    // Asks the shell to refresh the target folder so the removed placeholder drops
                    // out of its view.
                    SHChangeNotify(HChangeNotifyEventID.SHCNE_UPDATEDIR, HChangeNotifyFlags.SHCNF_PATHW, targetFolder, IntPtr.Zero);
                }
                // The callback runs on the thread pool so the watcher's event thread returns at
                // once; the folder path travels as the state object.
                ThreadPool.QueueUserWorkItem(DropWorker, targetFolder);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }

        private void DropWorker(object state)
        {
            if (state != null)
            {
                string targetFolder = state.ToString();
                // Every mode other than DragDrop, including None after a drag has ended, goes to
                // the paste callback. Whether it was a cut comes from preWorkingMode, not
                // workingMode.
                if (workingMode != WorkingMode.DragDrop)
                {
                    if (pasteCallBack != null)
                    {
                        pasteCallBack(targetFolder, preWorkingMode == WorkingMode.Cut);
                    }
                }
                else if (dragData != null && dragData.DropCallBack != null)
                {
                    dragData.DropCallBack(targetFolder);
                }

                // The folder is refreshed again once the callback has returned.
                if (ZALRELIN.Common.OSUtils.IsVistaOrUp)
                    SHChangeNotify(HChangeNotifyEventID.SHCNE_UPDATEDIR, HChangeNotifyFlags.SHCNF_PATHW, targetFolder, IntPtr.Zero);

                // After a drag, watchers go back to the clipboard placeholder. After a cut, the
                // placeholder and callback are forgotten so a second paste reports nothing.
                if (workingMode == WorkingMode.DragDrop)
                {
                    ResetWatchFile();
                }
                else if (workingMode == WorkingMode.Cut)
                {
                    clipboardBaitFileFullName = string.Empty;
                    pasteCallBack = null;
                }

                // A finished cut leaves no clipboard placeholder, so the file is deleted and
                // watching stops. A Copy keeps watching so each further paste fires again. A drag
                // made while a copy is pending keeps watching because the clipboard placeholder is
                // still set.
                if (workingMode != WorkingMode.Copy && string.IsNullOrEmpty(clipboardBaitFileFullName))
                {
                    File.Delete(baitFileFullName);
                    StopWatchDrive();
                }

                if (workingMode == WorkingMode.DragDrop)
                {
                    workingMode = WorkingMode.None;
                }
            }
        }

        #region  drag

        /// <summary>
        /// Minimal COM drag source handed to ole32's DoDragDrop; the OLE loop polls it while the
        /// mouse moves.
        /// </summary>
        private class DropSource : IDropSource
        {
            // These constants are returned by the GiveFeedback or QueryContinueDrag methods to indicate success.
            public const int DRAGDROP_S_DROP = 0x00040100;
            public const int DRAGDROP_S_CANCEL = 0x00040101;
            public const int DRAGDROP_S_USEDEFAULTCURSORS = 0x00040102;

            // These constants are returned by the COM methods in question if they are called with a NULL pointer as the DataObject parameter.
            public const int DV_E_DVASPECT = unchecked((int)0x8004006B);
            public const int DV_E_FORMATETC = unchecked((int)0x80040064);
            public const int DV_E_TYMED = unchecked((int)0x80040069);
            public const int E_FAIL = unchecked((int)0x80004005);

            // These constants describe what information is valid in the FILEDESCRIPTOR structure.
            public const uint FD_CREATETIME = 0x00000008;
            public const uint FD_WRITESTIME = 0x00000020;
            public const uint FD_FILESIZE = 0x00000040;

            // This constant is returned when OLE is unable to create a hot drag (e.g., if we don't support CF_ENHMETAFILE).
            public const int OLE_E_ADVISENOTSUPPORTED = unchecked((int)0x80040003);

            // Boolean values.
            public const int S_OK = 0;
            public const int S_FALSE = 1;
            public const int VARIANT_FALSE = 0;
            public const int VARIANT_TRUE = -1;

            [Flags]
            enum DragDropKeyStates
            {
                None = 0,
                LeftMouseButton = 0x1,
                RightMouseButton = 0x2,
                ShiftKey = 0x4,
                ControlKey = 0x8,
                MiddleMouseButton = 0x10,
                AltKey = 0x20
            }

            /// <summary>
            /// Example: grfKeyState 0x8 (Ctrl held, left button up) with no Escape returns
            /// DRAGDROP_S_DROP. 0x9 keeps dragging with S_OK.
            /// </summary>
            public int QueryContinueDrag(int fEscapePressed, uint grfKeyState)
            {
                bool stopDrag = fEscapePressed != 0;
                DragDropKeyStates keyStates = (DragDropKeyStates)grfKeyState;

                if (stopDrag)
                {
                    // Drag cancelled - either escape key pressed or right mouse button pressed during drag.
                    return DRAGDROP_S_CANCEL;
                }
                else if ((keyStates & DragDropKeyStates.LeftMouseButton) == 0)
                {
                    // Drop!
                    return DRAGDROP_S_DROP;
                }
                else
                {
                    return S_OK;
                }
            }

            /// <summary>
            /// Lets OLE draw its standard cursors for every effect.
            /// </summary>
            public int GiveFeedback(uint dwEffect)
            {
                return DRAGDROP_S_USEDEFAULTCURSORS;
            }
        }

        /// <summary>
        /// PreserveSig false turns a failing HRESULT into an exception, which the private wrapper
        /// below catches. finalEffect is a one-element array that receives the chosen effect.
        /// </summary>
        [DllImport("ole32.dll", PreserveSig = false)]
        static extern void DoDragDrop(
            System.Runtime.InteropServices.ComTypes.IDataObject dataObject,

            IDropSource dropSource,
            int allowedEffects,
            int[] finalEffect);

        [Flags]
        enum HChangeNotifyEventID
        {
            SHCNE_ALLEVENTS = 0x7FFFFFFF,
            SHCNE_ASSOCCHANGED = 0x08000000,
            SHCNE_ATTRIBUTES = 0x00000800,
            SHCNE_CREATE = 0x00000002,
            SHCNE_DELETE = 0x00000004,
            SHCNE_DRIVEADD = 0x00000100,
            SHCNE_DRIVEADDGUI = 0x00010000,
            SHCNE_DRIVEREMOVED = 0x00000080,
            SHCNE_EXTENDED_EVENT = 0x04000000,
            SHCNE_FREESPACE = 0x00040000,
            SHCNE_MEDIAINSERTED = 0x00000020,
            SHCNE_MEDIAREMOVED = 0x00000040,
            SHCNE_MKDIR = 0x00000008,
            SHCNE_NETSHARE = 0x00000200,
            SHCNE_NETUNSHARE = 0x00000400,
            SHCNE_RENAMEFOLDER = 0x00020000,
            SHCNE_RENAMEITEM = 0x00000001,
            SHCNE_RMDIR = 0x00000010,
            SHCNE_SERVERDISCONNECT = 0x00004000,
            SHCNE_UPDATEDIR = 0x00001000,
            SHCNE_UPDATEIMAGE = 0x00008000
        }

        [Flags]
        enum HChangeNotifyFlags
        {
            SHCNF_DWORD = 0x0003,
            SHCNF_IDLIST = 0x0000,
            SHCNF_PATHA = 0x0001,
            SHCNF_PATHW = 0x0005,
            SHCNF_PRINTERA = 0x0002,
            SHCNF_PRINTERW = 0x0006,
            SHCNF_FLUSH = 0x1000,
            SHCNF_FLUSHNOWAIT = 0x2000
        }

        /// <summary>
        /// SHCNF_PATHW tells the shell that dwItem1 is a wide-character path, which matches the
        /// LPWStr marshaling.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern void SHChangeNotify(
            HChangeNotifyEventID wEventId,
            HChangeNotifyFlags uFlags,
            [In, MarshalAs(UnmanagedType.LPWStr)] string dwItem1,
            IntPtr dwItem2);

        /// <summary>
        /// Runs the OLE drag loop on the calling thread. finalEffect stays 0 (None) if the call
        /// throws otherwise than for a missing ole32, since the exception is only traced.
        /// </summary>
        private DragDropEffects DoDragDrop(System.Runtime.InteropServices.ComTypes.IDataObject dataObject, DragDropEffects allowedEffects)
        {
            // Each drag gets a new DropSource; it holds no state between polls.
            IDropSource dropSource = new DropSource();

            int[] finalEffect = new int[1];

            try
            {
                // Blocks here until the drop or cancel that DropSource signals.
                DoDragDrop(dataObject, dropSource, (int)allowedEffects, finalEffect);
            }
            catch (DllNotFoundException)
            {
                // No ole32 (Mono): WinForms' own drag loop, which on Windows calls the same OLE function.
                finalEffect[0] = (int)(Form.ActiveForm ?? Application.OpenForms[0]).DoDragDrop(dataObject, allowedEffects);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message);
            }
            return (DragDropEffects)finalEffect[0];
        }

        /// <summary>
        /// COM's IDropSource, declared under its interface GUID. PreserveSig keeps each int return
        /// as the raw HRESULT sent back to OLE.
        /// </summary>
        [ComImport]
        [Guid("00000121-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IDropSource
        {
            [PreserveSig]
            int QueryContinueDrag(
            int fEscapePressed,

            uint grfKeyState);

            [PreserveSig]
            int GiveFeedback(uint dwEffect);
        }

        #endregion

        /// <summary>
        /// None is the state after a drag has finished. Copy and Cut are also stored in
        /// preWorkingMode.
        /// </summary>
        private enum WorkingMode
        {
            None = 0,
            DragDrop = 1,
            Copy = 2,
            Cut = 3
        }
    }

    /// <summary>
    /// Rides in the drag data object. DropCallBack receives the folder where the placeholder
    /// landed.
    /// </summary>
    public class DragData
    {
        public object UserData
        {
            get;
            set;
        }

        public DragDropCallBack DropCallBack
        {
            get;
            set;
        }
    }
}
