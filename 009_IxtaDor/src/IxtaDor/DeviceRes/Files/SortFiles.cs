/*
 * Orders DirOrFileItem entries by name, type, size or modification time while keeping folders and
 * files grouped. reverse flips both the order of the two groups and the order within each group.
 */
using System;
using System.Collections;

namespace IxtaDor.DeviceRes.Files
{
    public class SortFiles:IComparer
    {
        private bool reverse;
        private SortColumn column;

        public SortFiles(bool reverse,SortColumn column)
        {
            this.reverse = reverse;
            this.column = column;
        }
        public int Compare(object x, object y)
        {
            DirOrFileItem fileItem = x as DirOrFileItem;
            DirOrFileItem fileItem1 = y as DirOrFileItem;

            // Items that are null or not DirOrFileItem compare as equal.
            if (fileItem == null || fileItem1==null)
            {
                return 0;
            }

            // set folder always at the top
            if (fileItem.ItemType == FileItemType.Folder && fileItem1.ItemType != FileItemType.Folder)
            {
                // Folders come first only when reverse is false; with reverse they sort after
                // files.
                if (!reverse)
                {
                    return -1;
                }
                return 1;
            }
            else if (fileItem.ItemType != FileItemType.Folder && fileItem1.ItemType == FileItemType.Folder)
            {
                if (!reverse)
                {
                    return 1;
                }
                return -1;
            }
            // end

            string value1 = string.Empty;
            string value2 = string.Empty;

            // Size and ModifyTime return their own comparison directly. Name and Type fall through
            // to the string comparison below. Any other column leaves both strings empty, so the
            // items compare equal.
            switch (column)
            {
                case SortColumn.Name:
                    value1 = fileItem.Text;
                    value2 = fileItem1.Text;
                    break;
                case SortColumn.Size:
                    int result = 0;
                    long size1 = fileItem.FileSize;
                    long size2 = fileItem1.FileSize;
                    result = size1.CompareTo(size2);
                    if (!reverse)
                    {
                        return result;
                    }
                    return -result;
                case SortColumn.Type:
                    value1 = fileItem.TypeText;
                    value2 = fileItem1.TypeText;
                    break;
                case SortColumn.ModifyTime:
                    DateTime datetime1 = fileItem.ModifyTime;
                    DateTime datetime2 = fileItem1.ModifyTime;
                     result = datetime1.CompareTo(datetime2);

                     if (!reverse)
                     {
                         return result;
                     }
                     return -result;
            }

            // Swapping and then comparing value2 with value1 gives ascending order when not
            // reversed and descending otherwise. For a and b unreversed, the swap makes the call
            // Compare(a, b), which is negative, so a comes first. Case is ignored under the
            // current culture.
            if (!reverse)
            {
                string tmp = value1;
                value1 = value2;
                value2 = tmp;
            }
            return string.Compare(value2,value1,StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
