/*
 * Tests the record-based data item model (edit and reject, delete and save, saves buffered by a
 * MobileTransaction, refused saves) and the Android contact label list. Note keeps its title in a
 * NoteRecord. On save it adds a line naming the operation and title to a shared list, so each test
 * can read what reached the phone and in which order.
 */
using System.Collections.Generic;
using Xunit;
using ZALRELIN.Device;

namespace Tests
{
    public class DeviceDataTests
    {
        // A record and an item of the test's own: the "phone" is a list of written titles.
        class NoteRecord : DataRecord
        {
            public string Title;
        }

        /// <summary>
        /// Refuse makes OnSave return false without writing anything.
        /// </summary>
        class Note : DataItemBase
        {
            public readonly List<string> Phone;
            public bool Refuse;

            public Note(string title, DataItemState state, List<string> phone)
                : base(new NoteRecord { Title = title }, state)
            {
                Phone = phone;
            }

            public string Title
            {
                // The title lives in CurrentRecord, while OriginalRecord keeps the value from
                // before the edit.
                get { return ((NoteRecord)CurrentRecord).Title; }
                set { ((NoteRecord)CurrentRecord).Title = value; }
            }

            protected override bool OnSave(DataItemState state)
            {
                if (Refuse)
                    return false;
                // New writes add, Deleted writes remove, and any other state writes update, each
                // followed by the current title, for example "update:b2".
                Phone.Add((state == DataItemState.New ? "add:" : state == DataItemState.Deleted ? "remove:" : "update:") + Title);
                return true;
            }
        }

        [Fact]
        public void EditedThenRejectedItemKeepsItsOldValues()
        {
            Note note = new Note("old", DataItemState.Normal, new List<string>());

            note.BeginEdit();
            note.Title = "new";
            // EndEdit marks the item Modified and keeps the old record as OriginalRecord.
            note.EndEdit();
            Assert.Equal(DataItemState.Modified, note.ItemState);
            Assert.Equal("old", ((NoteRecord)note.OriginalRecord).Title);

            // RejectChanges puts the old title back and returns the item to Normal and unmodified.
            note.RejectChanges();

            Assert.Equal("old", note.Title);
            Assert.Equal(DataItemState.Normal, note.ItemState);
            Assert.False(note.Modified);
        }

        [Fact]
        public void DeletedAndSavedItemLeavesItsList()
        {
            List<string> phone = new List<string>();
            DataItemList<Note> list = new DataItemList<Note>();
            Note keep = new Note("keep", DataItemState.Normal, phone);
            Note gone = new Note("gone", DataItemState.Normal, phone);
            list.Add(keep);
            list.Add(gone);

            // Delete only marks the item, which stays in its list until its save succeeds.
            gone.Delete();
            Assert.Equal(2, list.Count);
            Assert.True(gone.Save(null, null).WaitDone());

            Assert.Equal(new[] { keep }, list.ToArray());
            Assert.Equal(new[] { "remove:gone" }, phone.ToArray());
            // The successful save removes the item from the list, writes one remove line and
            // returns the item to Normal.
            Assert.Equal(DataItemState.Normal, gone.ItemState);
        }

        [Fact]
        public void TransactionCommitsItsBufferedSavesOnce()
        {
            List<string> phone = new List<string>();
            MobileTransaction transaction = new MobileTransaction();
            // The list joins the transaction, so saves of its items are buffered while the
            // transaction is open.
            DataItemList<Note> list = new DataItemList<Note>(transaction);
            Note a = new Note("a", DataItemState.New, phone);
            Note b = new Note("b", DataItemState.Normal, phone);
            list.Add(a);
            list.Add(b);

            Assert.True(transaction.BeginTransaction());
            b.BeginEdit();
            b.Title = "b2";
            b.EndEdit();
            a.Save(null, null).WaitDone();
            b.Save(null, null).WaitDone();
            // a is saved twice, yet the commit writes a single add line for it.
            a.Save(null, null).WaitDone();
            Assert.Empty(phone);

            Assert.True(transaction.Commit(null, null).WaitDone());
            // A second commit also succeeds, and it adds no lines to the phone.
            Assert.True(transaction.Commit(null, null).WaitDone());

            Assert.Equal(new[] { "add:a", "update:b2" }, phone.ToArray());
            Assert.False(a.Modified);
            Assert.False(b.Modified);
        }

        [Fact]
        public void RefusedSaveLeavesTheChangePending()
        {
            Note note = new Note("old", DataItemState.Normal, new List<string>());
            note.BeginEdit();
            note.Title = "new";
            note.EndEdit();
            note.Refuse = true;

            // WaitDone reports false when OnSave refuses. The item stays Modified, so the change
            // can still be rejected.
            Assert.False(note.Save(null, null).WaitDone());

            Assert.Equal(DataItemState.Modified, note.ItemState);
            note.RejectChanges();
            Assert.Equal("old", note.Title);
        }

        // Contact files carry Android label numbers; the Android label list turns them into names and back.
        [Fact]
        public void AndroidLabelListResolvesSystemLabels()
        {
            IContactPropertyLabelList labels = new ZALRELIN.Device.Android.ContactPropertyLabelList();

            // Label ids depend on the type: 2 is Mobile for phones and work for emails, and an id
            // the type does not know gives null.
            Assert.Equal("Mobile", labels.Find(2, PropertyLabelType.Phone).Name);
            Assert.Equal(2, labels.Find("work", PropertyLabelType.Email).Id);
            Assert.Null(labels.Find(9, PropertyLabelType.Email));
        }
    }
}
