/*
 * Read-only record pairing a contact's name with a number and its type label; the values are fixed
 * at construction, and Type is visible only inside the assembly.
 */
using System;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class NumberMap
    {
        String contactName;
        String type;
        String number;

        public NumberMap(String contactName, String type, String number)
        {
            this.contactName = contactName;
            this.type = type;
            this.number = number;
        }

        public String Name
        {
            get { return contactName; }
        }

        internal String Type
        {
            get { return type; }
        }

        public String Number
        {
            get { return number; }
        }
    }

}
