/*
 * Reads contacts out of the Windows address book through native functions in WSWab.dll and pushes
 * them onto a mobile device one at a time. For each contact, the native side writes a temporary
 * .vcf file, ImportEntry parses it and adds it to the device, and the device's contact list is
 * saved before progress is reported. Init loads the native address book and Dispose unloads it.
 * GetContactsCount calls Init itself, so ImportContactsToDevice needs no separate load call. File
 * names of vCards whose import failed collect in importErrorFiles, which is handed to the
 * completion callback.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ZALRELIN.Device;
using ZALRELIN.UI.DeviceResources.Contacts.vCards;
using IxtaDor.DeviceRes.Information.Contact.vCards;
using System.Diagnostics;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class OutlookExpress : OutlookHelper
    {
        #region import from WSWab.dll
        /// <summary>
        /// Object kinds the native WSWabObjType can report for an entry. Numbering starts at 1 and
        /// each later member is one higher, so the order must stay in step with the native values.
        /// </summary>
        public enum MApiType
        {
            MAPI_STORE = 1,
            MAPI_ADDRBOOK,
            MAPI_FOLDER,
            MAPI_ABCONT,
            MAPI_MESSAGE,
            MAPI_MAILUSER,
            MAPI_ATTACH,
            MAPI_DISTLIST,
            MAPI_PROFSECT,
            MAPI_STATUS,
            MAPI_SESSION,
            MAPI_FORMINFO
        }

        /// <summary>
        /// Mirrors the Win32 SYSTEMTIME layout: eight consecutive 16-bit fields in this exact
        /// order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SYSTEMTIME
        {
            public UInt16 wYear;
            public UInt16 wMonth;
            public UInt16 wDayOfWeek;
            public UInt16 wDay;
            public UInt16 wHour;
            public UInt16 wMinute;
            public UInt16 wSecond;
            public UInt16 wMilliseconds;
        }

        /// <summary>
        /// Sequential layout with Unicode string fields for marshalling to native code, so field
        /// order and field types must match what the native side expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct AddressBook
        {
            public string m_strDispName;
            public string m_strNickName;
            public Int32 m_iGender;
            public SYSTEMTIME m_stBirthday;
            public string m_strRegion;

            public string m_strOrganization;
            public string m_strDepartment;
            public string m_strPosition;

            public string m_strMobilePhoneNumber;
            public string m_strOfficePhoneNumber;
            public string m_strOfficeFaxNumber;
            public string m_strHomePhoneNumber;
            public string m_strHomeFaxNumber;
        }
        
        /// <summary>
        /// ExactSpelling keeps the runtime from looking for A or W suffixed export names, so each
        /// EntryPoint must match the DLL export exactly.
        /// </summary>
        [DllImport("WSWab.dll", EntryPoint = "WSWabLoad", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern bool WSWabLoad();
        [DllImport("WSWab.dll", EntryPoint = "WSExpressExt", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern bool WSExpressExt();
        [DllImport("WSWab.dll", EntryPoint = "WSWabSize", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern int WSWabSize();
        [DllImport("WSWab.dll", EntryPoint = "WSWabObjType", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern MApiType WSWabObjType(int dwIndex);
        /// <summary>
        /// The target path is marshalled as an ANSI string, and the returned bool is the native
        /// write result.
        /// </summary>
        [DllImport("WSWab.dll", EntryPoint = "WSWabWrite", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern bool WSWabWrite(int dwIndex, [MarshalAs(UnmanagedType.LPStr)]string szFile);
        [DllImport("WSWab.dll", EntryPoint = "WSWabUnLoad", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern void WSWabUnLoad();

        //add vcard to contact
        [DllImport("WSWab.dll", EntryPoint = "WSWabImportVcard", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern void WSWabImportVcard([MarshalAs(UnmanagedType.LPStr)]string path);

        [DllImport("WSWab.dll", EntryPoint = "WSWabCreateContact", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern void WSWabCreateContact(IntPtr pAddressEntry);
        #endregion

        /// <summary>
        /// Answers directly from the native check, without calling Init first.
        /// </summary>
        public override bool IsOutlookExists()
        {
            return WSExpressExt();
        }

        /// <summary>
        /// Loads the native address book on each call. If loading fails the count is 0, which makes
        /// ImportContactsToDevice run no iterations.
        /// </summary>
        public override int GetContactsCount()
        {
            if (!Init())
                return 0;
            else
                return WSWabSize();
        }

        public override bool SaveContact2VCard(int index, string vCardFilePath)
        {
            // Distribution lists are skipped: no file is written for them and the method still
            // returns true. Any other entry type is written by the native side.
            MApiType apiType = WSWabObjType(index);

            bool bRet = true;
            if (apiType != MApiType.MAPI_DISTLIST)
            {
                bRet = WSWabWrite(index, vCardFilePath);
            }
            return bRet ;
        }

        /// <summary>
        /// Unloads the native address book. ImportContactsToDevice calls this at the end or on
        /// cancel, so a later count or export needs Init again.
        /// </summary>
        public override void Dispose()
        {
            WSWabUnLoad();
        }
        public void AddNewContact(string vcardPath)
        {
            WSWabImportVcard(vcardPath);
        }
        /// <summary>
        /// File names of vCards whose import reported any state other than Success. The list is
        /// created on the first failure, so it stays null when every import succeeds.
        /// </summary>
        private List<string> importErrorFiles;
        public override bool Init()
        {
            return WSWabLoad();
        }

        public override void ImportContactsToDevice(IMobileDevice device, string accountName, string accountType, SyncCompletedHandler OnCompleted, CancelableProgressChangedEventHandler<AndroidCancelableProgressEventArgs> OnProgressChanged)
        {
            // Temporary folder for the per-contact .vcf files. It is wiped and recreated so files
            // from an earlier run cannot be imported again; errors here are only traced and the
            // import still goes ahead.
            string tempDir =System.IO.Path.Combine(TGConfig.MyAppDataPath, "ImportContactVcardFile");
            try
            {
                if (System.IO.Directory.Exists(tempDir))
                    System.IO.Directory.Delete(tempDir, true);

                System.IO.Directory.CreateDirectory(tempDir);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.StackTrace + "\r\n" + ex.Message);
            }

            try
            {
                int totalCount = -1;
                totalCount = GetContactsCount();
                // MaxImportCount caps the import when positive, and the cap never exceeds what the
                // address book holds. With a cap of 100 and 40 contacts, 40 are imported; with a
                // cap of 0, all 40 are.
                int count = (ContactPage.MaxImportCount > 0 ? ContactPage.MaxImportCount : totalCount);
                if (count > totalCount)
                    count = totalCount;
                for (int i = 0; i <= count - 1; i++)
                {
                    // Files are named by index, for example 0.vcf and 1.vcf, so each contact has
                    // its own file in the temporary folder.
                    string filePath = System.IO.Path.Combine(tempDir, i.ToString() + ".vcf");
                    SaveContact2VCard(i, filePath);
                    // A new ImportEntry is made per contact, each hooked to importEntry_Imported
                    // so failures are recorded.
                    IxtaDor.DeviceRes.Information.Contact.vCards.ImportEntry importEntry = new IxtaDor.DeviceRes.Information.Contact.vCards.ImportEntry();
                    importEntry.Imported += new vCardProgressEventHandler(importEntry_Imported);
                    importEntry.Import(new string[] { filePath }, device, accountName, accountType);

                    // save to core
                    ((IMobileListSync)device.ContactManager.Contacts).Save(null, OnItemComplete, null).WaitDone();

                    // set contacts completed
                    AndroidCancelableProgressEventArgs args = new AndroidCancelableProgressEventArgs(i + 1, count, null);
                    // Progress is reported only after the device save has finished. The current
                    // value is 1-based, so the last contact reports count of count.
                    OnProgressChanged(this, args);
                    // The handler sets Cancel to stop: completion is reported as Canceled, the
                    // native book is unloaded and the loop ends early.
                    if (args.Cancel)
                    {
                        SyncCompletedEventArgs tmpArgs = new SyncCompletedEventArgs(null, SyncResult.Canceled, -1, null);
                        OnCompleted(this, tmpArgs);
                        Dispose();
                        return;
                    }
                }

                // ok;
                OnCompleted(this, new SyncCompletedEventArgs(importErrorFiles, SyncResult.OK, -1, null));
                // Unloads the native book after reporting OK; the temporary folder is then
                // removed.
                Dispose();

                if (System.IO.Directory.Exists(tempDir))
                    System.IO.Directory.Delete(tempDir, true);
            }
            catch (Exception err)
            {
                // Any exception from counting, exporting, importing or saving ends the loop and is
                // only written to the trace output; OnCompleted is not called on this path.
                System.Diagnostics.Trace.WriteLine(err.StackTrace + err.Message);
            } 
        }

        private void OnItemComplete(object sender, SyncItemCompletedEventArgs args)
        {
            // A cancelled save leaves the counter untouched.
            if (args.Cancelled)
                return;

            // Each completed save passes 1 to RegisterHelper.Commit under the key returned for
            // "Information".
            ZALRELIN.UI.Main.RegisterHelper.Commit(ZALRELIN.UI.Main.RegisterHelper.GetCurrentKey("Information"), 1);
        }

        private void importEntry_Imported(object sender, ProgressArgs e)
        {
            // Any state other than Success counts as a failure and adds the vCard's file name to
            // the list passed to OnCompleted.
            if (e.State != ProgressState.Success)
            {
                if (importErrorFiles == null)
                    importErrorFiles = new List<string>();
                importErrorFiles.Add(e.vCardFileName);
            }
        }
    }
}
