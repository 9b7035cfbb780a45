/*
 * Tests of the G-control library's core under xUnit, run under Xvfb on DISPLAY :99. Each fact
 * builds a host form or a bare control. Where a handle, focus or layout matters, it shows the form
 * and pumps messages. It then drives input through PerformClick, property setters or
 * ProgramHarness.Call and asserts on the resulting counts and state. The UI collection keeps these
 * facts from running in parallel with others in that collection.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using Xunit;

namespace Tests
{
    // The UI library replacement's core: host form, buttons, check groups, language hook, safe invoke (under Xvfb, DISPLAY=:99).
    [Collection("UI")]
    public class WulCoreTests
    {
        /// <summary>
        /// Counts OnLanguageChanged calls after the base handler has run, so the tests can tell how
        /// often the form was asked to translate.
        /// </summary>
        class LanguageForm : GHostForm
        {
            public int LanguageCalls;

            protected override void OnLanguageChanged(EventArgs args)
            {
                base.OnLanguageChanged(args);
                LanguageCalls++;
            }
        }

        /// <summary>
        /// Twenty rounds of DoEvents with a 5 ms sleep give a shown form about 100 ms to handle
        /// pending messages, such as layout and focus, before the test asserts.
        /// </summary>
        static void Pump()
        {
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void HostFormButtonClickRuns()
        {
            using (GHostForm form = new GHostForm())
            {
                GButton button = new GButton { Text = "OK" };
                int clicks = 0;
                button.Click += (s, e) => clicks++;
                form.GControls.Add(button);
                form.Show();
                Pump();

                button.PerformClick();

                Assert.Equal(1, clicks);
                Assert.Same(form, button.Parent);
            }
        }

        [Fact]
        public void ButtonGroupChecksOneAtATime()
        {
            using (GHostForm form = new GHostForm())
            {
                // Buttons sharing GroupIndex 1 exclude each other, while the one in group 2 stays
                // checked. Trace: the icons click checks icons, and the first details click checks
                // details and unchecks icons. The second details click leaves details checked.
                GButton icons = new GButton { AutoCheck = true, GroupIndex = 1 };
                GButton details = new GButton { AutoCheck = true, GroupIndex = 1 };
                GButton other = new GButton { AutoCheck = true, GroupIndex = 2, Checked = true };
                form.GControls.AddRange(new GControl[] { icons, details, other });
                form.Show();
                Pump();

                icons.PerformClick();
                details.PerformClick();
                details.PerformClick();

                Assert.False(icons.Checked);
                Assert.True(details.Checked);
                Assert.True(other.Checked);
            }
        }

        [Fact]
        public void RadioButtonsUnderOneParentActAsOne()
        {
            // No form is shown here, so the shared parent panel alone is what groups the two radio
            // buttons.
            GPanel panel = new GPanel();
            GRadioButton first = new GRadioButton { Checked = true };
            GRadioButton second = new GRadioButton();
            panel.GControls.AddRange(new GControl[] { first, second });
            int changes = 0;
            // Only first's handler is counted: its single change, from checked to unchecked when
            // second is checked, gives changes == 1.
            first.CheckedChanged += (s, e) => changes++;

            second.Checked = true;

            Assert.False(first.Checked);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void DialogButtonClosesModalFormWithItsResult()
        {
            using (GHostForm form = new GHostForm())
            {
                GButton yes = new GButton { DialogResult = DialogResult.Yes };
                form.GControls.Add(yes);
                // The click is made from Shown, so it runs inside the modal loop, and ShowDialog
                // returns the result the button carries.
                form.Shown += (s, e) => yes.PerformClick();

                Assert.Equal(DialogResult.Yes, form.ShowDialog());
            }
        }

        [Fact]
        public void FormTranslatesOnLoadAndOnLanguageSwitch()
        {
            using (LanguageForm form = new LanguageForm())
            {
                form.Show();
                Pump();
                // Showing the form gives exactly one translation call.
                Assert.Equal(1, form.LanguageCalls);

                // Loads FRA when DEU is active and DEU otherwise, so the id really changes and the
                // form is asked to translate a second time.
                ML.LoadLangResById(ML.ActiveLanguageId == "DEU" ? "FRA" : "DEU");

                Assert.Equal(2, form.LanguageCalls);
            }
        }

        [Fact]
        public void SafeInvokeFromWorkerRunsOnFormThread()
        {
            using (GHostForm form = new GHostForm())
            {
                form.Show();
                Pump();
                int uiThread = Thread.CurrentThread.ManagedThreadId;
                int ranOn = -1;
                // The worker thread calls SafeInvoke, and ranOn records which thread actually ran
                // the delegate; it stays -1 if the delegate never ran.
                Thread worker = new Thread(() => form.SafeInvoke(() => ranOn = Thread.CurrentThread.ManagedThreadId));
                worker.Start();
                // Pumping messages while the worker lives lets a call marshalled to the form's
                // thread run, and the test does not block that thread while it waits.
                while (worker.IsAlive)
                    Application.DoEvents();

                Assert.Equal(uiThread, ranOn);
            }
        }

        [Fact]
        public void EditShowsPlaceHolderUntilFocusedAndReportsTyping()
        {
            using (GHostForm form = new GHostForm())
            {
                GButton other = new GButton();
                GEdit edit = new GEdit { PlaceHolderText = "Your Email" };
                form.GControls.AddRange(new GControl[] { other, edit });
                int changes = 0;
                edit.TextChanged += (s, e) => changes++;
                form.Show();
                // Moving focus to the other button keeps the edit unfocused, so its inner text box
                // stays hidden while the place holder shows.
                other.Focus();
                Pump();
                TextBox box = (TextBox)edit.Controls[0];
                Assert.False(box.Visible);

                edit.Focus();
                Pump();
                // Typing into the inner box must show through the edit's own Text and raise its
                // TextChanged exactly once.
                box.Text = "a@b.c";

                Assert.True(box.Visible);
                Assert.Equal("a@b.c", edit.Text);
                Assert.Equal(1, changes);
            }
        }

        // Enter clicks a button as it goes down: the Return whose key-down ended an edit and raised a warning does
        // not click the warning's OK as it comes up.
        [Fact]
        public void EnterClicksAButtonAsItGoesDown()
        {
            GButton button = new GButton();
            int clicks = 0;
            button.Click += (s, e) => clicks++;

            // ProgramHarness.Call runs the protected key handlers by name, so no form or focus is
            // needed.
            ProgramHarness.Call(button, "OnKeyUp", new KeyEventArgs(Keys.Enter));
            Assert.Equal(0, clicks);
            ProgramHarness.Call(button, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void PageControlShowsOnlyActivePage()
        {
            GPageControl pages = new GPageControl();
            GPanel first = new GPanel();
            GPanel second = new GPanel();
            pages.Pages.Add(first);
            pages.Pages.Add(second);
            int changed = 0;
            pages.PageChanged += (s, e) => changed++;

            // Activating second raises one PageChanged. Removing the active page moves activation
            // back to first and raises a second one, which gives the count of 2.
            pages.ActivePage = second;
            pages.Pages.Remove(second);

            Assert.Same(first, pages.ActivePage);
            Assert.True(first.Visible);
            Assert.Equal(2, changed);
        }
    }
}
