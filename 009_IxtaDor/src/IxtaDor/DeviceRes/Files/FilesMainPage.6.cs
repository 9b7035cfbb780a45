/*
 * Declares, inside the FilesMainPage page class, a flags enum of file operations, private delegate
 * signatures and a comparer that sorts DirOrFileItem list entries by column index and direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.Common;
using WUL.Localization;
using IxtaDor.DeviceRes.MediaCommon;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Files
{
    public partial class FilesMainPage : NavigatePage
    {
        #region Operation Control Enumeration
        /// <summary>
        /// Each value is a separate bit, so permissions can be combined (CanCopy | CanPaste is 40)
        /// and tested with a bitwise AND.
        /// </summary>
        [Flags]
        private enum OperationControl
        {
            None = 0,
            CanOpen = 1,
            CanDelete = 2,
            CanRename = 4,
            CanCopy = 8,
            CanCut = 16,
            CanPaste = 32,
            CanImport = 64,
            CanExport = 128
        }
        #endregion

        #region Delegates

        private delegate void SafePageRead(object sender, List<IDeviceFileInfo> items);
        private delegate void AppendSubDir(FolderTreeNode expandNode, IDeviceFileInfo[] subDirs);
        private delegate void ShowItemsDelegate(FolderTreeNode treeNode, List<DirOrFileItem> items, List<FolderTreeNode> newNodes, bool SelectedTreeNode);
        private delegate void ShowMaskDelegate(bool visiable);
        private delegate void DPasteToPC(string destLocation, bool isMobileDeviceFileCut);
        #endregion

        /// <summary>
        /// Sorts by column index: 0 by Text ignoring case, 1 by TypeText with case counted, 2 by
        /// FileSize and 3 by ModifyTime. Any other index makes the items compare equal.
        /// </summary>
        private class ListViewComparer : IComparer
        {
            private int sortColumIndex;
            private SortOrder sortOrder;
            public ListViewComparer(int sortColumIndex, SortOrder sortOrder)
            {
                this.sortColumIndex = sortColumIndex;
                this.sortOrder = sortOrder;
            }
            public int Compare(Object x, Object y)
            {
                int Result;
                // These casts throw InvalidCastException if the sorted list holds anything other
                // than DirOrFileItem.
                DirOrFileItem file1 = (DirOrFileItem)x;
                DirOrFileItem file2 = (DirOrFileItem)y;
                switch (sortColumIndex)
                {
                    case 0:
                        {
                            Result = string.Compare(file1.Text, file2.Text, true);
                            break;
                        }
                    case 1:
                        {
                            Result = string.Compare(file1.TypeText, file2.TypeText);
                            break;
                        }
                    case 2:
                        {
                            Result = file1.FileSize.CompareTo(file2.FileSize);
                            break;
                        }
                    case 3:
                        {
                            Result = file1.ModifyTime.CompareTo(file2.ModifyTime);
                            break;
                        }
                    default:
                        {
                            Result = 0;
                            break;
                        }
                }
                // Every order except Ascending, None included, reverses the result.
                if (sortOrder != SortOrder.Ascending)
                {
                    Result = -Result;
                }
                return Result;
            }
        }
    }
}
