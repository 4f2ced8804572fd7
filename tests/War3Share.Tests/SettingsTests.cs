/*
 * Tests the settings dialog and the tray and main menus of a client set up by ClientTestBase,
 * which provides dir and Main. Forms are opened and their dialogs answered through ClientSandbox
 * helpers. Answer's result is empty on a plain save and holds one entry when the War3 folder is
 * rejected. Results are checked where they persist: the war3share.settings file under dir, the
 * shell verbs under HKCR\War3Share and the HKCU Run value. The first test removes all of these in
 * a finally block.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Obmevia.War3Share.Client;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Dialogs;
using Xunit;
using static War3Share.Tests.ClientSandbox;

namespace War3Share.Tests
{
    public class SettingsTests : ClientTestBase
    {
        /// <summary>
        /// The three checkboxes whose state lives in the registry rather than in the settings file.
        /// Together they drive the two shell verbs and the Run value.
        /// </summary>
        private static readonly string[] Verbs = { "chkAssociation", "chkOpenWithWar3Share", "chkAutoRun" };

        public SettingsTests()
        {
            // Makes dir\war3 look like a game folder. dir itself holds no war3.exe, and the
            // rejection test relies on that.
            File.WriteAllText(Path.Combine(this.dir, "war3", "war3.exe"), "");
        }

        /// <summary>
        /// Ticks the named boxes after showing the form. Boxes not named keep whatever the form
        /// loaded.
        /// </summary>
        private static SettingsForm Open(params string[] checkedBoxes)
        {
            var form = new SettingsForm();
            form.Show();
            foreach (string box in checkedBoxes)
                Get<CheckBox>(form, box).Checked = true;
            return form;
        }

        /// <summary>
        /// Default value of a verb's command key, or null when the key is missing.
        /// </summary>
        private static object Command(string verb)
        {
            RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"War3Share\shell\" + verb + @"\command");
            return key == null ? null : key.GetValue("");
        }

        [Fact]
        public void SettingsFormSavesEveryOptionAndAddsAndRemovesTheRegistryVerbs()
        {
            // Opened before the try so the finally block can remove the value even when an
            // assertion fails.
            RegistryKey run = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
            try
            {
                using (SettingsForm form = Open(new[] { "chkWindowMode", "chkOpenGLMode", "chkAutoKill", "chkSelectReplay", "chkShowResult", "chkAutoSave", "chkAutoRename" }.Concat(Verbs).ToArray()))
                {
                    Get<CheckBox>(form, "chkManual").Checked = false;
                    Get<CheckBox>(form, "chkShowIcons").Checked = false;
                    Get<CheckBox>(form, "chkIgnoreShortReplays").Checked = false;
                    // The race is picked by its displayed name and saved as the enum name Undead.
                    Get<ComboBox>(form, "cmbMyRace").SelectedItem = "不死族";
                    Get<NumericUpDown>(form, "numMaxCountInList").Value = 50;
                    Assert.Empty(Answer(Get<Button>(form, "btnOK").PerformClick));
                }
                string saved = File.ReadAllText(Path.Combine(this.dir, "war3share.settings"));
                // Each setting is checked as a key=value line of the saved file.
                foreach (string line in new[] { "window-mode=True", "opengl-mode=True", "kill-war3=True", "download-patch-when=SelectReplay, WatchReplay", "show-result=True",
                    "auto-save=True", "auto-rename=True", "show-icons=False", "ignore-short-replays=False", "my-race=Undead", "max-count-in-list=50" })
                    Assert.Contains(line, saved);
                Assert.Equal(ReplayStarter.GetMyWatchCommandLine("%1"), Command("Watch Replay!"));
                Assert.Equal(ReplayStarter.GetMyCommandLine("%1"), Command("War3Share"));
                Assert.Equal(ReplayStarter.GetStartupCommandLine(), run.GetValue("war3share"));

                // Verbs of a moved program take its new path; a verb without its command gets it back.
                Registry.ClassesRoot.OpenSubKey(@"War3Share\shell\Watch Replay!\command", true).SetValue("", "old.exe");
                Registry.ClassesRoot.DeleteSubKeyTree(@"War3Share\shell\War3Share\command");
                using (SettingsForm form = Open())
                {
                    Assert.All(Verbs, box => Assert.True(Get<CheckBox>(form, box).Checked));
                    Assert.Equal(ReplayStarter.GetMyWatchCommandLine("%1"), Command("Watch Replay!"));
                    Assert.Equal(ReplayStarter.GetMyCommandLine("%1"), Command("War3Share"));
                    // The command is deleted while the form is open. Reading FileAssociation is
                    // then enough to recreate it.
                    Registry.ClassesRoot.DeleteSubKeyTree(@"War3Share\shell\Watch Replay!\command");
                    Assert.True(ClientSettings.FileAssociation);
                    Assert.Equal(ReplayStarter.GetMyWatchCommandLine("%1"), Command("Watch Replay!"));
                    // Unticking the three and saving must delete both verb keys and the Run value.
                    Verbs.ToList().ForEach(box => Get<CheckBox>(form, box).Checked = false);
                    Assert.Empty(Answer(Get<Button>(form, "btnOK").PerformClick));
                }
                Assert.Null(Registry.ClassesRoot.OpenSubKey(@"War3Share\shell\Watch Replay!"));
                Assert.Null(Registry.ClassesRoot.OpenSubKey(@"War3Share\shell\War3Share"));
                Assert.Null(run.GetValue("war3share"));
            }
            finally
            {
                // With the missing-key flag false, cleanup succeeds however far the test got.
                Registry.ClassesRoot.DeleteSubKeyTree(".w3g", false);
                Registry.ClassesRoot.DeleteSubKeyTree("War3Share", false);
                run.DeleteValue("war3share", false);
            }
        }

        [Fact]
        public void RejectedWar3FolderKeepsTheSettingsFormOpenWithItsEdits()
        {
            using (SettingsForm form = Open("chkWindowMode"))
            {
                // dir has no war3.exe, so OK shows one message, the form stays visible and nothing
                // is saved, not even the ticked window mode.
                Get<TextBox>(form, "txtWar3Path").Text = this.dir;
                Assert.Single(Answer(Get<Button>(form, "btnOK").PerformClick));
                Assert.True(form.Visible);
                Assert.False(ClientSettings.WindowMode);

                // Pointing at the folder with war3.exe lets the same edits save and closes the
                // form.
                Get<TextBox>(form, "txtWar3Path").Text = Path.Combine(this.dir, "war3");
                Assert.Empty(Answer(Get<Button>(form, "btnOK").PerformClick));
                Assert.False(form.Visible);
                Assert.True(ClientSettings.WindowMode);
            }
        }

        [Fact]
        public void KeyboardFilterTogglesOfEitherMenuShowInBothAndAreKeptInSettings()
        {
            // An option ticked in either menu shows as checked in the other menu too.
            this.Click("mnuDisableWin_Notify");
            this.Click("mnuHoldAlt");
            Assert.True(this.Item<ToolStripMenuItem>("mnuDisableWin").Checked && this.Item<ToolStripMenuItem>("mnuHoldAlt_Notify").Checked);

            // Turning the filter off from the tray unchecks it in the main menu, clears both
            // sub-options, and disables mnuWatchNext and the tray's Win-key item.
            this.Click("mnuKeyboardFilter_Notify");
            Assert.False(this.Item<ToolStripMenuItem>("mnuKeyboardFilter").Checked);
            Assert.False(this.Item<ToolStripMenuItem>("mnuDisableWin").Checked || this.Item<ToolStripMenuItem>("mnuHoldAlt_Notify").Checked);
            Assert.False(this.Item<ToolStripMenuItem>("mnuWatchNext").Enabled || this.Item<ToolStripMenuItem>("mnuDisableWin_Notify").Enabled);
            // Saving writes all three keyboard flags as False.
            ClientSettings.Save();
            string saved = File.ReadAllText(Path.Combine(this.dir, "war3share.settings"));
            Assert.Contains("enable-keyboard-hook=False", saved);
            Assert.Contains("prevent-win-key=False", saved);
            Assert.Contains("hold-alt-key=False", saved);
        }

        [Fact]
        public void ClosingHidesToTheTrayWhenSetAndTheTrayRestoresAndExits()
        {
            // With this set, closing only hides the main form. The tray items then bring it back
            // and finally dispose it.
            ClientSettings.MinimizeWhenClose = true;
            this.Main.Close();
            Assert.False(this.Main.Visible || this.Main.IsDisposed);

            this.Click("mnuRestoreWindow_Notify");
            Assert.True(this.Main.Visible);

            this.Click("mnuExit_Notify");
            Assert.True(this.Main.IsDisposed);
        }
    }
}
