/*
 * Checks the version-history and about dialogs, the auto-updater's manifest check and prompt, and
 * the icon lists chosen for melee and DotA replays. Each test builds its own state. Forms are
 * shown and read through private controls, and a local HttpListener serves a manifest string
 * through ClientSandbox.Serve. Replays are written to a temp folder with ClientSandbox.Write.
 * Files copied next to the application are deleted in finally blocks.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Obmevia.War3Share.Client.AutoUpdate;
using Obmevia.War3Share.Client.Controls.Common;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Dialogs;
using Obmevia.War3Share.Client.Icons;
using Obmevia.War3Share.Client.Properties;
using Obmevia.War3Share.W3gParser;
using Xunit;

namespace War3Share.Tests
{
    public class HelpAndIconsTests
    {
        [Fact]
        public void VersionHistoryAndAboutShowTheirResourcesAndTheAssemblyVersion()
        {
            using (var changes = new ChangesForm())
            using (var about = new AboutForm())
            {
                changes.Show();
                about.Show();
                // Each text box must show exactly the embedded resource text.
                Assert.Equal(Resources.changes, ClientSandbox.Get<TextBox>(changes, "txtChanges").Text);
                Assert.Equal("War3Share 1.4.2867.29090", ClientSandbox.Get<LinkedLabel>(about, "lblTitle").Text);
                Assert.Equal(Resources.License, ClientSandbox.Get<TextBox>(about, "txtLibLicense").Text);
                Assert.Equal("mailto:author@mail.example", ClientSandbox.Get<LinkedLabel>(about, "linkedLabel3").Url);
            }
        }

        [Fact]
        public void UpdateCheckOffersTheNewerAndMissingFilesOfTheManifestAndAsksUnlessToldNotTo()
        {
            // The updater's own assembly is copied under random names, so the copies carry a known
            // file version.
            string exe = typeof(AutoUpdater).Assembly.Location;
            string current = "w3s-" + Path.GetRandomFileName(), older = "w3s-" + Path.GetRandomFileName(), missing = "w3s-" + Path.GetRandomFileName();
            string unversioned = "w3s-" + Path.GetRandomFileName();
            File.Copy(exe, Path.Combine(Application.StartupPath, current));
            File.Copy(exe, Path.Combine(Application.StartupPath, older));
            // A plain text file, so it has no version information to compare.
            File.WriteAllText(Path.Combine(Application.StartupPath, unversioned), "text");
            // A header line, then tab-separated entries of name, version, a number and URL. Only
            // the current copy is listed, at the assembly's own version, so nothing is newer.
            string manifest = "--[version]1.5.0.0\n" + current + "\t1.4.2867.29090\t1\thttp://127.0.0.1/a\n";
            var listener = new HttpListener();
            try
            {
                using (var box = new ClientSandbox())
                {
                    box.Settings.SetConfig("server", ClientSandbox.Serve(listener, () => manifest));
                    box.Settings.SetConfig("extension", "txt");
                    Assert.False(new AutoUpdater().IsNewVersionAviable());
                    // Even a check that finds nothing stores its time, as ticks, in
                    // LastUpdateCheckTime.
                    Assert.InRange(new DateTime(ClientSettings.LastUpdateCheckTime), DateTime.Now.AddMinutes(-1), DateTime.Now);

                    // Adds a copy listed above its real version, a file absent from disk, and the
                    // unversioned file. Each of the three must be offered, while the current copy
                    // still must not.
                    manifest += older + "\t1.5.0.0\t1\thttp://127.0.0.1/b\n" + missing + "\t1.5.0.0\t1\thttp://127.0.0.1/c\n"
                        + unversioned + "\t1.5.0.0\t1\thttp://127.0.0.1/d\n";
                    var updater = new AutoUpdater();
                    Assert.True(updater.IsNewVersionAviable());
                    string details = null;
                    // The callback reads the details text box, then accepts with OK, and
                    // AlertShouldUpgrade returns true.
                    Assert.True(ClientSandbox.Answer(updater.AlertShouldUpgrade, f =>
                    {
                        details = ClientSandbox.Get<TextBox>(f, "txtDetails").Text;
                        f.DialogResult = DialogResult.OK;
                    }));
                    Assert.Contains(older, details);
                    Assert.Contains(missing, details);
                    Assert.Contains(unversioned, details);
                    Assert.DoesNotContain(current, details);

                    ClientSettings.UpdateWithoutAlert = true;
                    // With UpdateWithoutAlert set, the call still returns true when no callback is
                    // given for any dialog.
                    Assert.True(ClientSandbox.Answer(updater.AlertShouldUpgrade));
                }
            }
            finally
            {
                listener.Close();
                File.Delete(Path.Combine(Application.StartupPath, current));
                File.Delete(Path.Combine(Application.StartupPath, older));
                File.Delete(Path.Combine(Application.StartupPath, unversioned));
            }
        }

        [Fact]
        public void MeleeReplaysGetTheEmbeddedIconsAndDotaReplaysTheirOwnList()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Replay melee = new ReplayParser(ClientSandbox.Write(Path.Combine(dir, "m.w3g"), "Maps\\(2)EchoIsles.w3x", "B", 60000)).Parse();
                Replay dota = new ReplayParser(ClientSandbox.Write(Path.Combine(dir, "d.w3g"), "Maps\\Download\\DotA v6.48.w3x", "B", 60000)).Parse();
                // Icons must be loaded before image lists or keys are asked for.
                IconsManager.LoadIcons();

                ImageList meleeIcons = IconsManager.GetImageList(melee);
                foreach (string id in new[] { "Hamg", "Obla", "Edem", "Udea", "Ntin" })
                    Assert.True(meleeIcons.Images.ContainsKey(IconsManager.GetImageKey(id, melee)), id);
                // A DotA replay gets a different list, and its keys are resource names under the
                // Dota folder.
                Assert.NotSame(meleeIcons, IconsManager.GetImageList(dota));
                Assert.Equal("Obmevia.War3Share.Client.Icons.Dota.Hamg.jpg", IconsManager.GetImageKey("Hamg", dota));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
