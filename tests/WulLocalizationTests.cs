/*
 * Tests of language switching, IniConfig and SkinEngine, all of which act on shared static state
 * or files. The language and skin tests restore the id or skin path they change. The ini tests
 * work on temp files that are deleted in finally blocks.
 */
using System;
using System.IO;
using System.Windows.Forms;
using WUL.Configuration;
using WUL.Ctrls;
using WUL.Engine;
using WUL.Localization;
using Xunit;

namespace Tests
{
    public class WulLocalizationTests
    {
        /// <summary>
        /// Counts language changes and reads its text again through ML.GetText, with "Cancel" as
        /// the fallback.
        /// </summary>
        class LanguageProbe : GControl
        {
            public int Changes;

            protected override void OnLanguageChanged(EventArgs args)
            {
                Changes++;
                Text = ML.GetText("INF_Cancel", "Cancel");
                base.OnLanguageChanged(args);
            }
        }

        // Switching the language id makes a shown control run OnLanguageChanged and read its text again.
        [Fact]
        public void SwitchingLanguageRetranslatesControls()
        {
            string before = ML.ActiveLanguageId;
            using (Form form = new Form())
            using (LanguageProbe probe = new LanguageProbe())
            {
                form.Controls.Add(probe);
                form.Show();
                // The count is captured after Show, so the check does not depend on how many calls
                // showing makes.
                int shown = probe.Changes;
                // Loads DEU when JPN is active and JPN otherwise, so the switch is a real change.
                ML.LoadLangResById(before == "JPN" ? "DEU" : "JPN");
                Assert.Equal(shown + 1, probe.Changes);
                Assert.Equal("Cancel", probe.Text);
                // Reloading the id that is already active must not retranslate, so the count stays
                // at shown + 1.
                ML.LoadLangResById(ML.ActiveLanguageId);
                Assert.Equal(shown + 1, probe.Changes);
                ML.LoadLangResById(before);
            }
        }

        // A value written through IniConfig lands in its file and is read back; other lines stay.
        [Fact]
        public void IniConfigWritesAndReadsItsFile()
        {
            string file = Path.GetTempFileName();
            try
            {
                // A new key in an existing section goes right after that section's last key. A
                // write to an absent section adds the section. Line endings are normalised before
                // the check.
                File.WriteAllText(file, "[System]\nDefaultLanguage=JPN\n\n[Other]\nA=1\n");
                IniConfig ini = new IniConfig(file);
                ini.WriteInt("System", "Count", 7);
                ini.WriteBool("New", "Flag", true);
                string text = File.ReadAllText(file);
                Assert.Contains("DefaultLanguage=JPN\nCount=7\n", text.Replace("\r\n", "\n"));
                Assert.Contains("[New]", text);
                IniConfig again = new IniConfig(file);
                // Section and key names match regardless of case. A key found only in another
                // section does not match, which gives the default ENG.
                Assert.Equal("JPN", again.ReadValue("system", "defaultlanguage", "ENG"));
                Assert.Equal(7, again.ReadInt("System", "Count", 0));
                Assert.True(again.ReadBool("New", "Flag", false));
                Assert.Equal("1", again.ReadValue("Other", "A", null));
                Assert.Equal("ENG", again.ReadValue("Other", "DefaultLanguage", "ENG"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        // Unreadable values and a missing file give the defaults; ConvertToUnicode keeps the values.
        [Fact]
        public void IniConfigFallsBackAndConverts()
        {
            string file = Path.GetTempFileName();
            try
            {
                // OperationStatus holds text that is not a number, so ReadInt falls back to its
                // default of 3.
                File.WriteAllText(file, "[OnlineRating]\nOperationStatus=abc\nLastShownFormTime=2024-05-06 07:08:09\n");
                IniConfig.ConvertToUnicode(file);
                // Byte 1 is 0xFE after conversion, as in a UTF-16 little-endian byte order mark.
                // The check is repeated after a write to show that writing keeps that encoding.
                Assert.Equal(0xFE, File.ReadAllBytes(file)[1]);
                IniConfig ini = new IniConfig(file);
                Assert.Equal(3, ini.ReadInt("OnlineRating", "OperationStatus", 3));
                Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), ini.ReadDateTime("OnlineRating", "LastShownFormTime", DateTime.MinValue));
                ini.WriteValue("OnlineRating", "HasRated", "1");
                Assert.Equal(0xFE, File.ReadAllBytes(file)[1]);
                // A missing file gives the default rather than an error.
                Assert.False(new IniConfig(file + ".missing").ReadBool("OnlineRating", "HasRated", false));
            }
            finally
            {
                File.Delete(file);
            }
        }

        // A skin part is read from <skin folder>/<name>(n).png; missing art gives null.
        [Fact]
        public void SkinPartsComeFromTheSkinFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string before = SkinEngine.SkinPath;
            try
            {
                using (var bmp = new System.Drawing.Bitmap(4, 3))
                    bmp.Save(Path.Combine(dir, "ENGAuthorizeAppImgs(9).png"), System.Drawing.Imaging.ImageFormat.Png);
                // After the skin folder is loaded, GetSkinPart still returns null for this part.
                // It returns the part only once LoadSkinPart has read it from its name(n).png
                // file.
                SkinEngine.SkinPath = dir;
                SkinEngine.LoadAllSkin();
                Assert.Null(SkinEngine.GetSkinPart("ENGAuthorizeAppImgs", 9));
                Assert.Equal(4, SkinEngine.LoadSkinPart("ENGAuthorizeAppImgs", 9).Image.Width);
                Assert.NotNull(SkinEngine.GetSkinPart("ENGAuthorizeAppImgs", 9));
                Assert.Null(SkinEngine.LoadSkinPart("JPNAuthorizeAppImgs", 9));
                // GetImage takes the full name, including the (9) suffix.
                Assert.Equal(3, SkinEngine.GetImage("ENGAuthorizeAppImgs(9)").Height);
            }
            finally
            {
                // Restores the previous skin folder and reloads it, so later tests see the
                // original skin.
                SkinEngine.SkinPath = before;
                SkinEngine.LoadAllSkin();
                Directory.Delete(dir, true);
            }
        }
    }
}
