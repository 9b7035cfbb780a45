/*
 * Builds phone-number lookup maps for contacts, formats contact display names in two name orders,
 * and does small string conversions for recipient text. The three Init methods each start a fresh
 * SortedDictionary and pass contacts through AddMap. AddMap gets each display name through
 * GetContactName and ContactNameInno, which give an empty name for removed or failed contacts.
 * Each map key is the lowercased pinyin of the name joined with the number, and only the first
 * entry per key is kept. The no-style GetContactName overload reads the name-order flag from
 * TGConfig.AppConfig on every call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class SMSUtil
    {
        /// <summary>
        /// Removes every occurrence of "System Group:" and then trims the result. Null or empty
        /// input is returned unchanged.
        /// </summary>
        public static string FilterSystomGroupNameString(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            else
            {
                input = input.Replace("System Group:", "").Trim();
                return input;
            }
        }
        /// <summary>
        /// Maps every contact in the list without any group filter. A null or empty list yields an
        /// empty map.
        /// </summary>
        public static SortedDictionary<string, NumberMap> InitPinYinMap(IContactList contacts, bool typeUse)
        {
            SortedDictionary<string, NumberMap> pinyinContactMap = new SortedDictionary<string, NumberMap>();
            if (contacts != null && contacts.Count > 0)
            {
                foreach (IContact contact in contacts)
                {
                    AddMap(contact, pinyinContactMap);
                }
            }
            return pinyinContactMap;
        }

        /// <summary>
        /// Only contacts whose Groups contain groupId are mapped. A groupId of -1, or a null or
        /// empty list, yields an empty map.
        /// </summary>
        public static SortedDictionary<string, NumberMap> InitGroupPinYinMap(IContactList contacts, int groupId)
        {
            SortedDictionary<string, NumberMap> pinyinContactMap = new SortedDictionary<string, NumberMap>();
            if (contacts != null && contacts.Count > 0 && groupId != -1)
            {
                foreach (IContact contact in contacts)
                {
                    if (contact.Groups.Contains(groupId))
                    {
                        AddMap(contact, pinyinContactMap);
                    }
                }
            }
            return pinyinContactMap;
        }
        /// <summary>
        /// Maps the given list in the same way as InitPinYinMap. A null or empty list yields an
        /// empty map.
        /// </summary>
        public static SortedDictionary<string, NumberMap> InitFavorMap(List<IContact> contactRows)
        {
            SortedDictionary<string, NumberMap> PinyinContactMap = new SortedDictionary<string, NumberMap>();
            if (contactRows != null && contactRows.Count > 0)
            {
                foreach (IContact contact in contactRows)
                {
                    AddMap(contact, PinyinContactMap);
                }
            }
            return PinyinContactMap;
        }

        /// <summary>
        /// Each phone number with a non-empty Value becomes one entry. Numbers with an empty value
        /// are skipped.
        /// </summary>
        private static void AddMap(IContact contactRow, SortedDictionary<string, NumberMap> PinYinMap)
        {

            foreach (IContactNormalProperty value in contactRow.PhoneNumbers)
            {
                string contactname = GetContactName(contactRow);

                if (!string.IsNullOrEmpty(value.Value))
                {
                    string matchContent = string.Empty;
                    // The text to convert is the contact name followed directly by the number,
                    // with no separator. For example, name "Li" and number "123" give "Li123". A
                    // contact with no usable name contributes only its number.
                    matchContent = contactname + matchContent + value.Value;
                    string matchPinYin = PinyinConverter.Convert(matchContent, PinyinStyles.SpaceSeparated);
                    // These marker sequences are stripped from the converted text before it is
                    // lowercased and used as the key.
                    matchPinYin = matchPinYin.Replace("_$!", "").Replace("!$_", "");
                    // matchContent is reused here to hold the number's label, or an empty string
                    // when there is no label. It becomes the middle field of NumberMap, between
                    // the name and the number.
                    if (!string.IsNullOrEmpty(value.Name))
                    {
                        matchContent = value.Name;
                    }
                    else
                    {
                        matchContent = string.Empty;
                    }
                    AddMap(matchPinYin.ToLower(), new NumberMap(contactname, matchContent, value.Value), PinYinMap);
                }
            }

        }
        /// <summary>
        /// On a duplicate key, the first entry added wins and later ones are silently dropped. Two
        /// contacts with the same name and number therefore collapse into one entry.
        /// </summary>
        private static void AddMap(string value, NumberMap map, SortedDictionary<string, NumberMap> PinYinMap)
        {
            if (!PinYinMap.ContainsKey(value))
            {
                PinYinMap.Add(value, map);
            }
        }

        public static void GetContactFirstLastName(IContact contact, bool isGivenFamilyStyle, out string firstName, out string lastName)
        {
            firstName = string.Empty;
            lastName = string.Empty;
            if (isGivenFamilyStyle)
            {
                if (!string.IsNullOrEmpty(contact.FamilyName))
                {
                    lastName = contact.FamilyName;
                }
                if (!string.IsNullOrEmpty(contact.GivenName))
                {
                    firstName = string.IsNullOrEmpty(firstName) ? contact.GivenName : firstName + " " + contact.GivenName;
                }
                if (string.IsNullOrEmpty(firstName) && string.IsNullOrEmpty(lastName) && !string.IsNullOrEmpty(contact.FullName))
                {
                    firstName = contact.FullName;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(contact.MiddleName))
                {
                    lastName = contact.MiddleName;
                }
                if (!string.IsNullOrEmpty(contact.GivenName))
                {
                    lastName = lastName + contact.GivenName;
                }
                if (!string.IsNullOrEmpty(contact.FamilyName))
                {
                    firstName = contact.FamilyName;
                }
                else if (string.IsNullOrEmpty(lastName) && !string.IsNullOrEmpty(contact.FullName))
                {
                    firstName = contact.FullName;;
                }
            }
        }

        public static string GetContactName(IContact contact)
        {

            // The configuration is read on every call, so a change to the name-order setting
            // applies to the next name built.
            bool isGivenFamilyStyle = TGConfig.AppConfig.System.IsGivenFamilyNameStyle;

            return GetContactName(contact, isGivenFamilyStyle);
        }

        public static string GetContactName(IContact contact, bool isGivenFamilyStyle)
        {
            // ContactNameInno returns either a non-null string or string.Empty, so Trim is safe
            // here. A name made only of whitespace is turned into string.Empty.
            string name = ContactNameInno(contact, isGivenFamilyStyle);
            if (string.IsNullOrEmpty(name.Trim()))
            {
                return string.Empty;
            }
            return name;
        }
        public static string GetGiveName(ZALRELIN.Device.IContact contact)
        {
            if (!string.IsNullOrEmpty(contact.GivenName))
            {
                return contact.GivenName;
            }
            return string.Empty;
        }
        public static string GetFamilyName(ZALRELIN.Device.IContact contact)
        {
            if (!string.IsNullOrEmpty(contact.FamilyName))
            {
                return contact.FamilyName;
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns true only for a non-null contact whose ItemState is neither Removed nor Failed.
        /// </summary>
        public static bool ISDataRowtRowAvailable(IContact row)
        {
            if (row != null && row.ItemState != DataItemState.Removed && row.ItemState != DataItemState.Failed)
                return true;
            else
                return false;
        }
        /// <summary>
        /// In given-family style, the given, middle and family names are joined with single spaces,
        /// so "Ann", "B" and "Lee" give "Ann B Lee". In the other style they are joined family,
        /// middle, given with no separators, giving "LeeBAnn". FullName is used only when all three
        /// parts are empty.
        /// </summary>
        private static string ContactNameInno(IContact contact, bool isGivenFamilyStyle)
        {
            if (!ISDataRowtRowAvailable(contact))
            {
                return string.Empty;
            }
            string result = string.Empty;
            if (isGivenFamilyStyle)
            {
                if (!string.IsNullOrEmpty(contact.GivenName))
                {
                    result = contact.GivenName;
                }
                if (!string.IsNullOrEmpty(contact.MiddleName))
                {
                    result = string.IsNullOrEmpty(result) ? contact.MiddleName : string.Format("{0} {1}", result, contact.MiddleName);
                }
                if (!string.IsNullOrEmpty(contact.FamilyName))
                {
                    result = string.IsNullOrEmpty(result) ? contact.FamilyName : string.Format("{0} {1}", result, contact.FamilyName);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(contact.FamilyName))
                {
                    result += contact.FamilyName;
                }
                if (!string.IsNullOrEmpty(contact.MiddleName))
                {
                    result += contact.MiddleName;
                }
                if (!string.IsNullOrEmpty(contact.GivenName))
                {
                    result += contact.GivenName;
                }
            }
            if (string.IsNullOrEmpty(result) && !string.IsNullOrEmpty(contact.FullName))
            {
                result = contact.FullName;
            }
            return result;
        }

        /// <summary>
        /// Converts full-width characters to half-width. The ideographic space U+3000 (12288)
        /// becomes an ASCII space. Characters U+FF01 to U+FF5E are shifted down by 0xFEE0 (65248)
        /// to ASCII 0x21 to 0x7E; for example, 'Ａ' (65313) becomes 'A' (65). All other characters
        /// are left as they are.
        /// </summary>
        public static string ToDBC(string input)
        {
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i] == 12288)
                {
                    c[i] = (char)32;
                    continue;
                }
                if (c[i] > 65280 && c[i] < 65375)
                    c[i] = (char)(c[i] - 65248);
            }
            return new string(c);
        }

        /// <summary>
        /// A named recipient is written as "\"Ann\"&lt;123&gt;;". With no name, the result is just
        /// "123;".
        /// </summary>
        public static string GetValue(string name, string number)
        {
            string value = "\"{0}\"<{1}>";
            if (string.IsNullOrEmpty(name))
            {
                name = number + ";";
            }
            else
            {
                name = string.Format(value, name, number) + ";";
            }
            return name;
        }

        /// <summary>
        /// This matches GetValue except that a named recipient ends with ";&lt;&gt;", for example
        /// "\"Ann\"&lt;123&gt;;&lt;&gt;". An unnamed recipient still gives "123;".
        /// </summary>
        public static string GetCommonValue(string name, string number)
        {
            string value = "\"{0}\"<{1}>";
            if (string.IsNullOrEmpty(name))
            {
                name = number + ";";
            }
            else
            {
                name = string.Format(value, name, number) + ";<>";
            }
            return name;
        }
    }
}
