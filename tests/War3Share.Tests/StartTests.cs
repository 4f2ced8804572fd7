/*
 * Runs the client's start-up end to end and checks several start-related helpers. The first test
 * copies the built program into a temporary directory, compiles a small native library there,
 * writes a settings file pointing at an unreachable server, then runs War3Share.exe under mono and
 * polls its log, settings and database. Other tests feed ReplayStarter's command lines back into
 * AppParameters, and run WatchReplay against a shell script named war3.exe that records how it was
 * called. The rest load every resource and time the splash screen's status steps.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Obmevia.War3Share.Client;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Properties;
using Xunit;

namespace War3Share.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartCreatesTheDatabaseAndAsksForTheMapList()
        {
            string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Process app = null;
            try
            {
                // Copies every file beside the test assembly, so the exe and its dependencies run
                // from the isolated directory.
                foreach (string file in Directory.GetFiles(Path.GetDirectoryName(typeof(Program).Assembly.Location)))
                    File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
                // The WININET stand-in, found by mono beside the exe under its own name.
                File.WriteAllText(Path.Combine(dir, "wininet.c"), "int InternetGetConnectedState(int *f, int r) { *f = 2; return 1; }");
                // WaitForExit makes sure the library exists before the app starts. The C function
                // sets the flag through its pointer and returns 1.
                Process.Start("gcc", "-shared -fPIC -o \"" + dir + "/libWININET.so\" \"" + dir + "/wininet.c\"").WaitForExit();
                // Port 1 on the loopback address normally refuses connections, so the download
                // fails quickly.
                File.WriteAllText(Path.Combine(dir, "war3share.settings"), "server=127.0.0.1:1\n");

                app = Process.Start(new ProcessStartInfo("mono", "War3Share.exe -min") { WorkingDirectory = dir, UseShellExecute = false });

                // The refused map list download is logged.
                string log = Path.Combine(dir, "log.txt");
                // Polls every 100 ms for up to about 30 seconds, until the log mentions the map
                // list request.
                for (int i = 0; i < 300 && !(File.Exists(log) && File.ReadAllText(log).Contains("/map/list.")); i++)
                    Thread.Sleep(100);
                Assert.Contains("/map/list.", File.ReadAllText(log));
                // A failed download must not end the process.
                Assert.False(app.HasExited);
                // Start-up writes dbversion= into the settings file and creates the database under
                // local/db.
                Assert.Contains("dbversion=", File.ReadAllText(Path.Combine(dir, "war3share.settings")));
                Assert.True(File.Exists(Path.Combine(dir, "local/db/w3sclient.db3")));
            }
            finally
            {
                // The app is killed before the directory is deleted, because a running process can
                // hold files there.
                if (app != null && !app.HasExited)
                    app.Kill();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void AppParametersReadTheCommandLinesReplayStarterWrites()
        {
            var open = Parse(ReplayStarter.GetMyCommandLine("%1").Replace("%1", "/tmp/a b.w3g"));
            Assert.Equal("/tmp/a b.w3g", open.FileName);
            Assert.False(open.Minimized);
            Assert.False(open.Watch);

            var watch = Parse(ReplayStarter.GetMyWatchCommandLine("%1").Replace("%1", "/tmp/a b.w3g"));
            Assert.Equal("/tmp/a b.w3g", watch.FileName);
            Assert.True(watch.Watch);

            var logon = Parse(ReplayStarter.GetStartupCommandLine());
            Assert.True(logon.Minimized);
            Assert.Null(logon.FileName);
        }

        // As the shell splits a command line; the first part is the program.
        private static AppParameters Parse(string commandLine)
        {
            // A quoted token is captured without its quotes in group 1, and any other run of
            // non-space characters in group 2. For example, "C:\x.exe" "/tmp/a b.w3g" -min gives
            // C:\x.exe, /tmp/a b.w3g, -min. Skip(1) then drops the program.
            var args = Regex.Matches(commandLine, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            return new AppParameters(args.Skip(1).ToArray());
        }

        [Fact]
        public void WatchReplayStartsWar3WithTheReplay()
        {
            string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            bool windowMode = ClientSettings.WindowMode;
            try
            {
                string war3 = Path.Combine(dir, "war3.exe");
                // The script writes its working directory, then each argument, one per line, into
                // war3.exe.args.
                File.WriteAllText(war3, "#!/bin/sh\nprintf '%s\\n' \"$PWD\" \"$@\" > \"$0.args\"\n");
                Process.Start("chmod", "+x \"" + war3 + "\"").WaitForExit();
                ClientSettings.War3Path = dir;
                ClientSettings.WindowMode = true;
                ClientSettings.OpenGLMode = false;
                ClientSettings.KillWar3IfRunning = false;

                ReplayStarter.WatchReplay("/tmp/my replay.w3g");

                string log = war3 + ".args";
                // Waits up to about 5 seconds for the file. The extra 100 ms lets the script
                // finish writing after the file appears.
                for (int i = 0; i < 100 && !File.Exists(log); i++)
                    Thread.Sleep(50);
                Thread.Sleep(100);
                // The working directory must be the War3Path directory. WindowMode adds -window,
                // and the replay path stays one argument despite its space.
                Assert.Equal(new[] { dir, "-window", "-loadfile", "/tmp/my replay.w3g" },
                    File.ReadAllLines(log));
            }
            finally
            {
                ClientSettings.WindowMode = windowMode;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void EveryResourceLoadsWithItsType()
        {
            // Generated resource accessors are static and non-public. ResourceManager and Culture
            // are skipped because they are not resources.
            foreach (PropertyInfo p in typeof(Resources).GetProperties(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (p.Name == "ResourceManager" || p.Name == "Culture")
                    continue;
                object value = p.GetValue(null);
                // The value must match the property's declared type. The property name is the
                // failure message.
                Assert.True(p.PropertyType.IsInstanceOfType(value), p.Name);
            }
            // The changes text must keep Windows line endings.
            Assert.Contains("\r\n", Resources.changes);
        }

        [Fact]
        public void SplashKeepsTheShareOfEachStep()
        {
            SplashScreen.ShowSplashScreen();
            SplashScreen.SetStatus("1");
            Thread.Sleep(200);
            SplashScreen.SetStatus("2");
            Thread.Sleep(200);
            SplashScreen.CloseForm();

            // SplashPercentages holds one space-separated fraction per status step, so two
            // SetStatus calls give two values, rising and below 1.
            double[] shares = ClientSettings.SplashPercentages.Split(' ').Select(double.Parse).ToArray();
            Assert.Equal(2, shares.Length);
            Assert.True(0 <= shares[0] && shares[0] < shares[1] && shares[1] < 1);
            // One timer interval (50 ms) of the whole start, which took over 400 ms.
            Assert.InRange(ClientSettings.SplashIcrement, 0.001, 50.0 / 400);
        }
    }
}
