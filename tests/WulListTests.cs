using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.DeviceRes.Files;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;

namespace Tests
{
    public class WulListTests
    {
        // A list row with its own check box, as the program's rows have.
        class Row : GCustomListItem
        {
            readonly GCheckBox box = new GCheckBox();

            public Row(string text)
            {
                Text = text;
                Height = 30;
                GControls.Add(box);
            }

            protected override GCheckBox InitCheckBox()
            {
                return box;
            }
        }

        // A tree node that records the label-edit calls and types a new name into the editor.
        class RenameNode : GCustomTreeNode
        {
            public string Typed;
            public readonly List<string> Calls = new List<string>();
            public GCustomTreeNodeLabelEditEventArgs After;
            public bool Refuse;

            public RenameNode(string text)
            {
                Text = text;
                Height = 24;
            }

            protected override void OnBeforeLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
            {
                Calls.Add("before:" + e.Label);
                base.OnBeforeLabelEdit(e);
            }

            protected override void InitLabelEditor(GTextBox editor)
            {
                base.InitLabelEditor(editor);
                Calls.Add("editor:" + editor.Text);
                editor.Text = Typed;
            }

            protected override void OnAfterLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
            {
                After = e;
                if (Refuse)
                    e.CancelEdit = true;
                base.OnAfterLabelEdit(e);
            }
        }

        // A thumbnail tile that notes the image its thumbnail is made from.
        class Tile : GPhotoItem
        {
            public Size? Built;

            public Tile(string text, string file)
                : base(text)
            {
                FileName = file;
                Size = new Size(100, 100);
            }

            protected override void BuildThumbnail(Image image)
            {
                Built = image.Size;
                base.BuildThumbnail(image);
            }
        }

        // A diagram page whose mouse input the test drives.
        class Page : WUL.Diagrams.DiagramContainer
        {
            public void Drag(Point from, Point to)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
            }
        }

        static void Pump(Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        // Rows fill the list top to bottom; selection (SelectedItem: the row selected last) and check boxes are read back through the list.
        [Fact]
        public void ListBoxHoldsSelectsAndChecksItems()
        {
            using (Form form = new Form())
            {
                GCustomListBox list = new GCustomListBox { Dock = DockStyle.Fill };
                form.Controls.Add(list);
                form.Show();
                Row[] rows = { new Row("a"), new Row("b"), new Row("c") };
                int selectionEvents = 0, checkEvents = -1;
                list.SelectedIndexChanged += delegate { selectionEvents++; };
                list.ItemCheck += (s, e) => checkEvents = e.Index;
                list.BeginUpdate();
                foreach (Row row in rows)
                    list.Items.Add(row);
                list.EndUpdate();
                list.CheckBoxes = true;

                Assert.Equal(3, list.Items.Count);
                Assert.Equal(rows[0].Bottom, rows[1].Top);
                Assert.Equal(1, rows[1].Index);

                list.SelectedIndex = 1;
                list.SetSelected(2, true);
                Assert.Equal(new GCustomListItem[] { rows[1], rows[2] }, list.SelectedItems);
                Assert.Same(rows[2], list.SelectedItem);
                Assert.Equal(2, selectionEvents);

                rows[0].CheckBox.Checked = true;
                Assert.True(rows[0].CheckBox.Visible);
                Assert.True(rows[0].Checked);
                Assert.Equal(0, checkEvents);

                list.SelectedIndex = 0;
                Assert.Equal(new GCustomListItem[] { rows[0] }, list.SelectedItems);
                Assert.False(rows[2].Selected);
            }
        }

        // A list with more rows than fit shows its bar at its right edge the moment the bar shows.
        [Fact]
        public void ScrollBarShowsAtTheRightEdge()
        {
            using (Form form = new Form())
            {
                GCustomListBox list = new GCustomListBox { Dock = DockStyle.Fill };
                form.Controls.Add(list);
                form.Show();
                list.Items.AddRange(Enumerable.Range(0, 40).Select(i => new Row("r" + i)).ToArray());

                VScrollBar bar = list.Controls.OfType<VScrollBar>().Single();
                Assert.True(bar.Visible);
                Assert.Equal(new Rectangle(list.ClientSize.Width - bar.Width, 0, bar.Width, list.ClientSize.Height), bar.Bounds);
            }
        }

        // Removing a selected row drops it from the selection and reports the change.
        [Fact]
        public void RemovingSelectedItemUpdatesSelection()
        {
            GCustomListBox list = new GCustomListBox();
            Row a = new Row("a"), b = new Row("b");
            list.Items.AddRange(new GCustomListItem[] { a, b });
            list.SelectedItem = b;
            int changes = 0;
            list.SelectedIndexChanged += delegate { changes++; };

            list.Items.Remove(b);

            Assert.Empty(list.SelectedItems);
            Assert.Equal(-1, list.SelectedIndex);
            Assert.Equal(1, changes);
            Assert.Null(b.Owner);
            Assert.Equal(0, a.Index);
        }

        // Expanding shows the children below the parent; a label edit renames the node.
        [Fact]
        public void TreeExpandsAndRenamesThroughLabelEdit()
        {
            using (Form form = new Form())
            {
                GCustomTreeView tree = new GCustomTreeView { Dock = DockStyle.Fill };
                form.Controls.Add(tree);
                form.Show();
                RenameNode root = new RenameNode("Playlists");
                RenameNode child = new RenameNode("Old name") { Typed = "New name" };
                root.Nodes.Add(child);
                tree.Nodes.Add(root);
                GCustomTreeNode expanded = null;
                tree.AfterExpand += (s, e) => expanded = e.Node;
                Application.DoEvents();
                Assert.False(child.Visible);

                root.Expand();
                Application.DoEvents();
                Assert.Same(root, expanded);
                Assert.True(child.Visible);
                Assert.Equal(root.Bottom, child.Top);
                Assert.Same(root, child.ParentNode);
                Assert.Equal(1, child.Level);

                child.IsSelected = true;
                Assert.Same(child, tree.SelectedNode);
                child.BeginEdit();
                Assert.True(child.IsEditing);
                child.EndEdit(false);

                Assert.False(child.IsEditing);
                Assert.Equal(new[] { "before:Old name", "editor:Old name" }, child.Calls);
                Assert.Equal("New name", child.After.Label);
                Assert.Equal("New name", child.Text);
            }
        }

        // An abandoned edit reports no label, and a refused one keeps the old name.
        [Fact]
        public void CancelledOrRefusedEditKeepsName()
        {
            RenameNode node = new RenameNode("Keep") { Typed = "Other" };
            node.BeginEdit();
            node.EndEdit(true);
            Assert.Null(node.After.Label);
            Assert.Equal("Keep", node.Text);

            node.Refuse = true;
            node.BeginEdit();
            node.EndEdit(false);
            Assert.Equal("Other", node.After.Label);
            Assert.Equal("Keep", node.Text);
        }

        // A tile shown in a photo view gets its thumbnail from its image file on the thumbnail thread.
        [Fact]
        public void PhotoViewBuildsThumbnailFromFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "wul-thumb-" + Guid.NewGuid().ToString("N") + ".png");
            using (Bitmap bmp = new Bitmap(40, 20))
                bmp.Save(file, ImageFormat.Png);
            try
            {
                using (Form form = new Form())
                {
                    GPhotoView view = new GPhotoView { Dock = DockStyle.Fill };
                    form.Controls.Add(view);
                    form.Show();
                    Tile tile = new Tile("pic", file);
                    Tile second = new Tile("pic2", null);
                    view.Items.Add(tile);
                    view.Items.Add(second);

                    Pump(() => tile.Built != null);

                    Assert.Equal(new Size(40, 20), tile.Built);
                    Assert.Null(second.Built);
                    Assert.Same(tile, view.Items[0]);
                    Assert.Equal(tile.Top, second.Top);
                    Assert.True(second.Left >= tile.Right);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        // Dragging a frame moves it but keeps it on the page; dragging a corner resizes it with its ratio kept.
        [Fact]
        public void DiagramFrameDragsWithinPage()
        {
            using (Page page = new Page { Size = new Size(100, 100), DiagramSize = new Size(100, 100) })
            {
                WUL.Diagrams.DiagramItem frame = new WUL.Diagrams.DiagramItem { Selected = true, KeepRatio = true, MinimumSize = new SizeF(10, 10) };
                page.Items.Add(frame);
                frame.Size = new SizeF(30, 30);
                frame.Location = new WUL.Diagrams.PointFx(10, 10);
                WUL.Diagrams.DiagramItem dragged = null;
                page.DragItem += (s, e) => dragged = e.Sender;

                page.Drag(new Point(20, 20), new Point(220, 30));
                Assert.Same(frame, dragged);
                Assert.Equal(new RectangleF(70, 20, 30, 30), frame.Bounds);

                page.Drag(new Point(70, 20), new Point(50, 30));
                Assert.Equal(new RectangleF(50, 0, 50, 50), frame.Bounds);
            }
        }

        // Issue 50: a press on a row then a move past the drag size with the button down starts one drag; a press on a
        // ticked row (which unticks it) drags the ticks it had. A press and release just ticks.
        [Fact]
        public void RowPressAndMoveStartsOneDrag()
        {
            GCustomListBox list = new GCustomListBox { CheckBoxSelectMode = true };
            Row a = new Row("a"), b = new Row("b"), c = new Row("c");
            list.Items.AddRange(new GCustomListItem[] { a, b, c });
            int drags = 0;
            list.DragStart += delegate { drags++; };
            Func<int, MouseEventArgs> at = y => new MouseEventArgs(MouseButtons.Left, 1, 5, y, 0);
            Call(c, "OnMouseDown", at(5));
            Call(c, "OnMouseMove", at(5 + SystemInformation.DragSize.Height));
            Assert.Equal(0, drags);
            a.Checked = b.Checked = true;
            Call(b, "OnMouseDown", at(5));
            Call(b, "OnMouseMove", at(6 + SystemInformation.DragSize.Height));
            Call(b, "OnMouseMove", at(40));
            Assert.Equal(1, drags);
            Assert.Equal(new GCustomListItem[] { a, b, c }, list.SelectedItems);
        }

        // Issue 51 item 4: Mono reports a quick press on another row as a double-click's second press; it ticks that row and
        // is no double-click. A second press on the same row is one.
        [Fact]
        public void QuickPressOnAnotherRowIsNoDoubleClick()
        {
            GCustomListBox list = new GCustomListBox { CheckBoxSelectMode = true };
            Row a = new Row("a"), b = new Row("b");
            list.Items.AddRange(new GCustomListItem[] { a, b });
            int doubles = 0;
            list.MouseDoubleClick += delegate { doubles++; };
            Action<Row, int> press = (row, clicks) =>
            {
                Call(row, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, clicks, 5, 5, 0));
                if (clicks == 2)
                    Call(row, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, clicks, 5, 5, 0));
            };
            press(a, 1);
            press(b, 2);
            Assert.True(a.Checked && b.Checked);
            Assert.Equal(0, doubles);
            press(b, 2);
            Assert.True(b.Checked);
            Assert.Equal(1, doubles);
        }
    }

    // A list's keys as a page takes them in its list's KeyDown, pressed while the focus is in a cell of a row.
    public class WulListKeyTests : ProgramTest
    {
        // Explorer's Ctrl+X on a file's row, then Ctrl+V on a row of another folder, moves the file on the phone.
        [Fact]
        public void CutAndPasteKeysInARowMoveAFile()
        {
            Start();
            FilesMainPage files = Open<FilesMainPage>(PageType.Explorer);
            GPhotoView list = Field<GPhotoView>(files, "lvFiles");
            Func<string, DirOrFileItem> row = name => list.Items.OfType<DirOrFileItem>().FirstOrDefault(i => i.Text == name);
            Action<string, Keys> press = (name, keys) =>
            {
                row(name).Selected = true;
                Control cell = row(name).SubItems[0];
                Call(cell, "ProcessCmdKey", Message.Create(cell.Handle, 0x100, (IntPtr)(keys & Keys.KeyCode), IntPtr.Zero), keys);
            };
            Action<string> open = name =>
            {
                Until(() => row(name) != null);
                press(name, Keys.Enter);
                Until(() => Field<GEdit>(files, "edtLocation").Text.EndsWith("/" + name) && row(name) == null);
            };
            string storage = Path.Combine(Phone("android-1"), "storage");
            open("Documents");
            Until(() => row("readme.txt") != null);

            press("readme.txt", Keys.Control | Keys.X);
            Call(files, "btnBack_Click", null, EventArgs.Empty);
            open("Download");
            Until(() => row("notes.txt") != null);
            press("notes.txt", Keys.Control | Keys.V);

            Until(() => File.Exists(Path.Combine(storage, "Download", "readme.txt")) && !File.Exists(Path.Combine(storage, "Documents", "readme.txt")));
        }
    }
}
