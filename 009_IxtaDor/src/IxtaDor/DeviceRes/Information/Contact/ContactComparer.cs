/*
 * Orders ContactListItem objects for a list view sort; the constructor fixes the column and
 * direction that every Compare call uses.
 */
using System;
using System.Collections;
using System.Windows.Forms;
namespace IxtaDor.DeviceRes.Information.Contact
{
    class ContactComparer : IComparer
    {
        int column;
        SortOrder order;
        public ContactComparer(int column, SortOrder order)
        {
            this.column = column;
            this.order = order;
        }

        public int Compare(object a, object b)
        {
            ContactListItem x = a as ContactListItem;
            ContactListItem y = b as ContactListItem;

            int result = 0;
            // Column 1 compares names and column 2 compares phone numbers, ignoring case under the
            // current culture; any other column leaves result 0, so all rows tie.
            switch (column)
            {
                case 1:
                    result = string.Compare(x.ContactName, y.ContactName, StringComparison.CurrentCultureIgnoreCase);
                    break;
                case 2:
                    result = string.Compare(x.PhoneNumber, y.PhoneNumber, StringComparison.CurrentCultureIgnoreCase);
                    break;
            }
            // Any order other than Ascending, including None, flips the sign.
            if (order != SortOrder.Ascending)
            {
                return -result;
            }

            return result;
        }
    }
}
