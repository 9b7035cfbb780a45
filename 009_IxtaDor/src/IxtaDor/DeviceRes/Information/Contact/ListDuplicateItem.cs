/*
 * Pairs a list of duplicate contacts with the kind of match that grouped them. The list is stored
 * as passed, not copied.
 */
using System;
using System.Collections.Generic;

namespace IxtaDor.DeviceRes.Information.Contact {
	public class ListDuplicateItem {

		public ListDuplicateItem(List<DuplicateContact> dContacts, DuplicateGroupType dgType) {
			DuplicateContacts = dContacts;
			Type = dgType;
		}

		public List<DuplicateContact> DuplicateContacts {
			get;
			private set;
		}

		public DuplicateGroupType Type {
			get;
			set;
		}
	}
}
