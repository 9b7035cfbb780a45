/*
 * Wraps a contact with one PropertyWraper per phone number and email. Each wrapper keeps a
 * reference back to its owner. Turning on the name highlight or a property's highlight adds one to
 * DuplicateCount only on a false-to-true change, so setting true twice counts once and clearing
 * never subtracts.
 */
using System.Collections.Generic;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.Contact {
	public class DuplicateContact {

		private IContact contact;
		private int duplicateCount;
		private bool isNameHighlight;

		public DuplicateContact(IContact contact) {
			this.contact = contact;
			// The lists are filled once here, so later changes to the contact's numbers or emails
			// are not reflected.
			PhoneNumbers = new List<PropertyWraper>();
			Emails = new List<PropertyWraper>();
			foreach (var p in contact.PhoneNumbers) {
				PhoneNumbers.Add(new PropertyWraper(p, this));
			}
			foreach (var p in contact.Emails) {
				Emails.Add(new PropertyWraper(p, this));
			}
		}

		public IContact Contact {
			get {
				return contact;
			}
		}

		public List<PropertyWraper> PhoneNumbers {
			get;
			private set;
		}

		public List<PropertyWraper> Emails {
			get;
			private set;
		}

		public int DuplicateCount {
			get {
				return duplicateCount;
			}
			set {
				duplicateCount = value;
			}
		}

		public bool NameHighlight {
			get {
				return isNameHighlight;
			}
			set {
				if (value && !isNameHighlight) {
					duplicateCount += 1;
				}
				isNameHighlight = value;
			}
		}
	}

	public class PropertyWraper {
		private IContactNormalProperty property;
		private bool isHighlight;
		private DuplicateContact dContact;

		public PropertyWraper(IContactNormalProperty property, DuplicateContact dContact) {
			this.property = property;
			this.dContact = dContact;
		}

		public string Name {
			get {
				// Assumes that the wrapped property also implements INamedProperty.
				return ((INamedProperty)property).Name;
			}
		}

		public string Value {
			get {
				return property.Value;
			}
		}

		public bool Highlight {
			get {
				return isHighlight;
			}
			set {
				// Non-short-circuit & on two bools, with the same result as &&.
				if (value & !isHighlight) {
					dContact.DuplicateCount += 1;
				}
				isHighlight = value;
			}
		}
	}
}
