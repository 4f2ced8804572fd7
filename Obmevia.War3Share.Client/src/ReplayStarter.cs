/*
 * Starts war3.exe from the configured install folder, with window, OpenGL and replay options taken
 * from ClientSettings, and can stop running copies first. The other methods build command lines
 * that relaunch this program with a file argument or an option.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Obmevia.War3Share.Client.DAL;

namespace Obmevia.War3Share.Client
{
    /// <summary>
    /// 启动魔兽争霸, 以及War3Share自己的命令行.
    /// </summary>
    internal static class ReplayStarter
    {
        public static void StartGame()
        {
            Start(null);
        }

        public static void WatchReplay(string file)
        {
            Start(file);
        }

        /// <summary>
        /// A null replayFile starts the game without -loadfile.
        /// </summary>
        private static void Start(string replayFile)
        {
            string war3Path = ClientSettings.War3Path;
            if (ClientSettings.KillWar3IfRunning)
            {
                KillWar3Process();
            }

            // Each option adds a leading space, and Trim removes the first one. For example,
            // window mode plus file r.w3g gives: -window -loadfile "r.w3g".
            string arguments = string.Empty;
            if (ClientSettings.WindowMode)
                arguments += " -window";
            if (ClientSettings.OpenGLMode)
                arguments += " -opengl";
            if (replayFile != null)
                arguments += " -loadfile \"" + replayFile + "\"";

            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(war3Path, "war3.exe"), arguments.Trim());
            // The game runs with its own folder as working directory, not this program's.
            info.WorkingDirectory = war3Path;
            Logger.Instance.Info("starting war3.exe {0}", info.Arguments);
            Process.Start(info);
        }

        /// <summary>
        /// Waits for each game to end, so its files can be replaced right afterwards.
        /// </summary>
        public static void KillWar3Process()
        {
            // Matches by process name without extension, and holds the calling thread until the
            // last match has exited.
            foreach (Process process in Process.GetProcessesByName("war3"))
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        /// <summary>
        /// 用War3Share打开录像.
        /// </summary>
        public static string GetMyCommandLine(string arg)
        {
            // Both parts are quoted so that paths with spaces stay single arguments.
            return string.Format("\"{0}\" \"{1}\"", Application.ExecutablePath, arg);
        }

        /// <summary>
        /// 直接观看录像.
        /// </summary>
        public static string GetMyWatchCommandLine(string arg)
        {
            return string.Format("\"{0}\" {1} \"{2}\"", Application.ExecutablePath, AppParameters.WatchOption, arg);
        }

        /// <summary>
        /// 开机时最小化启动.
        /// </summary>
        public static string GetStartupCommandLine()
        {
            return string.Format("\"{0}\" {1}", Application.ExecutablePath, AppParameters.MinimizedOption);
        }
    }
}
