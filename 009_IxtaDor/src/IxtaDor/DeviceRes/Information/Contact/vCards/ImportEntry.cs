/*
 * Reads .vcf files into vCard collections and copies each card into a new contact on a mobile
 * device, mapping names, addresses, phones and other fields to device properties. Import walks the
 * files and their cards, ImportSingle inserts one card, and InsertvCardToDevice creates the
 * contact, fills it through UpdateContactProperty and attaches it to groups, creating any group
 * that is missing. Progress goes out through the Imported event after each card, and a handler can
 * set Cancel to stop the run. The device field set by Import is also used for label lookups, so
 * Import must run before the per-card steps.
 */
using System;
using System.Linq;
using System.Text;
using ZALRELIN.Device;
using ZALRELIN.vCards;
using System.Globalization;
using ZALRELIN.UI.DeviceResources.Contacts.vCards;
using ZALRELIN.UI;

namespace IxtaDor.DeviceRes.Information.Contact.vCards {
    public class ImportEntry {
        /// <summary>
        /// Set by Import. UpdateContactProperty reads this field, not a method parameter, when it
        /// looks up label types.
        /// </summary>
        IMobileDevice device;
        /// <summary>
        /// Holds the Cancel value the handler returned for the latest card. Import stops once it is
        /// true.
        /// </summary>
        bool isCanceled;
        public event vCardProgressEventHandler Imported;

        /// <summary>
        /// Returns false with count 0 if Load throws, and true with the card count otherwise. A
        /// non-null list is cleared first, so its old cards are gone even when loading fails.
        /// </summary>
        public bool TryLoadvCard(string filename, out int count, vCardCollection cardList) {
            if (cardList == null) {
                cardList = new vCardCollection();
            } else {
                cardList.Clear();
            }

            try {
                cardList.Load(filename);
                count = cardList.Count;
                return true;
            } catch {
                count = 0;
                return false;
            }
        }

        public void Import(string[] fileNames, IMobileDevice device) {
            this.Import(fileNames, device, null, null);
        }

        public void Import(string[] fileNames, IMobileDevice device, string accountName, string accountType) {
            this.device = device;
            // Files are handled in array order. A name without a .vcf extension (checked
            // case-insensitively) ends the whole import, including any files after it.
            foreach (string filename in fileNames) {
                if (Global.GetExtension(filename).ToLower() != ".vcf") {
                    return;
                }
                vCardCollection cardList = new vCardCollection();
                try {
                    cardList.Load(filename);
                } catch {
                    if (DoImported(0, 0, filename, ProgressState.Fail)) {
                        break;
                    }
                    continue;
                }
                for (int index = 0; index < cardList.Count; index++) {
                    vCard card = cardList[index];
                    // Where an organization has a Role but no Title, the Role is copied into Title
                    // before the contact is built.
                    foreach (vCardOrganization organization in card.Organizations) {
                        if (string.IsNullOrEmpty(organization.Title) && !string.IsNullOrEmpty(organization.Role)) {
                            organization.Title = organization.Role;
                        }
                    }
                    ImportSingle(card, index, cardList.Count, device, filename, accountName, accountType);
                    if (isCanceled)
                        return;
                }
            }
        }

        /// <summary>
        /// Clears the card's UniqueId before inserting it. Success is reported after the insert
        /// returns. If the insert or the progress handler throws, Error is reported for the same
        /// index and count instead. Either way, isCanceled takes the handler's answer.
        /// </summary>
        public bool ImportSingle(vCard card, int index, int count, IMobileDevice device, string filename, string accountName, string accountType) {
            bool res = false;
            try {
                card.UniqueId = null;
                res = InsertvCardToDevice(card, device, accountName, accountType);
                isCanceled = DoImported(index, count, filename, ProgressState.Success);
            } catch {
                isCanceled = DoImported(index, count, filename, ProgressState.Error);
            }
            return res;
        }

        /// <summary>
        /// Adds a contact with empty initial values, then sets the account and copies the card's
        /// properties. After that it links each card category to a group. Any exception gives
        /// false.
        /// </summary>
        private bool InsertvCardToDevice(vCard card, IMobileDevice device, string accountName, string accountType) {
            try {
                IContact contact = device.ContactManager.Contacts.Add("", "", "");
                contact.AccountName = accountName;
                contact.AccountType = accountType;
                UpdateContactProperty(card, contact);

                bool containsSameGroup = false;
                IContactGroup existGrp = null;
                foreach (string categoryItem in card.Categories) {
                    // Any "^$`" sequence in a category name is turned into a comma before the name
                    // is matched against existing groups.
                    string category = categoryItem.Replace("^$`", ",");
                    containsSameGroup = false;
                    existGrp = null;
                    foreach (IContactGroup grp in device.ContactManager.Groups) {
                        // A group matches when both its name and its account name equal the
                        // category and target account, ignoring case. The first match wins.
                        if (string.Compare(category, grp.Name, true) == 0 && string.Equals(grp.AccountName, accountName,StringComparison.CurrentCultureIgnoreCase)) {
                            containsSameGroup = true;
                            existGrp = grp;
                            break;
                        }
                    }
                    if (!containsSameGroup) {
                        // A new group takes the contact's account. The groups are saved and the
                        // code waits for the save to finish before the new group's Id is added to
                        // the contact.
                        IContactGroup groupItem = device.ContactManager.Groups.Add(category);
                        groupItem.AccountName = contact.AccountName;
                        groupItem.AccountType = contact.AccountType;
                        device.ContactManager.Groups.Save(null, null).WaitDone();
                        contact.Groups.Add(groupItem.Id);
                    } else {
                        contact.Groups.Add(existGrp.Id);
                    }
                }
                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Each property list on the contact is cleared and rebuilt from the card. The device label
        /// ID for each entry comes from the entry's type string.
        /// </summary>
        private void UpdateContactProperty(vCard card, IContact contact) {
            //Name
            UpdateContactName(card, contact);

            //Birthday
            InsertBirthdayToDateEvent(card);

            //Address
            contact.Addresses.Clear();
            // The birthday step runs first so that a birth date joins DateEvents before the date
            // loop below reads them.
            foreach (vCardDeliveryAddress deliveryAddress in card.DeliveryAddresses) {
                IAddressProperty addressProperty = contact.Addresses.Add(ContactUtil.Instance.GetContactLabelTypeID(deliveryAddress.AddressTypeStr, device, PropertyLabelType.Address));
                UpdateAddress(deliveryAddress, addressProperty);
            }

            //Organization
            contact.Organizations.Clear();
            foreach (vCardOrganization organization in card.Organizations) {
                IOrganizationProperty orgProperty = contact.Organizations.Add(ContactUtil.Instance.GetContactLabelTypeID(organization.OrganizationTypeStr, device, PropertyLabelType.Organization),
                    organization.Organization, organization.Title);
                UpdateOrganization(organization, orgProperty);
            }

            //Phone number
            contact.PhoneNumbers.Clear();
            foreach (vCardPhone phone in card.Phones) {
                // Any "Voice" text is removed from the phone type before the label lookup, so a
                // type string "HomeVoice" is looked up as "Home".
                string type = phone.PhoneTypeStr.Replace("Voice", "");
                IContactNormalProperty phoneProperty = contact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID(type, device, PropertyLabelType.Phone),
                    phone.FullNumber);
                UpdatePhoneNumber(phone, phoneProperty);
            }

            //IM address
            contact.IMAddresses.Clear();
            foreach (vCardIM im in card.IMAddresses) {
                IContactNormalProperty imProperty = contact.IMAddresses.Add(ContactUtil.Instance.GetContactLabelTypeID(im.IMTypeStr, device, PropertyLabelType.IM),
                    im.Account);
                UpdateIMAddress(im, imProperty);
            }

            //Email Address
            contact.Emails.Clear();
            foreach (vCardEmailAddress address in card.EmailAddresses) {
                // Email entries with an empty address are skipped. All other entries are added.
                if (string.IsNullOrEmpty(address.Address)) continue;
                string type = ContactUtil.Instance.GetContactLabelTypeID(address.EmailTypeStr, device, PropertyLabelType.Email);
                contact.Emails.Add(type, address.Address);
            }

            //Website
            contact.Websites.Clear();
            foreach (vCardWebsite web in card.Websites) {
                IContactNormalProperty webProperty = contact.Websites.Add(ContactUtil.Instance.GetContactLabelTypeID(web.WebsiteTypeStr, device, PropertyLabelType.Website),
                        web.Url);
                UpdateWebSite(web, webProperty);
            }

            //Date event
            contact.Dates.Clear();
            foreach (vCardDateEvent dateEvent in card.DateEvents) {
                // Each date is added with the current time and then overwritten by UpdateDateEvent
                // with the parsed date.
                IContactDateProperty dateProperty = contact.Dates.Add(ContactUtil.Instance.GetContactLabelTypeID(dateEvent.DateEventTypeStr, device, PropertyLabelType.Date),
                   DateTime.Now);
                UpdateDateEvent(dateEvent, dateProperty);
            }

            //nickname
            contact.NickNames.Clear();
            // Only the first nickname is imported. An empty first nickname means none is added.
            foreach (string nick in card.Nicknames) {
                if (string.IsNullOrEmpty(nick)) break;
                contact.NickNames.Add(nick);
                break;
            }

            //notes
            contact.Notes.Clear();
            // Like the nicknames, only the first note is used, and an empty first note adds
            // nothing.
            foreach (vCardNote note in card.Notes) {
                if (string.IsNullOrEmpty(note.Text)) {
                    break;
                }
                contact.Notes.Add(note.Text);
                break;
            }
        }

        /// <summary>
        /// Raises Imported and returns the handler's Cancel flag. Returns false when no handler is
        /// attached.
        /// </summary>
        private bool DoImported(int index, int count, string filename, ProgressState state) {
            if (this.Imported != null) {
                ProgressArgs args = new ProgressArgs(index, count, filename, state);
                this.Imported(this, args);
                return args.Cancel;
            }
            return false;
        }

        private void UpdateContactName(vCard card, IContact contact) {
            // Line breaks in the family, given and middle names become spaces. The other name
            // fields are copied unchanged.
            contact.FamilyName = card.FamilyName.Replace('\n', ' ');
            contact.GivenName = card.GivenName.Replace('\n', ' ');
            contact.MiddleName = card.AdditionalNames.Replace('\n', ' ');
            contact.FormalName = card.FormattedName;
            contact.Prefix = card.NamePrefix;
            contact.Suffix = card.NameSuffix;
            contact.FamilyPronunciation = card.FamilyPronunciation;
            contact.MiddlePronunciation = card.MiddlePronunciation;
            contact.GivenPronunciation = card.GivenPronunciation;
            // Only the first photo becomes the contact picture. A card without photos clears the
            // picture.
            if (card.Photos.Count > 0) {
                contact.PictureData = card.Photos[0].GetBytes();
            } else {
                contact.PictureData = null;
            }
        }

        /// <summary>
        /// Moves the birth date into a Birthday date event as text, then clears BirthDate so that
        /// running the step again adds nothing. For example, 5 March 1990 becomes "1990-03-05", and
        /// UpdateDateEvent later parses that text back.
        /// </summary>
        private void InsertBirthdayToDateEvent(vCard card) {
            if (card.BirthDate != null && card.BirthDate.HasValue) {
                vCardDateEvent dateEvent = new vCardDateEvent();
                dateEvent.DateEventType = vCardDateEventType.Birthday;
                dateEvent.Date = card.BirthDate.Value.ToString("yyyy-MM-dd");
                card.DateEvents.Add(dateEvent);
                card.BirthDate = null;
            }
        }

        private void UpdateAddress(vCardDeliveryAddress address, IAddressProperty addressProperty) {
            addressProperty.Country = address.Country;
            addressProperty.City = address.City;
            addressProperty.Province = address.Region;
            addressProperty.Street = address.Street;
            addressProperty.PostalCode = address.PostalCode;
            addressProperty.POBox = address.Pobox;

            // Builds a one-line display address from the non-empty parts, in this order: street,
            // PO box, extended address, city with a comma and region, postal code and country. The
            // trailing space is trimmed at the end. Street "1 Main St", City "Springfield", Region
            // "IL", PostalCode "62701" and Country "USA" give "1 Main St Springfield,IL 62701
            // USA".
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(address.Street)) {
                sb.Append(address.Street).Append(' ');
            }
            if (!string.IsNullOrEmpty(address.Pobox)) {
                sb.Append(address.Pobox).Append(' ');
            }
            if (!string.IsNullOrEmpty(address.ExtendedAddress)) {
                sb.Append(address.ExtendedAddress).Append(' ');
            }
            if (!string.IsNullOrEmpty(address.City)) {
                sb.Append(address.City);
                if (!string.IsNullOrEmpty(address.Region)) {
                    sb.Append(',').Append(address.Region).Append(' ');
                }
            } else
                if (!string.IsNullOrEmpty(address.Region)) {
                    sb.Append(address.Region).Append(' ');
                }
            if (!string.IsNullOrEmpty(address.PostalCode)) {
                sb.Append(address.PostalCode).Append(' ');
            }
            if (!string.IsNullOrEmpty(address.Country)) {
                sb.Append(address.Country);
            }
            addressProperty.Address = sb.ToString().TrimEnd();
        }

        private void UpdateOrganization(vCardOrganization organization, IOrganizationProperty orgProperty) {
            // Any "^$`" sequence is removed from the company name. The department, title, office
            // and role are copied as they are.
            orgProperty.Company = organization.Organization.Replace("^$`", "");
            orgProperty.Department = organization.Department;
            orgProperty.Title = organization.Title;
            orgProperty.OfficeLocation = organization.Office;
            orgProperty.Job = organization.Role;
        }

        /// <summary>
        /// Changes only the vCard's own phone type: Cellular becomes CustomCellular, and the exact
        /// combination Work plus Fax becomes CustomWorkFax. The device property passed in is not
        /// touched.
        /// </summary>
        private void UpdatePhoneNumber(vCardPhone phone, IContactNormalProperty phoneProperty) {
            //make standard to custom
            if (phone.PhoneType == vCardPhoneTypes.Cellular) {
                phone.PhoneType = vCardPhoneTypes.CustomCellular;
            } else if (phone.PhoneType == (vCardPhoneTypes.Work | vCardPhoneTypes.Fax)) {
                phone.PhoneType = vCardPhoneTypes.CustomWorkFax;
            }
        }

        /// <summary>
        /// A Skype IM type on the vCard becomes Custom. The device property is left unchanged.
        /// </summary>
        private void UpdateIMAddress(vCardIM im, IContactNormalProperty imProperty) {
            if(im.IMType == vCardIMType.Skype) {
                im.IMType = vCardIMType.Custom;
            }

        }

        /// <summary>
        /// Home website type becomes HomePage on the vCard entry.
        /// </summary>
        private void UpdateWebSite(vCardWebsite web, IContactNormalProperty websiteProperty) {
            if (web.WebsiteType == vCardWebsiteTypes.Home)
                web.WebsiteType = vCardWebsiteTypes.HomePage;
        }

        /// <summary>
        /// Other date events are retyped as Birthday on the vCard. The date text is parsed with the
        /// invariant culture. Text that cannot be parsed, such as an empty string, falls back to
        /// the current time, so the property always receives a value.
        /// </summary>
        private void UpdateDateEvent(vCardDateEvent dateEvent, IContactDateProperty dateProperty) {
            if (dateEvent.DateEventType == vCardDateEventType.Other)
                dateEvent.DateEventType = vCardDateEventType.Birthday;

            DateTime time = DateTime.Now;
            if (!DateTime.TryParse(dateEvent.Date, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out time)) {
                time = DateTime.Now;
            }
            dateProperty.Value = time;
        }
    }
}
