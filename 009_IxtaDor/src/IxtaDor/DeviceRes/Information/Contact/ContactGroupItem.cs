/*
 * Wraps a contact group for display in a list. The group's name is read once in the constructor
 * and kept as the item's text, which ToString returns. A null group throws there, when Name is
 * read.
 */
namespace IxtaDor.DeviceRes.Information.Contact {
    public class ContactGroupItem {
        private string text;
        private ZALRELIN.Device.IContactGroup group;

        public string Text {
            get { return text; }
        }
        public ZALRELIN.Device.IContactGroup Group {
            get { return group; }
        }
        public ContactGroupItem(ZALRELIN.Device.IContactGroup group) {
            this.text = group.Name;
            this.group = group;
        }
        public override string ToString() {
            return this.text;
        }
    }
}
